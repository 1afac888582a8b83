/*
 * An animated fire sprite on the "SpriteManagerProps" manager. Every 0.1 s it advances one of
 * spriteFrames columns from spriteStart and spawns sparks and smoke through Map. After `time`
 * seconds it removes its sprite and destroys itself. Rotation is reset to zero every frame, so the
 * sprite never tilts.
 */
using UnityEngine;

public class Fire : MonoBehaviour
{
	private SpriteManager spriteManager;
	
	public float time = 3;
	
	public int spriteStart = 1;
	public int spriteFrames = 2;
	
	public int spriteRow;
	
	public int spritePixels = 48;
	public int spriteSize = 32;
	private float counter ;
	
	private Sprite sprite;
	
	private int frame;
	
	
	private float lifeTime;
	
	void Start ()
	{
		GameObject spriteManagerGO = GameObject.Find("SpriteManagerProps");
		spriteManager = spriteManagerGO.GetComponent(typeof(SpriteManager)) as SpriteManager;
	
		
		// Drawn at spriteSize but sampled from spritePixels-sized cells, so with 48 and 32 a
		// 48-pixel cell is shown 32 units wide.
		sprite = spriteManager.AddSprite(gameObject,
			spriteSize,spriteSize,
			spriteStart * spritePixels, (spriteRow + 1) * spritePixels,
			spritePixels,spritePixels,false);
		
		transform.eulerAngles = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update ()
	{
		float dt = Time.deltaTime;
		
		counter += dt;
		lifeTime += dt;
		
		if (lifeTime > time)
		{
			spriteManager.RemoveSprite(sprite);
			GameObject.Destroy(gameObject);
		}
		else
		{
		
			if (counter > 0.1f)
			{
				counter -= 0.1f;
				frame++;
				
				// With spriteStart 1 and 2 frames, the columns alternate 2, 1, 2.
				int i = spriteStart + frame % spriteFrames;
				sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(i * spritePixels, (spriteRow + 1)*spritePixels);
				
				Map.FireSparks(transform.position,2);
				Map.Smoke(transform.position,1);
			}
			
			transform.eulerAngles = Vector3.zero;
			sprite.Transform();
		}
	}
}
