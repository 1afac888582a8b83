/*
 * Physics-driven prop whose Update branches on action. Fall damps velocity, pins z to zPos and
 * keeps only the z rotation. Float, entered through a DeathAcid trigger while not dead, damps
 * motion, steers rotation toward the nearest quarter turn and pushes the prop up toward y = -20
 * when it is below that. Knock and Push let other objects, such as a Trap's beam, move it. The
 * sprite is re-placed every frame.
 */
using UnityEngine;

public class Prop : MonoBehaviour {
	
	public int spriteIdle = 48;
	public int spriteIdleFrames = 3;
	public int spriteIdleRow = 0;
	
	public int spriteDie = 11;
	public int spriteDieFrames = 6;
	public int spriteDieRow = 2;

	public int spritePixels = 24;
	public int spriteSize = 24;
	private SpriteManager spriteManager;
	private Sprite sprite;
	
	public Vector3 pos = Vector3.zero;
	public float speed = 10;
	public float zPos = 15;
	
	private int frame = 0;
	public float frameRate = 0.066f;
	
	private Rigidbody body;
	
	public bool restingAtStart = true;
	
	public ExplosionType explosionType = ExplosionType.EvilShip;
	
	public bool dead = false;
	private bool floating = false;
	
	private ActionType action = ActionType.Fall;
	public static float ground = -16;
	
	public bool pooFloat = false;
	
	public float groundOffset = 0;
	
	private void Update () {
		
	float delta = Time.deltaTime;
	
		
		if(action == ActionType.Fall){
			
			// Multiplying by 1 - delta acts as frame-based drag: at 60 fps each frame keeps about
			// 98% of the velocity.
			body.velocity *= 1-delta;
						
			pos = transform.position;
		
			transform.position = new Vector3(pos.x, pos.y, zPos);
			transform.eulerAngles = new Vector3(0,0,transform.eulerAngles.z);
			
		}else if(action == ActionType.Slide){
			transform.position = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), zPos);
			transform.eulerAngles = new Vector3(0,0,transform.eulerAngles.z);
		}else if(action == ActionType.Float){
			
			body.velocity *= 1-delta;
			transform.eulerAngles = new Vector3(0,0,transform.eulerAngles.z);
			
			// Nearest multiple of 90: z = 100 gives Round(1.11) * 90 = 90, so da = -10, and the
			// spin is nudged back toward 90.
			float angle = Mathf.Round(transform.eulerAngles.z/90) * 90;
			body.angularVelocity *= 1-delta*3;
			
			if(transform.position.y < -20){
				float da = angle - transform.eulerAngles.z;
				body.angularVelocity += new Vector3(0,0,+da*delta*0.04f);
				
				// The upward force grows with depth below -20. At y = -22 it is 2 * delta * 2500,
				// while pooFloat uses the smaller 700 factor.
				if(!pooFloat) body.AddForce(new Vector3(0,(-20 - transform.position.y),0)*delta*2500);
				else body.AddForce(new Vector3(0,(-20 - transform.position.y),0)*delta*700);
			}
		}
		
		sprite.Transform();
	}
	
	private void Animate()
	{
		int frameX;
		
		if(action == ActionType.Idle){
			// The column is the start frame plus frame modulo the frame count; the row offset is
			// (row + 1) * spritePixels, as in the other sprite classes.
			frameX = spriteIdle + frame % spriteIdleFrames;
			sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(frameX * spritePixels, (spriteIdleRow+1) * spritePixels);
		}else if(action == ActionType.Die){
			frameX = spriteDie + frame % spriteDieFrames;
			sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(frameX * spritePixels, (spriteDieRow+1) * spritePixels);
		}
	}
	
	public void Knock(Vector3 force)
	{
		Sound.PlaySound(SoundType.Hit, 0.6f);
	
		action = ActionType.Fall;
		// Adds a spin of magnitude 2 to 3 around z, multiplied by Math.RandomNegativePositive(),
		// and adds force straight to velocity.
		body.angularVelocity = new Vector3(0,0,(Random.value*1 + 2)*Math.RandomNegativePositive());
		body.WakeUp();
		body.velocity += force;
	}

	public void Push(Vector3 force){
		body.WakeUp();
		// Push scales the given force by 50 and applies it as a force, not as a velocity change.
		body.AddForce(force*50);
	}
	
	private void OnTriggerEnter(Collider other){
	
		if(other.CompareTag("DeathAcid") && dead==false){
			action = ActionType.Float;
		}
		
	}
	
	private void OnTriggerExit(Collider other){

		if(other.CompareTag("DeathAcid") && dead==false){
			// Leaving the acid returns the prop to Fall, again only while it is not dead.
			action = ActionType.Fall;
		}
	}
	
}
