/*
 * An animated fire sprite on the shared SpriteManagerProps manager. It flips between spriteFrames
 * frames every 0.1 seconds and emits sparks and smoke through Map at each frame change. After time
 * seconds it removes its sprite and its GameObject. Rotation is forced to zero in Start and every
 * frame, so the sprite stays upright.
 */
using UnityEngine;


public class Fire : MonoBehaviour {
    public int spriteStart = 1;
    public int spriteFrames = 2;
    public int spriteRow = 0;
    public int spritePixels = 48;
    public int spriteSize = 32;

    private float counter = 0.0f;
    private int frame = 0;

    public float time = 3.0f;
    private float lifeTime = 0.0f;

    private SpriteManager spriteManager;
    private Sprite sprite;


    private void Start() {
        GameObject spriteManagerGO = GameObject.Find("SpriteManagerProps");
        spriteManager = spriteManagerGO.GetComponent(typeof(SpriteManager)) as SpriteManager;

        sprite = spriteManager.AddSprite(gameObject, spriteSize, spriteSize, 
            spriteStart * spritePixels, 
            (spriteRow + 1) * spritePixels, 
            spritePixels, spritePixels, false);

        transform.eulerAngles = Vector3.zero;
    }


    private void Update() {

        float dt = Time.deltaTime;
        counter += dt;
        lifeTime += dt;

        int animFrame;

        if (lifeTime > time) {

            spriteManager.RemoveSprite(sprite);
            Destroy(gameObject);

        } else {

            if (counter > 0.1f) {

                counter -= 0.1f;
                frame += 1;
                // Frame is incremented before use. With spriteStart 1 and spriteFrames 2, the
                // frames go 2, 1, 2, 1.
                animFrame = spriteStart + frame % spriteFrames;

                // Uses the same row coordinate as Start, so only the column changes between
                // frames.
                sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(animFrame * spritePixels, (spriteRow + 1) * spritePixels);

                Map.FireSparks(transform.position, 2.0f);
                Map.Smoke(transform.position, 1.0f);
            }

            transform.eulerAngles = Vector3.zero;
            sprite.Transform();
        }
    }
}
