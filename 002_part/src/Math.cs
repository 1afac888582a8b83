using UnityEngine;

/// <summary>
/// Circle helpers read from sine and cosine tables of a full turn, filled once by SetupLookupTables.
/// </summary>
public class Math
{
	public static readonly float PI2 = (float)(System.Math.PI * 2);
	
	private const int tableSize = 3600;
	private static float[] sinTable;
	private static float[] cosTable;
	
	public static void SetupLookupTables()
	{
		float[] sin = new float[tableSize];
		float[] cos = new float[tableSize];
		for(int i = 0; i < tableSize; i++)
		{
			double a = System.Math.PI * 2 * i / tableSize;
			sin[i] = (float)System.Math.Sin(a);
			cos[i] = (float)System.Math.Cos(a);
		}
		sinTable = sin;
		cosTable = cos;
	}
	
	/// <summary>
	/// Point at the angle (radians, any value, wrapped into one turn) on a circle of the radius
	/// around the origin, in the XY plane.
	/// </summary>
	public static Vector3 Point3OnCircle(float angle, float radius)
	{
		if(sinTable == null)
		{
			SetupLookupTables();
		}
		double turns = angle / (System.Math.PI * 2);
		turns -= System.Math.Floor(turns);
		int i = (int)(turns * tableSize + 0.5) % tableSize;
		return new Vector3(cosTable[i] * radius, sinTable[i] * radius, 0);
	}
	
	/// <summary>
	/// -1 or +1, each with an even chance.
	/// </summary>
	public static float RandomNegativePositive()
	{
		return Random.value < 0.5f ? -1 : 1;
	}
}
