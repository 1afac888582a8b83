/*
 * A spinning debris sprite that drifts, slows and may trail particles, then deletes itself. Setup
 * must run before the first Update, which draws the sprite, and later Setup calls are ignored.
 * Each Update emits from the shared emitter every emitInterval, spins and moves the object, scales
 * velocity by 1 - dt, and removes the sprite and object once life drops below zero.
 */
using UnityEngine;

public class Debri : MonoBehaviour
{
	
	private SpriteManager spriteManager;
	private Sprite sprite;
	
	public int spriteStart;
	public int spriteRow = 7;
	public int spriteFrames = 3;
	
	public float frameRate = 0.066f;

	private Vector3 velocity;
	private float angularVelocity = 90;
	private float angle;
	private float life = 3;
	
	private ParticleEmitter pEmitter;
	private bool isSetup = false;
	
	
	private float emitInterval = 0.04f;
	private int emitCount = 2;
	private float counter;	
	
	void Update()
	{
		float dt = Time.deltaTime;

		if (pEmitter != null)
		{
			counter += dt;
			
			if (counter >= emitInterval)
			{
				counter -= emitInterval;
				Emit();
			}
		}
		
		// angularVelocity is set in Setup to a random value between -180 and 180 degrees per
		// second.
		angle += angularVelocity * dt;
		transform.eulerAngles = new Vector3(0,0,angle);
		transform.position += velocity * dt;
		velocity *= 1 - dt;
		
		sprite.Transform();
		
		life -= dt;
		
		if (life < 0)
		{
			spriteManager.RemoveSprite(sprite);
			Destroy(gameObject);
		}
	}
	
	private void Emit()
	{
		// The emitter is shared, so it is moved here before each burst.
		pEmitter.transform.position = transform.position;
		pEmitter.Emit(emitCount);
	}

	public void Setup(SpriteManager spriteManager,ParticleEmitter pEmitter,float emitInterval,int emitCount,float life,Vector3 velocity)
	{
		if (!isSetup)
		{
			isSetup = true;
			this.pEmitter = pEmitter;
			this.emitInterval = emitInterval;
			this.emitCount = emitCount;
			this.life = life;
			this.velocity = velocity;
			angularVelocity = Random.value * 360 - 180;
			angle = Random.value*360;
			
			this.spriteManager = spriteManager;
			sprite = spriteManager.AddSprite(gameObject,
				16,16,
				spriteStart * 16, (spriteRow + 1) * 16, // texture
				16,16 // texture size
				,false);
			
		}
	}
}
