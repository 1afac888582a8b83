using UnityEngine;

public class Trap : MonoBehaviour {
    
    // a lot of these vars are public so I can edit them in the inspector for the scene editing purposes. Its a Scene Editor!

    // sprite stuff
    public int spriteRow = 0; // which row the sprite is on
    public int spriteOff = 0; // off frame
    public int spriteOffFrames = 1; // how many frames, 1 for non-animation
    public int spriteOn = 1; // on frame
    public int spriteOnFrames = 3; // loop it
    public bool spriteLoop = true;
    public int spriteFire = 2; // firing animation
    public int spriteFireFrames = 2;
    
    public int spriteSize = 32; // changing how big the gameobject renders on screen.
    public int spritePixels = 48; // how large the entire frame is. each frame has to be square
    
    private SpriteManager spriteManager;
    private Sprite sprite;
    
    // on off stuff
    // the prop may leverage the on off boolean pair for levers, or any switch-type activation. IG buttons etc
    public bool switchedOn = false;
    // a switch can control another trap, useful for hang traps and firing tower traps
    public GameObject switchedOnTrigger;

    public bool raiseSelf = false; // troublesome. Keep te FUCK away from this, use Unity's transform parent child feature
    public float raiseAmount = 0f;
    private float startY = 0f;
    private float startX = 0f;

    // direction the beam points towards, point from where the beam emits. use this to calibrate the beam manually.
    public Vector3 fireDirection = Vector3.down;
    public Vector3 firePoint = Vector3.down;

    // damaged traps do not work anymore, despite this it can still maintain trigger mode (delaySwitch)
    private bool disabled = false;
    private Character target;

    // turrets are basically traps, so name them Turret if that's better or something
    public bool canFire = false;
    private float fireTime = 0f;

    // beam calculation requires comparing to ground and props
    private LayerMask groundLayer;
    private LayerMask playerLayer;
    
    // frame time and animation counter
    public float frameTime = 0.1f;
    private float counter = 0f;
    private int frame = 0;

    // some specific traps are used as switches themselves for other traps, so they become trigger boxes. a trigger simply relays activation and does not animate
    public bool isTrigger = false;
    public bool delaySwitch = false;

    public bool disableIfNoEnemies = false;
    public bool enableIfNoEnemies = false;
    
    // initalization - determining which sprite to get, getting the sprite, sizing, setting on/off mode, setting rising point for auto-raising platforms, setting fire mode for turrets, and finally initial animation based on everything above
    void Awake() {
        // Bit masks for layer 9 (ground) and layer 10 (player), used as raycast masks in Shoot.
        groundLayer = 1 << 9;
        playerLayer = 1 << 10;

    }
	void Start() {
        // Triggers get no sprite and do nothing in Update; they only relay calls.
        if (!isTrigger) {
            
		    GameObject spriteManagerObject = GameObject.Find("SpriteManagerProps");
	        spriteManager = spriteManagerObject.GetComponent(typeof(SpriteManager)) as SpriteManager;
		    // Frames sit side by side in a row, so the column index times spritePixels gives x.
		    // The row is addressed at (spriteRow + 1) * spritePixels, which is 48 for row 0 at 48
		    // pixels.
		    sprite = spriteManager.AddSprite(gameObject, spritePixels, spritePixels, spriteOff * spritePixels, (spriteRow + 1) * spritePixels, spritePixels, spritePixels, false);
		    transform.eulerAngles = Vector3.zero
		    ;
		    sprite.SetSizeXY(spriteSize, spriteSize);

            // The linked object's active state starts out matching switchedOn.
            if (switchedOn) {
                if (switchedOnTrigger != null) {
                    switchedOnTrigger.gameObject.active = true;
                }
            } else {
                if (switchedOnTrigger != null) {
                    switchedOnTrigger.gameObject.active = false;
                }
            }

            if (raiseSelf) {
                // The start position is only recorded for raising traps. Update uses it as the
                // base for raiseAmount and to pin x.
                startY = transform.position.y;
                startX = transform.position.x;
            }
            if (canFire) {
                if (fireDirection.x > 0) {
                    // A negative width is passed when the beam points right (positive x).
                    sprite.SetSizeXY(-spriteSize, spriteSize);
                }
            }
            
		    
		}
	}
    // update - cycles time on animations and animation count
	void Update() {
        if (!isTrigger) {
            float dt = Time.deltaTime;

            counter += dt;
            fireTime -= dt;

            // Subtracting instead of resetting keeps the leftover time. At most one frame advances
            // per Update, even if dt spans several frameTimes.
            if (counter > frameTime) {
                counter -= frameTime;
                frame++;
				if (!disabled) {
					Animate();
				} else {
                    Map.Smoke(transform.position + firePoint, 2);
				}
            }

            if (switchedOn && !disabled) {
                if (raiseSelf) {
                    if (rigidbody != null) {
                        // Force is applied only below the target height and is scaled by dt, so
                        // the body can still coast past startY + raiseAmount.
                        if (transform.position.y < startY + raiseAmount) {
                            rigidbody.AddForce(Vector3.up * 14000 * dt);
                        }
                        // when it raises, it can also enable turret firing
                        if (fireTime <= 0) {
                            // fire behavior for turrets
                            if (transform.position.y >= startY + raiseAmount) {
                                
                                if (target != null) {
                                    // Firing needs the target within 3 units of the emitter's
                                    // height, within 50 units horizontally, and on the side
                                    // fireDirection.x points to. Mathf.Sign returns 1 for 0, so a
                                    // zero x counts as right.
                                    if (Mathf.Abs((transform.position.y + firePoint.y) - target.transform.position.y) < 3) {
                                        if (Mathf.Abs(target.transform.position.x - transform.position.x) < 50) {
                                            if (Mathf.Sign(target.transform.position.x - transform.position.x) == Mathf.Sign(fireDirection.x)) {
                                                // Restarting frame at 0 makes Animate call Shoot two
                                                // ticks later, when frame reaches 2. A fireTime of 1
                                                // keeps the fire animation playing until then.
                                                frame = 0;
                                                fireTime = 1;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (raiseSelf) {
                // Pins x to its start and z to 0 every frame, so the body only moves vertically,
                // even while off or disabled.
                transform.position = new Vector3(startX, transform.position.y, 0);
                sprite.Transform();
            }
        }
    }
    
    // animate/recalc uvs
    void Animate() {
        int frameX;
        if (canFire) {
            // played animation frames - cycle
            if (fireTime > 0 && !disabled) {
                if (raiseSelf) {
                    if (frame == 2) {

                        Shoot();
                    }
                }
                if (spriteLoop == true) {
                    // The column is the first fire frame plus the looped offset. For spriteFire 2,
                    // spriteFireFrames 2 and frame 5, the column is 3 and x = 3 * 48 = 144 pixels.
                    frameX = spriteFire + (frame % spriteFireFrames);
                    sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(frameX * spritePixels, (spriteRow + 1) * spritePixels);
                } else {
                    // Without looping, the column stops advancing at the last frame.
                    frameX = spriteFire + Mathf.Clamp(frame, 0, spriteFireFrames - 1);
                    sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(frameX * spritePixels, (spriteRow + 1) * spritePixels);
                }
            } else {
                if (switchedOn) {
                    if (spriteLoop == true) {
                        frameX = spriteOn + (frame % spriteOnFrames);
                        sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(frameX * spritePixels, (spriteRow + 1) * spritePixels);
                    } else {
                        frameX = spriteOn + Mathf.Clamp(frame, 0, spriteOnFrames - 1);
                        sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(frameX * spritePixels, (spriteRow + 1) * spritePixels);
                    }
                } else {
                    if (spriteLoop == true) {
                        frameX = spriteOff + (frame % spriteOffFrames);
                        sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(frameX * spritePixels, (spriteRow + 1) * spritePixels);
                        
                    } else {
                        frameX = spriteOff + Mathf.Clamp(frame, 0, spriteOffFrames - 1);
                        sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(frameX * spritePixels, (spriteRow + 1) * spritePixels);
                        
                    }

                }
            }
        } else {
            if (switchedOn && !disabled) {
                // With delaySwitch, the linked object comes on at the fifth animation tick after
                // Switch reset frame to 0. That is 0.5 seconds at the default frameTime of 0.1.
                if (delaySwitch && frame == 5) {   
                    if (switchedOnTrigger != null) {
                        switchedOnTrigger.gameObject.active = true;
                    }
                }
                if (spriteLoop == true) {
                    frameX = spriteOn + (frame % spriteOnFrames);
                    sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(frameX * spritePixels, (spriteRow + 1) * spritePixels);
                } else {
                    frameX = spriteOn + Mathf.Clamp(frame, 0, spriteOnFrames - 1);
                    sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(frameX * spritePixels, (spriteRow + 1) * spritePixels);
                }
            } else {
                if (spriteLoop == true) {
                    frameX = spriteOff + (frame % spriteOffFrames);
                    sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(frameX * spritePixels, (spriteRow + 1) * spritePixels);
                    
                } else {
                    frameX = spriteOff + Mathf.Clamp(frame, 0, spriteOffFrames - 1);
                    sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(frameX * spritePixels, (spriteRow + 1) * spritePixels);
                    
                }
            }
        }
    }

    // shoot beam
    void Shoot() {
        Sound.PlaySound(SoundType.Shoot, 0.6f);
        // Timed from the shot itself, this sets how long before the next firing check can pass.
        fireTime = 0.6f;
        RaycastHit hitPlayer;
        RaycastHit hitBlock;
        
        
        Ray ray = new Ray(transform.position + firePoint, fireDirection);
        
        float playerDistance = 1000;
        float blockDistance = 1000;
        if (Physics.Raycast(ray, out hitBlock, 200, groundLayer)) {
            // Both distances are horizontal gaps between the hit collider's transform and the
            // trap, not ray lengths. Because the rays stop at 200, 1000 is left to mean nothing
            // was hit.
            blockDistance = Mathf.Abs(hitBlock.collider.transform.position.x - transform.position.x);
        }

        if (Physics.Raycast(ray, out hitPlayer, 200, playerLayer)) {
            playerDistance = Mathf.Abs(hitPlayer.collider.transform.position.x - transform.position.x);
        }

        if (playerDistance < 200 || blockDistance < 200) {
            // A tie goes to the ground branch.
            if (playerDistance < blockDistance) {
                Collider collider = hitPlayer.collider;
                Character c = collider.GetComponent(typeof(Character)) as Character;
                if (c != null) {
                   c.Damage(fireDirection);
                }

                // With the target cleared, no further shots happen until ActivateTurret supplies a
                // new one.
                if (c == target) {
                    target = null;
                    // a bit drastic, but less code required
                }

                // The beam is drawn 2 units past the hit point.
                Map.DrawBeam(transform.position + firePoint, hitPlayer.point + fireDirection * 2);
            } else {
                Collider collider = hitBlock.collider;
                Prop p = collider.GetComponent(typeof(Prop)) as Prop;
                if (p != null) {
                    // Props on the ground layer are pushed by 60 times the normalized beam
                    // direction. Traps on that layer are damaged and so disabled.
                    p.Knock(ray.direction * 60);
                }
                Trap t = collider.GetComponent(typeof(Trap)) as Trap;
                if (t != null) {
                    t.Damage(fireDirection);
                }


                Map.DrawBeam(transform.position + firePoint, hitBlock.point + fireDirection * 2);
            }
        } else {
            // When nothing is hit within 200, the beam is drawn 150 units long.
            Map.DrawBeam(transform.position + firePoint, transform.position + firePoint + fireDirection * 150);
            
        }

    }
    // if something switches on, this will be called.
    public void Switch(bool on) {

        // While any enemy remains, every Switch call is ignored, whether on or off.
        if ((disableIfNoEnemies && Map.enemyCount > 0)) {
            // Enemy remains
            return;
        }
        
        if ((enableIfNoEnemies && Map.enemyCount <= 0) || !enableIfNoEnemies) {

            // A disabled trap drops into the off branch even when on is true, so it switches
            // itself off and also turns off or relays off to its linked object.
            if (on && !disabled) {
                frame = 0;
                switchedOn = true;
                if (!isTrigger) {
                    Animate();
                }
                // Non-trigger traps toggle the linked object's active state, while triggers
                // forward Switch to it instead.
                if (delaySwitch == false) {
                    if (switchedOnTrigger != null) {
                        if (!isTrigger) {
                            switchedOnTrigger.gameObject.active = true;
                        } else {
                            switchedOnTrigger.SendMessage("Switch", true);
                        }
                    }
                }
            } else {
                frame = 0;
                switchedOn = false;
                if (!isTrigger) {
                    Animate();
                }
                if (switchedOnTrigger != null) {

                    if (!isTrigger) {
                        switchedOnTrigger.gameObject.active = false;
                    } else {
                        switchedOnTrigger.SendMessage("Switch", false);
                    }
                }

            }

        }
    }
    // this behavior is used by certain traps that are specific to certain rooms; event sensors that spot the player and activate their associated turrets
    public void ActivateTurret(Character c) {

        if (!disabled) {
            if (!isTrigger) {
                switchedOn = true;
                target = c;
            } else {
                // Triggers relay to switchedOnTrigger, so it must be assigned on them.
                switchedOnTrigger.SendMessage("ActivateTurret", c);
            }
        }
    }
    
    // turns of the firing tower turret
    public void DeactivateTurret() {
        if (!isTrigger) {
            switchedOn = false;
            target = null;
        } else {
            switchedOnTrigger.SendMessage("DeactivateTurret");
        }
    }
    
    // checks if the trap this is attached to is kill-able (hanging trap, firebeam) and then kills it via Damage()
    public void Damage(Vector3 direction) {
        // Nothing here clears disabled, so damage is permanent. Afterwards Update emits smoke
        // instead of animating, and this Animate call shows the off frames.
        disabled = true;

        switchedOn = false;
        DeactivateTurret();
        Animate();
        if (switchedOnTrigger != null) {
            switchedOnTrigger.gameObject.active = false;
        }
    }
}
