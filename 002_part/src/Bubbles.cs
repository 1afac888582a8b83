/*
 * Each frame adds elapsed time to two counters, and whenever one passes rate or bigRate, spawns
 * small or big bubbles through Map at a random x between startX and endX.
 */
using UnityEngine;

public class Bubbles : MonoBehaviour {

	private float counter = 0;
	private float bigCounter = 0;
	public float startX = -20;
	public float endX = 20;
	public float rate = 0.1f;
	public float bigRate = 0.3f;
	
	void Update (){
		counter += Time.deltaTime;
		
		if(counter > rate){
			// Subtracting instead of zeroing keeps the leftover time, so the spacing averages rate
			// even when frames are uneven.
			counter -= rate;
			
			Vector3 p = new Vector3(startX + (endX-startX)*Random.value, -66, 0);
			Map.Bubbles(p, 1);
		}
		
		bigCounter += Time.deltaTime;
		
		if(bigCounter > bigRate){
			bigCounter -= bigRate;
			
			Vector3 p = new Vector3(startX + (endX-startX)*Random.value, -70, 0);
			Map.BubblesBig(p, 1);
		}
		
	}
}
