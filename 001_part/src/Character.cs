using UnityEngine;

public enum ActionType { Idle, Walk, Jump, Attack, Use, Die, Fall }
public enum ExplosionType { Invisible, Equipment, BadShip, GoodShip }

public class Character : MonoBehaviour {

    public int spriteIdle = 0, spriteIdleRow = 0, spriteIdleFrames = 3;
    public int spriteWalk = 5, spriteWalkRow = 0, spriteWalkFrames = 6;
    public int spriteJump = 4, spriteJumpRow = 0, spriteJumpFrames = 1;
    public int spriteDie = 11, spriteDieRow = 0, spriteDieFrames = 6;
    public int spriteAttack = 5, spriteAttackRow = 0, spriteAttackFrames = 2;
    public int spriteUse = 15, spriteUseRow = 0, spriteUseFrames = 2;
    public int spriteLaptop = 5;
    public int spritePixels = 24;
    public int spriteSize = 24;
    public bool robotLaser = false;

    // For animation
    private int frame = 0;
    public float frameRate = 0.066f;
    private float counter = 0.0f;

    // Current action (idle, walk, jump, etc)
    public ActionType action = ActionType.Idle;
    private SpriteManager spriteManager;
    private Sprite sprite;
    // Target for movement etc
    public static float ground = -21.0f;
    private Vector3 targetPosition;
    // Position variable used for positioning at the end of a frame
    public Vector3 pos = Vector3.zero;
    // Movement speed
    public float speed = 10.0f;
    // Processed velocity
    public Vector3 velocity = Vector3.zero;
    // Evil robots look different
    public bool evil = false;

    public bool dead = false;
    public float dieTime = 1.5f;
    public bool canExplode = true;

    private bool playerControlled = false;

    public bool touchingGround = false;
    public ExplosionType explosionType = ExplosionType.GoodShip;

    private Transform thisTransform;
    private Rigidbody body;
    private LayerMask groundLayer, playerLayer;

    void Awake() {
        body = rigidbody;
        groundLayer = 1 << 9;
        playerLayer = 1 << 10;
    }

    // Use this for initialization
    void Start () {

		// Tell the map we exist
		Map.AddCharacter(this);

        if (!dead) {
            thisTransform = transform;
            
            if (spriteManager == null) {
                // Get sprite manager and create our sprite
                GameObject go = GameObject.Find("SpriteManagerEntities");
                spriteManager = go.GetComponent(typeof(SpriteManager)) as SpriteManager;
                sprite = spriteManager.AddSprite(gameObject, spritePixels, spritePixels, spriteIdle * spritePixels, (spriteIdleRow + 1) * spritePixels, spritePixels, spritePixels, false);
            }

            // The target is the current position (must stay still)
            targetPosition = thisTransform.position;

            dead = false;
            counter = Random.value * frameRate;

            
            // Set size
            sprite.SetSizeXZ(spriteSize, spriteSize);
            // Flip sprite
            transform.eulerAngles = new Vector3(-90.0f, 0.0f, 0.0f);
            // Set position
            pos = new Vector3(transform.position.x, ground, 0);
            transform.position = pos;
        } else {
            // If the character is dead and not going to explode, disable it.
            gameObject.active = false;
        }
	}
	
	// Update is called once per frame
	void Update () {

        float dt = Time.deltaTime;

        counter += dt;

        RaycastHit hit;



        // Two rays, 3.6 units either side of centre and 9 units long, keep the character grounded
        // while either edge is still over a floor on layer 9.
        if (Physics.Raycast(new Ray(transform.position + Vector3.right * 3.6f, Vector3.down), out hit, 9.0f, groundLayer)) {
            // Teleport to floor

            // Fix for when on ledge
            if (body.velocity.y <= 0.0f) {
                // Snap 8 units above the hit point, undoing the 3.6 offset so the centre lands
                // back over its own x. This is skipped while rising, so a jump is not pulled back
                // down.
                transform.position = hit.point + Vector3.up * 8 - Vector3.right * 3.6f;
            }

            touchingGround = true;
        } else if (Physics.Raycast(new Ray(transform.position - Vector3.right * 3.6f, Vector3.down), out hit, 9.0f, groundLayer)) {
            // Teleport to floor

            // Fix for when on ledge
            if (body.velocity.y <= 0.0f) {
                // Mirror of the right-hand snap: the ray started 3.6 left, so 3.6 is added back.
                transform.position = hit.point + Vector3.up * 8 + Vector3.right * 3.6f;
            }

            

            touchingGround = true;
        } else {


            touchingGround = false;
        }

        // Animate
        if (counter >= frameRate) {
            // Subtracting frameRate instead of zeroing keeps leftover time, so frames stay even
            // when dt varies.
            counter -= frameRate;
            frame++;
            Animate();
        }

		if (!dead)
		{
            if (action == ActionType.Idle) {
                // On the ground
                body.velocity *= 1.0f - dt * 7.0f;

                // Position is rounded to whole units only once nearly still (|vx| < 2), so a
                // moving body is not jerked by rounding.
                if (touchingGround && (Mathf.Abs(body.velocity.x) < 2.0f)) {
                    // Round into position
                    pos = transform.position;
                    transform.position = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), 0);
                } else if (!touchingGround) {
                    action = ActionType.Jump;
                }


            } else if (action == ActionType.Walk) {


                pos = transform.position;

                // Only non-evil characters change level at |x| > 80, and only when moving outward.
                // When Map reports no further level, horizontal speed is zeroed so they stop at
                // the edge.
                if (!evil) {
                    // Go to next level
                    if ((pos.x > 80) && (body.velocity.x > 0)) {
                        // Go right
                        if (!Map.NextLevel()) {
                            // End of the ship
                            body.velocity = new Vector3(0, body.velocity.y, 0);
                        }

                    } else if ((pos.x < -80) && (body.velocity.x < 0)) {
                        // Go left
                        if (!Map.PreviousLevel()) {
                            // End of the ship
                            body.velocity = new Vector3(0, body.velocity.y, 0);
                        }
                    }
                }

                if (!touchingGround) {
                    // Fall
                    action = ActionType.Jump;
                }

                // Keep on the z plane
                pos = transform.position;
                transform.position = new Vector3(pos.x, pos.y, 0);

            } else if (action == ActionType.Die) {
                body.velocity *= 1.0f - dt * 1.0f;
                pos = transform.position;
                

            } else if (action == ActionType.Jump) {


                // This uses pos left over from earlier code, not this frame's position, because
                // pos is refreshed only at the end of this branch.
                if (!evil) {
                    // Go to next level
                    if ((pos.x > 80) && (body.velocity.x > 0)) {
                        // Go right
                        if (!Map.NextLevel()) {
                            // End of the ship
                            body.velocity = new Vector3(0, body.velocity.y, 0);
                        }

                    } else if ((pos.x < -80) && (body.velocity.x < 0)) {
                        // Go left
                        if (!Map.PreviousLevel()) {
                            // End of the ship
                            body.velocity = new Vector3(0, body.velocity.y, 0);
                        }
                    }
                }

                // Landing needs vy < 1 as well as ground contact, so the first frame of a jump,
                // still over the floor, does not drop straight back to Idle.
                if (touchingGround && (body.velocity.y < 1.0f)) {
                    action = ActionType.Idle;
                }

                // Horizontal drag in the air applies only on frames when Walk was not called.
                // Update clears playerControlled at the end of every frame.
                if (!playerControlled) {
                    body.velocity = new Vector3(body.velocity.x * (1.0f - dt * 11.0f), body.velocity.y, 0);
                }

                
                // Keep on the z plane
                pos = transform.position;
                transform.position = new Vector3(pos.x, pos.y, 0);
            }

            sprite.Transform();

		} else {
			// Dead - administer some explosion code?
            if (sprite != null) {
                sprite.Transform();
            }

            // A dead character counts down dieTime (1.5 s by default) and then explodes. Explode
            // clears canExplode, so this runs at most once.
            if (canExplode) {
                dieTime -= dt;
                if (dieTime <= 0) {
                    // Explode!
                    Explode();
                }
            }
		}

        // Cleared every frame, so air drag applies again unless Walk is called again on the next
        // frame.
        playerControlled = false;
	}

	// Load this charcter with the sprites and props
	public void Setup(SpriteManager spriteManager, SpriteManager spriteManagerBlips) {
		this.spriteManager = spriteManager;
	    sprite = spriteManager.AddSprite(gameObject, spritePixels, spritePixels, 
										 spriteIdle*spritePixels, (spriteIdleRow+1)*spritePixels, 
										 spritePixels, spritePixels, false); 
	}

    public SpriteManager GetSpriteManager() {
        return spriteManager;
    }

    public void GotoLaptop() {
        // The laptop frame is shown only when standing and alive. It is replaced on the next
        // Animate tick.
        if ((!touchingGround) || dead) {
            // Can't do this!
            return;
        }

        sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(spriteLaptop * spritePixels, (spriteIdleRow + 1) * spritePixels);
    }

	/// <summary>
	/// Picks a UV from frame and the current action. Column = base sprite + frame index, times
	/// spritePixels. Row = (row + 1) * spritePixels. For example, walk frame 8 gives column 5 + 8 %
	/// 6 = 7, so x = 168 at 24 px.
	/// </summary>
	public void Animate() {
        int face = 0;
        if (action == ActionType.Idle) {
            // Idle animation
            face = spriteIdle + (frame%spriteIdleFrames);
            sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(face * spritePixels, (spriteIdleRow + 1) * spritePixels);
        } else if (action == ActionType.Walk) {
            // Walking animations
            face = spriteWalk + (frame % spriteWalkFrames);
            sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(face * spritePixels, (spriteWalkRow + 1) * spritePixels);
        } else if (action == ActionType.Die) {
            // Dying animation
            face = spriteDie + Mathf.Clamp(frame, 0, spriteDieFrames - 1);
            sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(face * spritePixels, (spriteDieRow + 1) * spritePixels);
        } else if (action == ActionType.Jump) {
            // Jumping animations
            face = spriteJump + (frame % spriteJumpFrames);
            sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(face * spritePixels, (spriteJumpRow + 1) * spritePixels);
        } else if (action == ActionType.Attack) {
            // Attack animations (these vary per position)
            face = spriteAttack + (frame % spriteAttackFrames);
            sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(face * spritePixels, (spriteAttackRow + 1) * spritePixels);
            // Now shoot some lasers!
            if (frame == 1) {
                if (Shoot()) {
                    // Laser on target
                    Sound.PlaySound(SoundType.Shoot, 0.6f);

                    // Put gun on target
                    gameObject.SendMessage("CoolDown");
                }

            } else if ((frame == 6) && robotLaser) {
                Rest();
            }
        }
	}

	// Sets destination to move to
	public void SetDestination(Vector3 pos) {
		targetPosition = pos;
	}

	// Walk in specified direction
	public void Walk(Vector3 direction) { 
        // Can't walk if we're dead
        if (dead) {
            return;
        }

        Vector3 dir;



        // On the ground, two forward rays are cast 7 and 3 units below centre, each 6 units long.
        // If the low ray is clear the path is flat. If only the high ray is clear it is a slope
        // and some upward force is added. If both hit a wall, nothing moves.
        if (action != ActionType.Jump) {
            dir = direction.normalized;

            RaycastHit hit;

            // Calculate cast
            
            if (!Physics.Raycast(new Ray(transform.position + Vector3.down * 7, dir), out hit, 6.0f, groundLayer.value)) {
                

                // Frame restarts only when entering Walk, so walk cycles run on without restarting
                // each call.
                if (action != ActionType.Walk) {
                    frame = 0;
                    Animate();
                }

                // On flat ground, maintain speed
                if (direction.x > 0) {
                    sprite.SetSizeXZ(spriteSize, spriteSize);
                } else {
                    sprite.SetSizeXZ(-spriteSize, spriteSize);
                }

                action = ActionType.Walk;
                // The force is proportional to the gap between direction.x and current vx, so the
                // speed settles near direction.x. Because of this the length of direction sets the
                // walk speed.
                body.AddForce(new Vector3(direction.x - body.velocity.x, 0, 0) * Time.deltaTime * 1000.0f);
                playerControlled = true;
                

            } else if (!Physics.Raycast(new Ray(transform.position + Vector3.down * 3, dir), out hit, 6.0f, groundLayer.value)) {
                // On hill, add some z force
                body.AddForce(new Vector3((direction.x - body.velocity.x)/10, 5, 0) * Time.deltaTime * 1000.0f);
                playerControlled = true;
                action = ActionType.Walk;
            }
        } else {
            // Same walk code, but in midair

            dir = direction.normalized;

            RaycastHit hit;

            // Calculate cast

            if (!Physics.Raycast(new Ray(transform.position + Vector3.down * 7, dir), out hit, 6.0f, groundLayer.value)) {


                // On flat ground, maintain speed
                if (direction.x > 0) {
                    sprite.SetSizeXZ(spriteSize, spriteSize);
                } else {
                    sprite.SetSizeXZ(-spriteSize, spriteSize);
                }

                body.AddForce(new Vector3(direction.x - body.velocity.x, 0, 0) * Time.deltaTime * 1000.0f);

            } else if (!Physics.Raycast(new Ray(transform.position + Vector3.down * 3, dir), out hit, 6.0f, groundLayer.value)) {
                // On hill, add some z force
                body.AddForce(new Vector3((direction.x - body.velocity.x) / 10, 4, 0) * Time.deltaTime * 1000.0f);
            }

            playerControlled = true;
        }
	}

	// Stop walking
	public void Stop() {
        // Can't stop if we're dead or attacking
        if ((action == ActionType.Jump) || (action == ActionType.Attack) || dead) {
            return;
        }

		// Movement variables
		action = ActionType.Idle;
        
	}

    public void Rest() {
        // Lets for stop attacking
        if (dead) {
            return;
        }

        action = ActionType.Idle;
    }

	// Attack the target position
	public void Attack(Vector3 point) {

        // Can't attack if we're dead
        if (dead) {
            return;
        }

		// Movement variables
		targetPosition = point;
		// The counter is reset as well as frame, so frame 1, the shot, arrives a full frameRate
		// later.
		frame = 0;
		counter = 0;
		Animate();
		action = ActionType.Attack;

        // Feet direction
        if (point.x > transform.position.x) {
            sprite.SetSizeXZ(spriteSize, spriteSize);
        } else {
            sprite.SetSizeXZ(-spriteSize, spriteSize);
        }

        // Blink gun light
        gameObject.SendMessage("CoolDown");
	}

	// Shoot a raycast laser to the target, if appropriate
	private bool Shoot() {
		// Firstly check to see if a wall is in the way
		RaycastHit hitPlayer, hitWall;

		// Only the x axis is used: the beam is always horizontal, 1 unit above centre, and aims
		// left or right by the sign of the target's dx.
		float distance = Mathf.Abs(targetPosition.x - transform.position.x);

		Vector3 direction = Vector3.right * Mathf.Sign(targetPosition.x - transform.position.x);

		Ray ray = new Ray(transform.position + 1 * Vector3.up, direction);

		// 1000 means no hit. Both casts reach only 80 units, so the under-150 test below passes
		// whenever either cast hit.
		float charDistance = 1000.0f;
        float wallDistance = 1000.0f;

        // The wall distance is measured to the hit point's x, the character's to the hit
        // collider's transform x. The nearer of wall and character takes the shot.
        if (Physics.Raycast(ray, out hitWall, 80.0f, groundLayer.value)) {
            wallDistance = Mathf.Abs(hitWall.point.x - transform.position.x);
        }

        if (Physics.Raycast(ray, out hitPlayer, 80.0f, playerLayer.value)) {
            charDistance = Mathf.Abs(hitPlayer.collider.transform.position.x - transform.position.x);
            // Apparently there's a character here...
		}

        

		if ((charDistance < 150) || (wallDistance < 150)) {

            if (charDistance < wallDistance) {
                // Shoot character
                Character targetCharacter = hitPlayer.collider.GetComponent(typeof(Character)) as Character;
                if (targetCharacter != null) {
                    targetCharacter.Damage(direction);
                }
                Map.DrawBeam(transform.position + 1 * Vector3.up + direction, hitPlayer.point + direction * 2);
            } else {
                // Shoot prop
                Prop prop = hitWall.collider.GetComponent(typeof(Prop)) as Prop;
                if (prop != null) {
                    prop.Knock(ray.direction * 60);
                }
                Map.DrawBeam(transform.position + 1 * Vector3.up + direction, hitWall.point + direction * 2);
            }

        } else {
			Debug.Log ("Shooting " + distance + " target " + targetPosition);
            // If nothing was hit, the beam is drawn 70 units long.
            Map.DrawBeam(transform.position + 1 * Vector3.up + direction, transform.position + 1 * Vector3.up + direction * 70);
        }

		// Always returns true, so the shoot sound and CoolDown follow every attack.
		return true;
	}

	// Inflict damage, reverse velocity and die after a while
	public void Damage(Vector3 direction) {
		// The hit direction becomes the new velocity, giving a knockback. For example, Shoot
		// passes direction, a speed of 1.
		body.velocity = direction;
		dead = true;
        action = ActionType.Die;
		frame = 0;
        // A negative counter delays the next animation tick by 0.2 s beyond frameRate, so the
        // first death frame lingers.
        counter = -0.2f;
        Animate();
	}

	// Jump where we are, if we can
	public void Jump() {

        // Can't jump if we're dead
        if (dead) {
            return;
        }

		// Check we're spritting up
		if (touchingGround && (body.velocity.y < 40)) {

            Sound.PlaySound(SoundType.Laser, 0.6f);

            // Move away from ground positioning
            touchingGround = false;

			action = ActionType.Jump;
			// Falling speed is partly reflected (-0.4 * vy) and rising speed halved, each added to
			// 50. For example, vy = -10 gives 54 and vy = 20 gives 60.
			if (body.velocity.y < 0) {
				body.velocity = new Vector3(body.velocity.x, body.velocity.y * -0.4f + 50.0f, 0);
            } else if (body.velocity.y > 0) {
                body.velocity = new Vector3(body.velocity.x, body.velocity.y * 0.5f + 50.0f, 0);
            } else {
                body.velocity = new Vector3(body.velocity.x, 50.0f, 0);
            }

            RaycastHit hit;
            Ray ray = new Ray(transform.position, Vector3.down);
            if (Physics.Raycast(ray, out hit, 15.0f, groundLayer)) {
                // The floor below, within 15 units, is pushed down by 50 plus 0.2 of the new vy.
                // The receiver is optional.
                hit.collider.SendMessage("Push", new Vector3(0.0f, -50.0f - body.velocity.y * 0.2f, 0.0f), SendMessageOptions.DontRequireReceiver);
            }
		}
	}

	// Explode yourself
	private void Explode() {

		Map.CharacterDeath(this);

		// Remove sprite from array
		spriteManager.HideSprite(sprite);

		// Switch off
		gameObject.active = false;

        canExplode = false;

	}

	public void Knock(Vector3 force) {
        action = ActionType.Fall;
        body.WakeUp();
		body.velocity = body.velocity + force;
	}

	void OnTriggerEnter (Collider other) {
        if (other.CompareTag("DeathAcid") && !dead)
		{
            // Acid knocks the body up 40 and keeps half of its horizontal speed. Evil characters
            // are hit by acid too.
            Damage(Vector3.up * 40 + Vector3.right * body.velocity.x * 0.5f);
        }
        else if (other.CompareTag("DeathFire") && !evil && !dead)
		{
            Debug.Log("Fire");
            if (!dead) {
                // Fire and spikes push up 30 plus 20 away from the hazard centre.
                Damage(Vector3.up * 30 + (transform.position - other.transform.position).normalized * 20);
            }
        }
        else if (other.CompareTag("DeathSpikes") && !dead)
		{
            Damage(Vector3.up * 30 + (transform.position - other.transform.position).normalized * 20);
        }
        else if (other.CompareTag("DeathLaser") && !dead)
		{
            other.transform.parent.SendMessage("Shoot");
        }
        else if (other.CompareTag("Spikes") && !dead)
        {
            other.SendMessage("Switch", true);
        }
        else if (other.CompareTag("Turret") && !dead && !evil) {
            other.SendMessage("Switch", true);
            other.SendMessage("ActivateTurret", this);
        }
        else if (other.CompareTag("ElevatorEnter") && !dead) {
            // This is a static flag, so one character entering or leaving the trigger sets it for
            // all.
            Player.canUseElevator = true;
        }
    }

	void OnTriggerExit (Collider other) {

        if (other.CompareTag("Spikes") && !dead)
        {
            other.SendMessage("Switch", false);
        } else if (other.CompareTag("ElevatorEnter")) {
            Player.canUseElevator = false;
        } else if (other.CompareTag("Turret") && !dead && !evil) {
            other.SendMessage("Switch", false);
            other.SendMessage("DeactivateTurret");
        }
    }

    
}
