/*
 * A spinning, drifting debris sprite that trails particles and removes itself when its life runs
 * out. Setup supplies the sprite manager, emitter, timing and motion. It must run before the first
 * Update, because Update uses the sprite without checking it. Later Setup calls are ignored. Each
 * frame the debris emits on a fixed interval, spins, moves, damps its velocity and redraws its
 * sprite.
 */
using UnityEngine;


public class Debri : MonoBehaviour {
    private float emitInterval = 0.04f;
    private int emitCount = 2;

    private SpriteManager spriteManager;
    private Sprite sprite;
    private ParticleEmitter pEmitter;

    public int spriteStart = 0;
    public int spriteRow = 7;
    public int spriteFrames = 3;
    public float frameRate = 0.066f;

    private float angle = 0.0f;
    private float angularVelocity = 90.0f;         // in degrees per second

    private Vector3 velocity;
    private bool isSetup = false;

    private float counter = 0.0f;
    private float life = 3.0f;


    private void Update() {
        float dt = Time.deltaTime;

        // With no emitter, no particles are emitted, but the debris still moves and expires.
        if (pEmitter != null) {
            counter += dt;

            if (counter >= emitInterval) {
                counter -= emitInterval;
                Emit();
            }
        }


        angle += angularVelocity * dt;
        transform.eulerAngles = new Vector3(0, 0, angle);
        transform.position += velocity * dt; 

        // Velocity loses the fraction dt each frame. At 60 fps that is about 1.7% per frame.
        velocity *= 1.0f - dt;


        sprite.Transform();


        life -= dt;

        if (life < 0.0f) {
            spriteManager.RemoveSprite(sprite);
            Destroy(gameObject);
        }
    }


    private void Emit() {
        pEmitter.transform.position = transform.position;
        pEmitter.Emit(emitCount);
    }


    public void Setup(SpriteManager spriteManager, ParticleEmitter pEmitter, float emitInterval, int emitCount, float life, Vector3 velocity) {
        if (!isSetup) {
            isSetup = true;

            this.pEmitter = pEmitter;
            this.emitInterval = emitInterval;
            this.emitCount = emitCount;
            this.life = life;
            this.velocity = velocity;

            // Random spin between -180 and 180 degrees per second, from a random starting angle.
            angularVelocity = (Random.value * 360.0f) - 180.0f;
            angle = Random.value * 360.0f;

            this.spriteManager = spriteManager;
            // Uses 16-pixel cells: column spriteStart, with (spriteRow + 1) * 16 passed as the
            // pixel y.
            sprite = spriteManager.AddSprite(gameObject, 16f, 16f, spriteStart * 16, (spriteRow + 1) * 16, 16, 16, false);
        }
    }
}
