// Stand-in (not the original): a small working replacement of the third-party sprite batching script; it keeps sprite data but draws nothing.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the sprites of one texture atlas. UVs have their origin at the bottom left of the atlas,
/// pixel coordinates at the top left.
/// </summary>
public class SpriteManager : MonoBehaviour
{
	public int textureWidth = 512;
	public int textureHeight = 512;
	
	private List<Sprite> sprites = new List<Sprite>();
	
	public Sprite AddSprite(GameObject client, float width, float height, int leftPixelX, int bottomPixelY, int pixelWidth, int pixelHeight, bool billboarded = false)
	{
		Sprite sprite = new Sprite();
		sprite.client = client;
		sprite.lowerLeftUV = PixelCoordToUVCoord(leftPixelX, bottomPixelY);
		sprite.uvDimensions = new Vector2(pixelWidth / (float)textureWidth, pixelHeight / (float)textureHeight);
		sprite.SetSizeXY(width, height);
		sprites.Add(sprite);
		return sprite;
	}
	
	public void RemoveSprite(Sprite sprite)
	{
		sprites.Remove(sprite);
	}
	
	public void HideSprite(Sprite sprite)
	{
		sprite.hidden = true;
	}
	
	public Vector2 PixelCoordToUVCoord(int x, int y)
	{
		return new Vector2(x / (float)textureWidth, 1 - y / (float)textureHeight);
	}
}

/// <summary>
/// One quad of a SpriteManager: its place on the atlas, its size and its four corners
/// (top left, bottom left, bottom right, top right) around the client's position.
/// </summary>
public class Sprite
{
	public Vector2 lowerLeftUV;
	public Vector2 uvDimensions;
	public float width;
	public float height;
	public int drawLayer;
	public bool hidden;
	public GameObject client;
	public Vector3[] corners = new Vector3[4];
	
	// True when the quad lies in the XZ plane (height along z), false for the XY plane.
	private bool planeXZ;
	
	/// <summary>
	/// Quad in the XY plane; a negative width mirrors it.
	/// </summary>
	public void SetSizeXY(float width, float height)
	{
		this.width = width;
		this.height = height;
		planeXZ = false;
		Transform();
	}
	
	/// <summary>
	/// Quad in the XZ plane; a negative width mirrors it.
	/// </summary>
	public void SetSizeXZ(float width, float height)
	{
		this.width = width;
		this.height = height;
		planeXZ = true;
		Transform();
	}
	
	/// <summary>
	/// Places the corners around the client's position; rotation is ignored.
	/// </summary>
	public void Transform()
	{
		if(client == null)
		{
			return;
		}
		Vector3 p = client.transform.position;
		float w = width / 2;
		float h = height / 2;
		Vector3 up = planeXZ ? new Vector3(0, 0, h) : new Vector3(0, h, 0);
		Vector3 right = new Vector3(w, 0, 0);
		corners[0] = p - right + up;
		corners[1] = p - right - up;
		corners[2] = p + right - up;
		corners[3] = p + right + up;
	}
}
