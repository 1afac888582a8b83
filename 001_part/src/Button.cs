/*
 * Shows a button's state by pointing its sprite's lower-left UV at a column of one sheet row:
 * spriteFrame for normal, +1 for hover, +2 for pressed and +3 for disabled. Awake fetches the
 * SpriteManager on the object named SpriteManagerButtons, and Setup creates the sprite, so the
 * other methods need Setup to have run first. isDown keeps the pressed look through Over and Out
 * until OtherDown clears it.
 */
using UnityEngine;

public enum ButtonType { Up, Down, Left, Right, None, Use, Attack, Jump };

public class Button : MonoBehaviour {
    public int spriteRow = 0;
    public int spriteFrame = 0;
    public int spritePixels = 16;
    public ButtonType type = ButtonType.None;

    private SpriteManager spriteManager;
    private Sprite sprite;
    private bool isDown = false;
    public bool isEnabled = true;
    public bool isSetup = false;

	public void Over () {
        if (!isDown) {
            // For example, spriteFrame 2, spritePixels 16 and spriteRow 0 give pixel (48, 16).
            // This is skipped while pressed so hovering doesn't replace the pressed frame.
            sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord((spriteFrame + 1) * spritePixels, (spriteRow + 1) * spritePixels);
        }
        
	}

    public void Out() {
        // Leaves the disabled frame set by Enable in place.
        if (!isEnabled) {
            // Invisible!
        } else if (isDown) {
            sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord((spriteFrame + 2) * spritePixels, (spriteRow + 1) * spritePixels);
        } else {
            sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(spriteFrame * spritePixels, (spriteRow + 1) * spritePixels);
        }
    }

    public void Down() {
        isDown = true;
        sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord((spriteFrame + 2) * spritePixels, (spriteRow + 1) * spritePixels);
    }

    /// <summary>
    /// Releases this button when another one is pressed, while disabled buttons keep their frame.
    /// </summary>
    public void OtherDown() {
        if (isEnabled) {
            isDown = false;
            sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(spriteFrame * spritePixels, (spriteRow + 1) * spritePixels);
        }
    }

    public void Enable(bool e) {
        if (e) {
            sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(spriteFrame * spritePixels, (spriteRow + 1) * spritePixels);
        } else {
            sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord((spriteFrame + 3) * spritePixels, (spriteRow + 1) * spritePixels);
        }
        isEnabled = e;
    }

	// Use this for initialization
	void Awake () {
        // Get the Sprite Maanger to sort out the sprite
        GameObject go = GameObject.Find("SpriteManagerButtons");
        spriteManager = go.GetComponent(typeof(SpriteManager)) as SpriteManager;
	}

    public void Setup(bool enabled) {
        // The guard makes later calls do nothing, so Start won't undo an earlier Setup(false).
        if (!isSetup) {
            isSetup = true;
            sprite = spriteManager.AddSprite(gameObject, spritePixels, spritePixels, spriteFrame * spritePixels, (spriteRow + 1) * spritePixels, 16, 16, false);
            sprite.SetSizeXY(24, 24);
            sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(spriteFrame * spritePixels, (spriteRow + 1) * spritePixels);
            Enable(enabled);
        }
    }
	
	// Create the sprite on start
	void Start () {
        Setup(true);
	}

    public void Move() {
        sprite.Transform();
    }

    public void Hide() {
        spriteManager.HideSprite(sprite);
    }
}
