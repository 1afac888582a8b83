/*
 * A physics-driven prop drawn by the shared SpriteManagerProps manager, plus a comparer that
 * orders sprites by drawLayer. The prop registers itself with Map, then each frame runs its
 * current action. Fall damps velocity and keeps the prop on its z layer. Float applies buoyancy
 * and turns the prop upright while it is inside a DeathAcid trigger. Slide holds it at the rounded
 * stored pos. Knock and Push move it from outside, and leaving the acid returns it to Fall.
 */
using UnityEngine;
using System.Collections;


public class SpriteDrawLayerComparer : System.Collections.IComparer
{
    private static Sprite s1;
    private static Sprite s2;


    /// <summary>
    /// Sorts ascending by drawLayer. Equal layers compare as 0, so the comparer imposes no order
    /// among them.
    /// </summary>
    int System.Collections.IComparer.Compare (object a, object b)
    {
        s1 = (Sprite)a;
        s2 = (Sprite)b;

        if (s1.drawLayer > s2.drawLayer)
            return 1;

        if (s1.drawLayer < s2.drawLayer)
            return -1;

        return 0;
    }
}


public class Prop : MonoBehaviour {
    public int spriteIdle = 0;
    public int spriteIdleRow = 0;
    public int spriteIdleFrames = 3;
    public int spriteDie = 11;
    public int spriteDieRow = 0;
    public int spriteDieFrames = 6;
    public int spritePixels = 24;
    public int spriteSize = 24;

    private int frame = 0;
    public float frameRate = 0.066f;
    public  Vector3 pos = Vector3.zero;
    public float speed = 10.0f;
    /// <summary>
    /// This is static, so it is shared by every Prop.
    /// </summary>
    public static float ground = -16.0f;
    public float zPos = 15.0f;
    public bool dead = false;

    public bool restingAtStart = true;

    private bool floating = false;
    public bool pooFloat = false;
    public float groundOffset = 0;

    private SpriteManager spriteManager;
    private Sprite sprite;

    public ExplosionType explosionType = ExplosionType.EvilShip;

    /// <summary>
    /// Starts as Fall, so the prop is physics-driven from the first frame, even when its body
    /// begins asleep.
    /// </summary>
    private ActionType action = ActionType.Fall;

    private Rigidbody body;


    private void Start() {
        GameObject o = GameObject.Find("SpriteManagerProps");
        spriteManager = o.GetComponent(typeof(SpriteManager)) as SpriteManager;

        sprite = spriteManager.AddSprite(gameObject, 
                                         spritePixels, 
                                         spritePixels, 
                                         spriteIdle * spritePixels, 
                                         (spriteIdleRow + 1) * spritePixels, 
                                         spritePixels, 
                                         spritePixels, 
                                         false);



        transform.eulerAngles = Vector3.zero;

        // The sprite is added at spritePixels size, then resized to spriteSize world units.
        sprite.SetSizeXY(spriteSize, spriteSize);

        Map.AddProp(this);

        // Pins z to zPos so the prop sits on a fixed depth layer.
        pos = new Vector3(transform.position.x, transform.position.y, zPos);
        transform.position = pos;

        body = rigidbody;

        if (restingAtStart) {
            // A sleeping body stays put until Knock, Push or the physics engine wakes it.
            body.Sleep();
        } else {
            action = ActionType.Fall;
        }
    }


    private void Update() {
        float dt = Time.deltaTime;

        if (action == ActionType.Fall) {

            // Drag: velocity loses the fraction dt every frame.
            body.velocity *= 1.0f - dt;
            
            pos = transform.position;
            transform.position = new Vector3(pos.x, pos.y, zPos);

            // Discards any x or y rotation produced by physics, leaving only spin about z.
            transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z);


        } else if (action == ActionType.Slide) {
            
            // Slide uses the stored pos rather than the body position. That pos is refreshed only
            // in Start and during Fall.
            transform.position = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), zPos);
            transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z);


        } else if (action == ActionType.Float) {

            body.velocity *= 1.0f - dt;
            transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z);
            
            // Picks the nearest multiple of 90 degrees. For example, z = 100 gives 90 and z = 140
            // gives 180.
            float destAngle = Mathf.Round(transform.eulerAngles.z / 90.0f) * 90;
            
            // Angular damping is three times as strong as the linear damping above.
            body.angularVelocity *= 1.0f - dt * 3;
            
            // Below y = -20 the prop is pushed up in proportion to its depth. At y = -22 the force
            // is 2 * dt * 2500 (2 * dt * 700 for a pooFloat prop, so it floats lower). It is also
            // turned toward its nearest flat side.
            if (transform.position.y < -20) {

                float deltaAngle = destAngle - transform.eulerAngles.z;
                body.angularVelocity += new Vector3(0, 0, deltaAngle * dt * 0.04f);

                body.AddForce(new Vector3(0.0f, -20.0f - transform.position.y, 0.0f) * dt * (pooFloat ? 700.0f : 2500.0f));
            }
        }

        sprite.Transform();
    }


    private void Animate() {

        int animFrame = 0;

        if (action == ActionType.Idle) {
            animFrame = spriteIdle + frame % spriteIdleFrames;

            sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(animFrame * spritePixels, ((spriteIdleRow + 1) * spritePixels));

        } else if (action == ActionType.Die) {
            animFrame = spriteDie + frame % spriteDieFrames;

            sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(animFrame * spritePixels, ((spriteDieRow + 1) * spritePixels));
        }
    }



    public void Knock(Vector3 force) {
        Sound.PlaySound(SoundType.Hit, 0.6f);

        action = ActionType.Fall;
       
        // Sets a spin whose size is between 2 and 3, with its sign given by
        // Math.RandomNegativePositive().
        body.angularVelocity = new Vector3(0, 0, (Random.value * 1.0f + 2.0f) * Math.RandomNegativePositive());
        body.WakeUp();
        // Knock adds an instant velocity change. Push, by contrast, applies force scaled by 50
        // through AddForce.
        body.velocity += force;
    }


    public void Push(Vector3 force) {
        body.WakeUp();
        body.AddForce(force * 50.0f);
    }


    private void OnTriggerEnter(Collider other) {
        // Dead props ignore the acid, so they neither start nor stop floating.
        if (other.CompareTag("DeathAcid") && !dead) {
            action = ActionType.Float;
        }
    }


    private void OnTriggerExit(Collider other) {
        if (other.CompareTag("DeathAcid") && !dead) {
            action = ActionType.Fall;
        }
    }
}
