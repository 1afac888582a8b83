/*
 * Switchable level object that works as a plain toggle, a pressure button, a relay (isTrigger) or
 * a raising turret. Start builds the sprite for non-relays and matches switchedOnTrigger's active
 * state to switchedOn. Update lets buttons sense objects above them, advances frame every
 * frameTime to drive Animate, and raises an activated turret, starting a wind-up once its target
 * lines up; Animate then calls Shoot when frame reaches 0. Switch passes on/off to
 * switchedOnTrigger by activating it or by SendMessage. Damage turns the trap off for good.
 */
using UnityEngine;

public class Trap : MonoBehaviour {

	private SpriteManager spriteManager;
	private Sprite sprite;
	
	public int spriteRow = 0;
	public int spriteOff = 0;
	public int spriteOffFrames = 1;
	public int spriteOn = 1;
	public int spriteOnFrames = 3;
	public bool spriteLoop = true;
	public int spriteFire = 2;
	public int spriteFireFrames = 2;
	public int spriteSize = 32;
	public int spritePixels = 48;
	public float frameTime = 0.1f;
	
	public bool switchedOn = false;
	
	public GameObject switchedOnTrigger;
	
	public bool raiseSelf = false;
	public float raiseAmount = 0;
	private float startY;
	private float startX;
	
	public bool canFire = false;
	public Vector3 fireDirection = Vector3.down;
	public Vector3 firePoint = Vector3.down;
	private float fireTime = 0;
	private float fireY;
	
	private Character target;
	
	private float counter = 0;
	
	private int frame = 0;
	
	private bool disabled = false;
	
	private LayerMask groundLayer;
	private LayerMask playerLayer;
	
	public bool isButton = false;
	public bool buttonSwitchOn = false;
	
	public bool isTrigger = false;

	public bool delaySwitch = false;

	public bool disableIfNoEnemies = false;
	public bool enableIfNoEnemies = false;
	
	void Awake(){
		groundLayer = 512;
		playerLayer = 1024;
	}

	void Start (){
		if(isTrigger == false){
			GameObject go = GameObject.Find("SpriteManagerProps");
			spriteManager = (SpriteManager)go.GetComponent(typeof(SpriteManager));
			
			// The sprite starts on the off frame.
			sprite = spriteManager.AddSprite(this.gameObject, spritePixels, spritePixels, spriteOff*spritePixels, (spriteRow+1) * spritePixels, spritePixels, spritePixels);
			
			transform.eulerAngles = Vector3.zero;

			sprite.SetSizeXY(spriteSize, spriteSize);
			
			// Non-button traps mirror their starting switchedOn onto the linked object; buttons
			// leave it as placed.
			if(isButton == false){
				if(switchedOn){
					if(switchedOnTrigger != null) switchedOnTrigger.gameObject.active = true;
				}else{
					if(switchedOnTrigger != null) switchedOnTrigger.gameObject.active = false;
				}
			}
			
			if(raiseSelf == true){
				startY = transform.position.y;
				startX = transform.position.x;
			}
			
			// A negative width mirrors the sprite for turrets that fire toward +x.
			if(canFire == true && fireDirection.x > 0){
				sprite.SetSizeXY(-spriteSize, spriteSize);
			}
		}
	}

	void Update (){
		
		if(isButton){
			RaycastHit hit;
			Ray ray;
			
			// The ray starts 3 units below the trap and reaches 5 units up. The ground mask is
			// tested before the player mask, and a hit on either switches the trap on. The beep
			// plays only on the change from off to on.
			ray = new Ray(transform.position-Vector3.up*3, Vector3.up);
			if(Physics.Raycast(ray, out hit, 5, groundLayer)){
				if(switchedOn == false){
					Switch(true);
					Sound.PlaySound(SoundType.Beep, 0.4f);
				}
			}else{
				if(Physics.Raycast(ray, out hit, 5, playerLayer)){
					if(switchedOn == false){
						Switch(true);
						Sound.PlaySound(SoundType.Beep, 0.4f);
					}
				}else{
					if(switchedOn == true){
						Switch(false);
					}
				}
			}
		}
		
		if(isTrigger == false){
			float delta = Time.deltaTime;
	
			counter += delta;
			fireTime -= delta;
	
			if(counter > frameTime){
				// Subtracting keeps the leftover time, so frames advance at an even average rate.
				counter -= frameTime;
				frame ++;
				
				if(disabled == false){
					Animate();
				}else{
					// A disabled trap puffs smoke at its fire point on each frame tick instead of
					// animating.
					Map.Smoke(transform.position + firePoint, 2);
				}
			}
			
			if(switchedOn && disabled == false){
				if(raiseSelf == true && rigidbody != null){
					// The turret climbs by force, 14000 * delta per frame, until it reaches startY
					// + raiseAmount.
					if(transform.position.y < startY+raiseAmount){
						rigidbody.AddForce(Vector3.up * 14000 * delta);
					}
					
					if(fireTime <= 0){
						
						// A shot needs the turret within 2 units of full height, a target, a
						// vertical gap under 3 between the fire point and the target, a horizontal
						// gap under 50, and the target on the fireDirection side. Mathf.Sign(0) is
						// 1, so a target at the same x counts as the +x side.
						if(transform.position.y+2 >= startY+raiseAmount && target != null){
							if(Mathf.Abs(transform.position.y+firePoint.y - target.transform.position.y) < 3){
								if(Mathf.Abs(target.transform.position.x - transform.position.x) < 50){
									if(Mathf.Sign(target.transform.position.x - transform.position.x) == Mathf.Sign(fireDirection.x)){
										// Wind-up: frame -2 reaches 0 after two frame ticks, where
										// Animate calls Shoot. At frameTime 0.1 that takes about
										// 0.2 seconds.
										frame = -2;
										fireTime = 1;
										// fireY holds the turret at this height while fireTime
										// stays above 0.2. Shoot resets fireTime to 0.6, so the
										// hold ends about 0.4 seconds after the shot.
										fireY = transform.position.y;
										Animate();
									}
								}
							}
						}
					}
				}
			}
			
			if(raiseSelf){
				if(fireTime > 0.2f){
					// x is always pinned to startX, so the raising force only moves the turret
					// vertically.
					transform.position = new Vector3(startX, fireY, 0);
				}else{
					transform.position = new Vector3(startX, transform.position.y, 0);
				}
				
				sprite.Transform();
			}
		}
	}
	
	private void Animate()
	{
		int frameX;
		
		if(canFire){
			if(fireTime > 0 && disabled == false){
				if(raiseSelf && frame == 0){
					// Cancels the shot if the target has been cleared, or has moved more than 3
					// units above the fire point, during the wind-up.
					if(target != null && target.transform.position.y < transform.position.y+firePoint.y+3){
						// The shot is cancelled if the target was cleared, or rose more than 3
						// units above the fire point during the wind-up.
						Shoot();
					}else{
						// Zeroing fireTime makes the recursive call take the plain on/off branch,
						// so it cannot recurse again.
						fireTime = 0;
						Animate ();
					}
				}
				
				if(spriteLoop){
					frameX = spriteFire + frame % spriteFireFrames;
					sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(frameX * spritePixels, (spriteRow+1) * spritePixels);
				}else{
					// Non-looping animations hold on their last frame.
					frameX = spriteFire + Mathf.Clamp(frame, 0, spriteFireFrames - 1);
					sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(frameX * spritePixels, (spriteRow+1) * spritePixels);
				}

			}else{
				if(switchedOn){
					if(spriteLoop){
						frameX = spriteOn + frame % spriteOnFrames;
						sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(frameX * spritePixels, (spriteRow+1) * spritePixels);
					}else{
						frameX = spriteOn + Mathf.Clamp(frame, 0, spriteOnFrames - 1);
						sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(frameX * spritePixels, (spriteRow+1) * spritePixels);
					}
				}else{
					if(spriteLoop){
						frameX = spriteOff + frame % spriteOffFrames;
						sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(frameX * spritePixels, (spriteRow+1) * spritePixels);
					}else{
						frameX = spriteOff + Mathf.Clamp(frame, 0, spriteOffFrames - 1);
						sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(frameX * spritePixels, (spriteRow+1) * spritePixels);
					}
				}
			}
		}else{
			if(switchedOn && disabled == false){
				// With delaySwitch, Switch sets frame to -15, so the linked object turns on at
				// frame 5, 20 ticks later, which is 2 seconds at frameTime 0.1.
				if(delaySwitch == true && frame == 5){
					if(switchedOnTrigger != null) switchedOnTrigger.gameObject.active = true;
				}
			
				if(spriteLoop){
					frameX = spriteOn + frame % spriteOnFrames;
					sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(frameX * spritePixels, (spriteRow+1) * spritePixels);
				}else{
					frameX = spriteOn + Mathf.Clamp(frame, 0, spriteOnFrames - 1);
					sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(frameX * spritePixels, (spriteRow+1) * spritePixels);
				}
			}else{
				if(spriteLoop){
					frameX = spriteOff + frame % spriteOffFrames;
					sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(frameX * spritePixels, (spriteRow+1) * spritePixels);
				}else{
					frameX = spriteOff + Mathf.Clamp(frame, 0, spriteOffFrames - 1);
					sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(frameX * spritePixels, (spriteRow+1) * spritePixels);
				}
			}
		}
	}
	
	private void Shoot()
	{
		Sound.PlaySound(SoundType.Shoot, 0.6f);
	
		fireTime = 0.6f;
		
		RaycastHit hitPlayer;
		RaycastHit hitBlock;
		
		// The ray starts 5 units behind the fire point along fireDirection and reaches 200 units.
		Ray ray = new Ray(transform.position+firePoint - fireDirection * 5, fireDirection);
		float playerDistance = 1000;
		float blockDistance = 1000;
		
		if(Physics.Raycast(ray, out hitBlock, 200, groundLayer)){
			// Distances are horizontal gaps between the hit object's origin and the trap. An
			// untouched 1000 means no hit.
			blockDistance = Mathf.Abs(hitBlock.collider.transform.position.x - transform.position.x);
		}

		if(Physics.Raycast(ray, out hitPlayer, 200, playerLayer)){
			playerDistance = Mathf.Abs(hitPlayer.collider.transform.position.x - transform.position.x);
		}
		
		// With nothing in range, a beam is drawn 150 units out.
		if(playerDistance >= 200 && blockDistance >= 200){
			Map.DrawBeam(transform.position+firePoint, transform.position+firePoint + fireDirection * 150);
		}else{
			// The nearer hit wins; on a tie the block side is taken.
			if(playerDistance < blockDistance){
				Collider collider = hitPlayer.collider;
				Character c = collider.GetComponent(typeof(Character)) as Character;
				if(c != null){
					c.DamageLaser(fireDirection);
				}
				
				if(c == target){
					// Clearing the target stops further shots until ActivateTurret sets a new one.
					target = null;
				}
				
				Map.DrawBeam(transform.position+firePoint, hitPlayer.point + fireDirection*2);
			}else{
				Collider collider = hitBlock.collider;
				Prop p = collider.GetComponent(typeof(Prop)) as Prop;
				if(p != null){
					// A struck prop is knocked with 60 units of velocity along the ray.
					p.Knock(ray.direction * 60);
				}
				Trap t = collider.GetComponent(typeof(Trap)) as Trap;
				if(t != null){
					t.Damage(fireDirection);
				}
				Map.DrawBeam(transform.position+firePoint, hitBlock.point + fireDirection*2);
			}
			
			
		}
	}

	
	public void Switch(bool on){
		// With disableIfNoEnemies, the call is ignored while Map.enemyCount is above 0. With
		// enableIfNoEnemies, switching on proceeds only while enemyCount is above 0, but switching
		// off always proceeds.
		if(disableIfNoEnemies && Map.enemyCount > 0){
			
		}else if((enableIfNoEnemies && Map.enemyCount > 0) || (enableIfNoEnemies == false || on == false)){
			// A call to switch on while disabled falls through to the off branch.
			if(on && disabled == false){
			frame = 0;
				switchedOn = true;
				
				if(isTrigger == false){
					Animate();
				}
				
				if(delaySwitch == false){
					if(switchedOnTrigger != null){
						
						
						// For buttons, buttonSwitchOn decides whether pressing turns the linked
						// object on or off. Activation comes before the message and deactivation
						// after it, so the object is active whenever it receives Switch.
						if(isButton){
							if(buttonSwitchOn){
								switchedOnTrigger.gameObject.active = true;
								switchedOnTrigger.SendMessage("Switch", true, SendMessageOptions.DontRequireReceiver);
							}else{
								switchedOnTrigger.SendMessage("Switch", false, SendMessageOptions.DontRequireReceiver);
								switchedOnTrigger.gameObject.active = false;
							}
						}else{
							if(!isTrigger){
								switchedOnTrigger.gameObject.active = true;
							}else{
								// Relays forward Switch without DontRequireReceiver, unlike the
								// button path.
								switchedOnTrigger.SendMessage("Switch", true);
							}
						}
					}
				}else{
					frame = -15;
				}
			}else{
				
				if(delaySwitch == true){
					// A delayed switch-off reflects the frame count: with 3 off frames, frame 1
					// becomes 2, and any frame of 3 or more becomes 0.
					frame = Mathf.Clamp(spriteOffFrames - frame, 0, spriteOffFrames);
				}else{
					frame = 0;
				}
				
				switchedOn = false;
				
				if(isTrigger == false){
					Animate();
				}
				
				if(switchedOnTrigger != null){
					if(isButton){
						if(buttonSwitchOn){
							switchedOnTrigger.SendMessage("Switch", false, SendMessageOptions.DontRequireReceiver);
							switchedOnTrigger.gameObject.active = false;
						}else{
							switchedOnTrigger.gameObject.active = true;
							switchedOnTrigger.SendMessage("Switch", true, SendMessageOptions.DontRequireReceiver);
						}
					}else{
						if(!isTrigger){
							switchedOnTrigger.gameObject.active = false;
						}else{
							switchedOnTrigger.SendMessage("Switch", false);
						}
					}
				}
			}
		}
	}
	
	public void ActivateTurret(Character c){
		if(disabled == false){
			if(isTrigger == false){
				switchedOn = true;
				target = c;
			}else{
				// Relays pass turret activation to the linked object instead of arming themselves.
				switchedOnTrigger.SendMessage("ActivateTurret", c);
			}
		}
	}
	public void DeactivateTurret(){
		if(isTrigger == false){
			switchedOn = false;
			target = null;
		}else{
			switchedOnTrigger.SendMessage("DeactivateTurret");
		}
	}
	
	public void Damage(Vector3 direction){
		// disabled is private and nothing in this class clears it, so a damaged trap stays off and
		// only smokes.
		disabled = true;
		switchedOn = false;
		DeactivateTurret();
		Animate();
		if(switchedOnTrigger != null){
			switchedOnTrigger.gameObject.active = false;
		}
	}
}
