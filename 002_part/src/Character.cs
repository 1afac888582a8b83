/*
 * A physics-driven character drawn as one cell of a shared sprite sheet. Each Update casts two
 * short rays down to snap the body onto ground and set touchingGround, steps the animation clock,
 * and then runs the logic for the current action; once dead, it counts down dieTime and then calls
 * Explode. Player input and Enemy steer it through Walk, Stop, Jump and Attack. Walk raises
 * playerControlled, and Update clears it at the end of every frame, so Walk must be called each
 * frame to keep air drag off. The sprite comes from Setup if that ran first, otherwise Start looks
 * up the manager itself.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
	
	public static float ground = -21;
	private SpriteManager spriteManager;
	private Sprite sprite;
	
	
	/// <summary>
	/// Each animation is a starting column, a row and a frame count on the sheet; Animate turns
	/// column*spritePixels and (row+1)*spritePixels into the lower-left UV.
	/// </summary>
	public int spriteIdle;
	public int spriteIdleRow;
	
	public int spriteIdleFrames = 3;
	
	public int spriteWalk = 5;
	public int spriteWalkRow;
	
	public int spriteWalkFrames = 6;
	
	public int spriteJump = 4;
	public int spriteJumpRow;
	
	public int spriteJumpFrames = 1;
	
	public int spriteDie = 11;
	public int spriteDieRow;
	
	public int spriteDieFrames = 6;
	
	public int spriteDieLaser = 11;
	
	public int spriteDieLaserRow;
	
	public int spriteDieLaserFrames = 6;
	
	public int spriteDieFire = 11;
	public int spriteDieFireRow;
	
	public int spriteDieFireFrames = 6;
	
	public int spriteAttack = 5;
	public int spriteAttackRow;
	
	public int spriteAttackFrames = 2;
	
	public int spriteUse = 15;
	public int spriteUseRow;
	
	public int spriteUseFrames = 2;
	
	public int spriteLaptop = 5;
	
	public bool robotLaser;
	
	/// <summary>
	/// spritePixels is the cell size inside the texture, while spriteSize is the drawn size passed
	/// to SetSizeXZ; a negative X size mirrors the sprite to face left.
	/// </summary>
	public int spritePixels = 24;
	
	public int spriteSize = 24;	
	
	private int frame;
	
	/// <summary>
	/// Seconds per animation frame; counter collects deltaTime against it.
	/// </summary>
	public float frameRate = 0.066f;
	
	private float counter;
	
	public Vector3 pos = Vector3.zero;
	
	public ActionType action;
	
	public float speed = 10;
	private Vector3 targetPosition;
	
	public Vector3 velocity = Vector3.zero;
	private Transform thisTransform;	
	
	private Rigidbody body;
	
	public bool evil;
	public bool dead;
	
	public float dieTime = 1.5f;
	public bool canExplode = true;
	
	
	public ExplosionType explosionType = ExplosionType.GoodShip;
	
	/// <summary>
	/// True only from a Walk call until the end of the next Update here; while it is true, the Jump
	/// branch skips its horizontal drag.
	/// </summary>
	private bool playerControlled;
	public bool touchingGround;
	private LayerMask groundLayer;
	private LayerMask playerLayer;
	
	
	
	void Awake ()
	{
		body = rigidbody;
		// Bitmasks for Physics.Raycast that select layer 9 for ground and layer 10 for player hits
		// in Shoot.
		groundLayer = 1 << 9;
		playerLayer = 1 << 10;		
	}
	
	
	void Start()
	{
		
		
		// Registers with Map before the dead check, so characters that start dead are also known
		// to Map.
		Map.AddCharacter(this);
		
		if (!dead)
		{
			thisTransform = transform;
		
			// A manager given through Setup is kept, and no second sprite is added.
			if (spriteManager == null)
			{
				
				GameObject spriteManagerObject = GameObject.Find("SpriteManagerEntities");
				spriteManager = spriteManagerObject.GetComponent(typeof(SpriteManager)) as SpriteManager;
				
				sprite = spriteManager.AddSprite(gameObject,spritePixels,spritePixels,
					spriteIdle * spritePixels, (spriteIdleRow + 1)*spritePixels,
					spritePixels,spritePixels,false);				
			}
			
		
			targetPosition = thisTransform.position;
			dead = false;
			
			// Starts each character at a random point in its frame interval so they don't animate
			// in lockstep.
			counter = Random.value * frameRate;
			
			sprite.SetSizeXZ(spriteSize,spriteSize);
			
			transform.eulerAngles = new Vector3(-90,0,0);
		
		}
		else
		{
			// Characters flagged dead at start are only registered and then switched off.
			gameObject.active = false;
		}
	}
	
	void Update()
	{
		float dt = Time.deltaTime;
		
		counter += dt;
		
		RaycastHit hit;

		// The ground probe casts down up to 9 units from 3.6 right of centre, then from 3.6 left;
		// the first hit wins. On a hit the centre is placed 8 above the hit point, with the side
		// offset removed, so a hit at y = -20 puts the centre at y = -12.
		Ray groundCheckOffsetUp = new Ray(transform.position + Vector3.right * 3.6f,Vector3.down);
		
		if (Physics.Raycast(groundCheckOffsetUp,out hit,9,groundLayer))
		{
			// Snaps only while not rising, so a fresh jump isn't pulled back onto the ground.
			if (body.velocity.y <= 0)
			{
				transform.position = hit.point + Vector3.up * 8 - Vector3.right * 3.6f;
			}
			touchingGround = true;
		}
		else
		{
			Ray groundCheckOffsetDown = new Ray(transform.position - Vector3.right * 3.6f,Vector3.down);
			if (Physics.Raycast(groundCheckOffsetDown,out hit,9,groundLayer))
			{
				if (body.velocity.y <= 0)
				{
					transform.position = hit.point + Vector3.up * 8 + Vector3.right * 3.6f;
				}
				touchingGround = true;
			}		
			else
			{
				touchingGround = false;
			}
		}
		
		// Subtracting frameRate keeps the remainder, and at most one frame advances per Update
		// even after a long frame.
		if (counter >= frameRate)
		{
			counter -= frameRate;
			frame++;
			
			Animate();
		}
		
		if (!dead)
		{
			if (action == ActionType.Idle)
			{
				// Idle damping: with dt = 0.016 the velocity is scaled by 0.888 each frame.
				body.velocity *= 1 - dt * 7;
				
				// When nearly still on the ground, the position is rounded to whole units and z is
				// pinned to 0.
				if (touchingGround && Mathf.Abs(body.velocity.x) < 2)
				{
					pos = transform.position;
					transform.position = new Vector3(Mathf.Round(pos.x),Mathf.Round(pos.y),0);
				}
				
				if (!touchingGround)
				{
					action = ActionType.Jump;
				}
			}
			else if (action == ActionType.Walk)
			{
				pos = transform.position;
				
				// For non-evil characters, moving right past x = 80 asks Map for the next level,
				// and moving left past -80 asks for the previous one; if Map returns false,
				// horizontal speed is zeroed to hold at the edge.
				if (!evil)
				{
					if (pos.x > 80 && body.velocity.x > 0)
					{
						if (!Map.NextLevel())
						{
							body.velocity = new Vector3(0,body.velocity.y,0);
						}
					}
					else if (pos.x < -80 && body.velocity.x < 0)
					{
						if (!Map.PreviousLevel())
						{
							body.velocity = new Vector3(0,body.velocity.y,0);
						}
					}
				}
				
				if (!touchingGround)
				{
					action = ActionType.Jump;
				}

				pos = transform.position;
				// Keeps the body in the z = 0 plane.
				transform.position = new Vector3(pos.x,pos.y,0);
				
				
			}
			else if (action == ActionType.Die || action == ActionType.DieLaser || action == ActionType.DieFire) // Die
			{
				// Dying bodies slow by only 1*dt per frame, so the death knock-back carries.
				body.velocity *= 1 - dt * 1;
				pos = transform.position;
			}
			else if (action == ActionType.Jump)
			{
				if (!evil)
				{
					if (pos.x > 80 && body.velocity.x > 0)
					{
						if (!Map.NextLevel())
						{
							body.velocity = new Vector3(0,body.velocity.y,0);
						}
					}
					else if (pos.x < -80 && body.velocity.x < 0)
					{
						if (!Map.PreviousLevel())
						{
							body.velocity = new Vector3(0,body.velocity.y,0);
						}
					}
				}				
				
				
				
				// Lands once touching ground with vertical speed below 1.
				if (touchingGround && body.velocity.y < 1)
				{
					action = ActionType.Idle;
				}
				
				// Air drag of 1 - 11*dt applies only in frames without a Walk call.
				if (!playerControlled)
				{
					body.velocity = new Vector3(body.velocity.x * (1 - dt * 11),body.velocity.y,0);
				}
				
				pos = transform.position;
				transform.position = new Vector3(pos.x,pos.y,0);
			}
			
			sprite.Transform();
			
		}
		else
		{			
			if (sprite != null)
			{
				sprite.Transform();
			}
			
			// Explode clears canExplode, so it runs once.
			if (canExplode)
			{
				dieTime -= dt;
				
				if (dieTime <= 0)
				{
					Explode();

				}
			}
			
		}
		
		playerControlled = false;
	}
	
	/// <summary>
	/// Adds the sprite on the idle cell; called before Start, it makes Start skip its own lookup.
	/// </summary>
	public void Setup(SpriteManager spriteManager,SpriteManager spriteManagerBlips)
	{
		this.spriteManager = spriteManager;
		
		sprite = spriteManager.AddSprite(gameObject,spritePixels,spritePixels,
			spriteIdle * spritePixels, (spriteIdleRow + 1)*spritePixels,
			spritePixels,spritePixels,false);		
	}
	
	public SpriteManager GetSpriteManager()
	{
		return spriteManager;
	}
	
	
	/// <summary>
	/// Shows the spriteLaptop column on the idle row until the next Animate overwrites it.
	/// </summary>
	public void GotoLaptop()
	{
		if (touchingGround && !dead)
		{
			sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(spriteLaptop * spritePixels, (spriteIdleRow + 1)*spritePixels);
		}
	}
	
	/// <summary>
	/// Looping actions use frame % frames, so a walk at column 5 with 6 frames shows column 7 at
	/// frame 8. DieLaser and DieFire clamp to their last frame, so they play once and hold; Die
	/// shows one fixed cell.
	/// </summary>
	public void Animate()
	{
		if (action == ActionType.Idle)
		{
			int face = spriteIdle + frame % spriteIdleFrames;
		
			sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(face * spritePixels, (spriteIdleRow + 1)*spritePixels);
		}
		else if (action == ActionType.Walk)
		{
			int face = spriteWalk + frame % spriteWalkFrames;
		
			sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(face * spritePixels, (spriteWalkRow + 1)*spritePixels);
		}
		else if (action == ActionType.Die)
		{
			int face = spriteDie;
		
			sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(face * spritePixels, (spriteDieRow + 1)*spritePixels);
		}
		else if (action == ActionType.DieLaser)
		{
			int face = spriteDieLaser + Mathf.Clamp(frame,0,spriteDieLaserFrames - 1);
		
			sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(face * spritePixels, (spriteDieLaserRow + 1)*spritePixels);
		}
		else if (action == ActionType.DieFire)
		{
			int face = spriteDieFire + Mathf.Clamp(frame,0,spriteDieFireFrames - 1);
		
			sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(face * spritePixels, (spriteDieFireRow + 1)*spritePixels);
		}
		else if (action == ActionType.Jump)
		{
			int face = spriteJump + frame % spriteJumpFrames;
		
			sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(face * spritePixels, (spriteJumpRow + 1)*spritePixels);
		}
		else if (action == ActionType.Attack)
		{
			int face = spriteAttack + frame % spriteAttackFrames;
		
			sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(face * spritePixels, (spriteAttackRow + 1)*spritePixels);
		
			// Attack resets frame to 0, so the shot fires one frameRate after Attack. SendMessage
			// with default options expects a CoolDown receiver on this object, such as
			// Enemy.CoolDown.
			if (frame == 1 && Shoot())
			{
				Sound.PlaySound(SoundType.Shoot);
				gameObject.SendMessage("CoolDown");
			}
			
			// A robotLaser character returns to Idle at frame 6.
			if (frame == 6 && robotLaser)
			{
				Rest();
			}
		}
	}
	
	public void SetDestination(Vector3 pos)
	{
		targetPosition = pos;
	}
	
	
	/// <summary>
	/// direction.x acts as a target horizontal speed: the force is (direction.x -
	/// velocity.x)*dt*1000, so a target of 12 at speed 4 with dt 0.02 pushes 160. A ray from 7
	/// below the centre checks the way ahead; if it is blocked, a ray from 3 below treats the
	/// obstacle as a step and adds an upward push (5, or 4 mid-jump) with a tenth of the horizontal
	/// force. If both are blocked, no force is applied.
	/// </summary>
	public void Walk(Vector3 direction)
	{
		if (!dead)
		{
			if (action != ActionType.Jump)
			{
				Vector3 normalized = direction.normalized;
				
				RaycastHit hit;
				Ray checkGround = new Ray(transform.position + Vector3.down * 7, normalized);
				if (!Physics.Raycast(checkGround,out hit,6,groundLayer))
				{			
					// Entering Walk restarts the cycle at its first cell.
					if (action != ActionType.Walk)
					{
						frame = 0;
						Animate();
					}
	
					// A direction.x of 0 counts as facing left.
					if (direction.x > 0)
					{
						sprite.SetSizeXZ(spriteSize,spriteSize);
					}
					else
					{
						sprite.SetSizeXZ(-spriteSize,spriteSize);
					}

					action = ActionType.Walk;
					
					body.AddForce(new Vector3(direction.x - body.velocity.x,0,0) * Time.deltaTime * 1000);
					playerControlled = true;
				}
				else
				{
					Ray checkGroundWalkable = new Ray(transform.position + Vector3.down * 3, normalized);
					if (!Physics.Raycast(checkGroundWalkable,out hit,6,groundLayer))
					{
						body.AddForce(new Vector3((direction.x - body.velocity.x)/10,5,0) * Time.deltaTime * 1000);
						playerControlled = true;
						action = ActionType.Walk;
					}
				}
			}
			else
			{
				Vector3 normalized = direction.normalized;
				RaycastHit hit;
				Ray checkGround = new Ray(transform.position + Vector3.down * 7, normalized);
				if (!Physics.Raycast(checkGround,out hit,6,groundLayer))
				{
					if (direction.x > 0)
					{
						sprite.SetSizeXZ(spriteSize,spriteSize);
					}
					else
					{
						sprite.SetSizeXZ(-spriteSize,spriteSize);
					}
					
					body.AddForce(new Vector3(direction.x - body.velocity.x,0,0) * Time.deltaTime * 1000);
				}
				else
				{
					Ray checkGroundWalkable = new Ray(transform.position + Vector3.down * 3, normalized);
					if (!Physics.Raycast(checkGroundWalkable,out hit,6,groundLayer))
					{
						body.AddForce(new Vector3((direction.x - body.velocity.x)/10,4,0) * Time.deltaTime * 1000);
	
					}
				}
				playerControlled = true;
			}
		}
	}
	
	/// <summary>
	/// Leaves Jump and Attack untouched; Rest ends those.
	/// </summary>
	public void Stop()
	{
		if (action != ActionType.Jump && action != ActionType.Attack && !dead)
		{
			action = ActionType.Idle;
		}
	}
	
	public void Rest()
	{
		if (!dead)
		{
			action = ActionType.Idle;
		}
	}
	
	/// <summary>
	/// Stores the target that Shoot reads, restarts the animation clock so the shot lands at frame
	/// 1, and faces the sprite toward the point.
	/// </summary>
	public void Attack(Vector3 point)
	{
		if (!dead)
		{
			targetPosition = point;
			frame = 0;
			counter = 0;
			Animate();
			action = ActionType.Attack;
			
			if (point.x > transform.position.x)
			{
				sprite.SetSizeXZ(spriteSize,spriteSize);
			}
			else
			{
				sprite.SetSizeXZ(-spriteSize,spriteSize);
			}
			
			gameObject.SendMessage("CoolDown");
		}
	}
	
	/// <summary>
	/// Casts a horizontal ray from 1 above centre toward the target's side, up to 80 units, once
	/// against ground and once against players, and acts on the nearer hit. A character hit gets
	/// DamageLaser with the unit direction as velocity, and a Prop gets Knock of 60 along the ray.
	/// With no hit, both distances stay 1000 and a 70-unit beam is drawn. It always returns true.
	/// </summary>
	private bool Shoot()
	{
		
		

		
		float distance = Mathf.Abs(targetPosition.x - transform.position.x);
		Vector3 direction = Vector3.right * Mathf.Sign(targetPosition.x - transform.position.x);
		Ray checkPlayer = new Ray(transform.position + Vector3.up*1,direction);
		
		float distancePlayer = 1000;
		float distanceWall = 1000;
		
		RaycastHit hitPlayer;
		RaycastHit hitWall;
		
		if (Physics.Raycast(checkPlayer,out hitWall,80,groundLayer))
		{						
			distanceWall = Mathf.Abs(hitWall.point.x - transform.position.x);
		}
		if (Physics.Raycast(checkPlayer,out hitPlayer,80,playerLayer))
		{			
			distancePlayer = Mathf.Abs(hitPlayer.collider.transform.position.x - transform.position.x);
		}

		// The casts reach only 80, so this test fails only when neither cast hit.
		if (distancePlayer < 150 || distanceWall < 150)
		{
			if (distancePlayer < distanceWall)
			{
				Collider other = hitPlayer.collider;
				Character targetCharacter = other.GetComponent(typeof(Character)) as Character;
				if (targetCharacter != null)
				{
					targetCharacter.DamageLaser(direction);
				}
				
				// shoot distance
				Map.DrawBeam(transform.position + Vector3.up * 1 + direction, hitPlayer.point + direction*2);
			}
			else
			{
				
				
				// if it's a prop
				Collider other = hitWall.collider;
				Prop prop = other.GetComponent(typeof(Prop)) as Prop;
				if (prop != null)
				{
					prop.Knock(checkPlayer.direction * 60);
				}
				
				// shoot distance
				Map.DrawBeam(transform.position + Vector3.up * 1 + direction, hitWall.point + direction*2);
				
			}
		}
		else
		{
			Debug.Log("Shooting " + distance + " target " + targetPosition);
			Map.DrawBeam(transform.position + Vector3.up * 1 + direction, transform.position + Vector3.up + direction * 70);
		}
		
		
		
		return true;
	}
	
	
	
	/// <summary>
	/// The counter of -0.2 holds the first death frame 0.2 s longer; dieTime of 1.7 sets the delay
	/// before Explode.
	/// </summary>
	public void Damage(Vector3 direction)
	{
		Sound.PlaySound(SoundType.No, 0.4f);
		body.velocity = direction;
		dead = true;
		action = ActionType.Die;
		frame = 0;
		counter = -0.2f;
		dieTime = 1.7f;
		
		Animate();
	}
	
	public void DamageFire(Vector3 direction)
	{
		Sound.PlaySound(SoundType.Missile, 0.4f);
		body.velocity = direction;
		dead = true;
		action = ActionType.DieFire;
		frame = 0;
		counter = -0.2f;
		
		Animate();
	}	
	
	public void DamageLaser(Vector3 direction)
	{
		body.velocity =  direction;
		dead = true;
		action = ActionType.DieLaser;
		frame = 0;
		counter = -0.2f;
		
		Animate();
	}
	
	
	/// <summary>
	/// Works only when grounded and rising slower than 40. A fall bounces into the jump: vy = -10
	/// gives -10*-0.4+50 = 54, rising at 20 gives 60, and still gives 50. The collider within 15
	/// below then receives an optional Push of -50 - 0.2*vy.
	/// </summary>
	public void Jump()
	{
		if (!dead && touchingGround)
		{
			if (body.velocity.y < 40)
			{
				
				Sound.PlaySound(SoundType.Laser, 0.6f);
				
				touchingGround = false;
				action = ActionType.Jump;
				
				if (body.velocity.y < 0)
				{
					body.velocity = new Vector3(body.velocity.x,body.velocity.y * -0.4f + 50,0);				
				}
				else if (body.velocity.y > 0)
				{
					body.velocity = new Vector3(body.velocity.x,body.velocity.y * 0.5f + 50,0);				
				}
				else
				{
					body.velocity = new Vector3(body.velocity.x,50,0);
				}
				
	
				Ray ray = new Ray(transform.position,Vector3.down);
				RaycastHit hit;
				if (Physics.Raycast(ray,out hit,15,groundLayer))
				{
					hit.collider.SendMessage("Push",new Vector3(0,-50 - body.velocity.y*0.2f,0),SendMessageOptions.DontRequireReceiver);
				}
			}
			
			
		}
	}
	
	
	/// <summary>
	/// Only Die and DieLaser spawn effects, sparks for evil characters and blood otherwise; DieFire
	/// just disappears. Every path reports to Map, hides the sprite and deactivates the object.
	/// </summary>
	private void Explode()
	{
		// explode
		if (action == ActionType.Die || action == ActionType.DieLaser)
		{
			if (evil)
			{
				Map.Particles(transform.position,90);
				Map.SmokeBig(transform.position,44);
				Map.Electric(transform.position,17);
				Sound.PlaySound(SoundType.Explode);
			}
			else
			{
				Map.Blood(transform.position - Vector3.up * 2, 40);
				Map.BloodPixels(transform.position - Vector3.up * 2, 60);
				Sound.PlaySound(SoundType.Explode);
			}
		}
		
		Map.CharacterDeath(this);
		
		
		spriteManager.HideSprite(sprite);
		gameObject.active = false;
		canExplode = false;
	}
	
	
	/// <summary>
	/// Fall matches none of Update's action branches, so only physics moves the body until another
	/// action is set; WakeUp makes a sleeping body take the added velocity.
	/// </summary>
	public void Knock(Vector3 force)
	{
		action = ActionType.Fall;
		body.WakeUp();
		body.velocity += force;
	}
	

	/// <summary>
	/// Only the first matching tag is handled. Acid kills any character upward, with half its
	/// horizontal speed; fire ignores evil characters; spikes and fire push the victim away from
	/// the trigger; DeathLaser asks the trigger's parent to Shoot.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		
		if (other.CompareTag("DeathAcid") && !dead)
		{
			DamageFire(Vector3.up*40 + Vector3.right * body.velocity.x * 0.5f);
		}		
		else if (other.CompareTag("DeathFire") && !evil && !dead)
		{
			DamageFire(Vector3.up*30 + (transform.position - other.transform.position).normalized * 20);
		}		
		else if (other.CompareTag("DeathSpikes") && !dead)
		{
			Damage(Vector3.up*30 + (transform.position - other.transform.position).normalized * 20);
		}
		else if (other.CompareTag("DeathLaser") && !dead)
		{
			other.transform.parent.SendMessage("Shoot");
		}
		else if (other.CompareTag("Spikes") && !dead)
		{
			other.SendMessage("Switch",true);
		}
		else if (other.CompareTag("Elevator") && !evil && !dead)
		{
			other.SendMessage("Switch",true);
		}
		else if (other.CompareTag("Turret") && !dead && !evil)
		{
			other.SendMessage("Switch",true);
			other.SendMessage("ActivateTurret",this);
		}
		else if (other.CompareTag("ElevatorEnter") && !dead)
		{
			Player.canUseElevator = true;
		}
	}
	
	/// <summary>
	/// Reverses the enter switches; ElevatorEnter clears the shared flag even for a dead character.
	/// </summary>
	void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Spikes") && !dead)
		{
			other.SendMessage("Switch",false);
		}
		else if (other.CompareTag("ElevatorEnter"))
		{
			Player.canUseElevator = false;
		}
		else if (other.CompareTag("Turret") && !dead && !evil)
		{
			other.SendMessage("Switch",false);
			other.SendMessage("DeactivateTurret");
		}
		else if (other.CompareTag("Elevator") && !evil)
		{
			other.SendMessage("Switch",false);
		}
	}
}
