/*
 * Draws a two-point line between Setup's endpoints, shrinks its width linearly from 8 to 0 over
 * time seconds, then destroys its own game object.
 */
using UnityEngine;

public class Beam : MonoBehaviour {

	public LineRenderer line;
	
	public float time = 0.4f;
	
	private float counter = 0;
	
	public void Setup(Vector3 startPos, Vector3 endPos){
		
		line.SetVertexCount(2);
		line.SetPosition(0, startPos);
		line.SetPosition(1, endPos);
		line.SetWidth(8,8);
	}
	
	void Update (){
	
		counter += Time.deltaTime;
		
		if(counter < time){
			// Example: with time 0.4, at counter 0.2 the width is 8 * (1 - 0.5) = 4.
			line.SetWidth(8 * (1-(counter/time)), 8 * (1-(counter/time)));
		}else{
			Destroy(this.gameObject);
		}
	}
}
