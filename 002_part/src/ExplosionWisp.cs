/*
 * Moves an invisible point by velocity, scaled each frame by 1 - dt*velocitySlowdown, emits
 * emitCount particles from the shared emitter every emitInterval, and destroys itself when life
 * reaches zero; Setup supplies every value before use.
 */
using UnityEngine;

public class ExplosionWisp : MonoBehaviour
{
	
	
	
	private Vector3 velocity;
	private float velocitySlowdown = 1;
	private float life = 0.5f;
	
	private ParticleEmitter pEmitter;
	
	private float emitInterval = 0.04f;
	private int emitCount = 2;
	private float counter;
	
	
	public void Setup(
		ParticleEmitter pEmitter,float emitInterval,int emitCount,float life,Vector3 velocity,float velocitySlowdown)
	{
		this.life = life;
		this.pEmitter = pEmitter;
		this.emitCount = emitCount;
		this.emitInterval = emitInterval;
		this.velocity = velocity;
		this.velocitySlowdown = velocitySlowdown;
		
		counter = 0;
	}
	
	private void Emit()
	{
		pEmitter.transform.position = transform.position;
		pEmitter.Emit(emitCount);
	}
	
	void Update ()
	{
		float dt = Time.deltaTime;
		
		transform.position += velocity * dt;
		// With velocitySlowdown 2 and dt 0.02, speed keeps 0.96 per frame.
		velocity *= 1 - dt * velocitySlowdown;
		
		counter += dt;
		
		if (counter > emitInterval)
		{
			counter -= emitInterval;
			Emit();
		}
		
		
		life -= dt;
		if (life <= 0)
		{
			Destroy(gameObject);
		}
	}
}
