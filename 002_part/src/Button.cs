/*
 * Drives a button sprite from one row of the SpriteManagerButtons atlas and picks the column by
 * state: spriteFrame for normal, +1 for hover, +2 for pressed and +3 for disabled. Awake finds the
 * manager, and Setup creates the sprite once. The event methods only swap its UV origin, with
 * isDown remembering a press so that Out can restore the pressed look.
 */
using UnityEngine;

public class Button : MonoBehaviour {
	
	public bool isSetup = false;
	
	public int spriteRow = 0;
	public int spriteFrame = 0;
	public int spritePixels = 16;
	private SpriteManager spriteManager;
	private Sprite sprite;
	
	public ButtonType type = ButtonType.None;
	
	private bool isDown = false;
	public bool isEnabled = true;
	
	public void Over(){
		if(isDown == false){
			// Example: with spriteFrame 2 and 16 pixels, hover uses x 48, against 32 for normal,
			// 64 for pressed and 80 for disabled; y is always (spriteRow + 1) * 16.
			sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord((spriteFrame + 1) * spritePixels, (spriteRow+1) * spritePixels);
		}
	}
	public void Out(){
		
		if(isEnabled){
			if(isDown){
				sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord((spriteFrame + 2) * spritePixels, (spriteRow+1) * spritePixels);
			}else{
				sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(spriteFrame * spritePixels, (spriteRow+1) * spritePixels);
			}
		}
	}
	public void Down(){
		isDown = true;
		sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord((spriteFrame + 2) * spritePixels, (spriteRow+1) * spritePixels);
	}
	
	/// <summary>
	/// Clears the pressed state and shows the normal frame; it is ignored while the button is
	/// disabled.
	/// </summary>
	public void OtherDown()
	{
		if(isEnabled){
			isDown = false;
			sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(spriteFrame * spritePixels, (spriteRow+1) * spritePixels);
		}
	}
	
	public void Enable(bool e)
	{
		if(e){
			sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(spriteFrame * spritePixels, (spriteRow+1) * spritePixels);
		}else{
			sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord((spriteFrame + 3) * spritePixels, (spriteRow+1) * spritePixels);
		}
		
		isEnabled = e;
	}
	
	void Awake(){
		GameObject go = GameObject.Find("SpriteManagerButtons");
			
		// The sprite is null until Setup runs, so Over, Out, Down, Enable, Move and Hide need
		// Setup to have run first.
		spriteManager = (SpriteManager)go.GetComponent(typeof(SpriteManager));
	}
	
	public void Setup(bool enabled){
		// isSetup stops Start's own Setup(true) from adding a second sprite when Setup was already
		// called.
		if(isSetup == false){
			isSetup = true;
			sprite = spriteManager.AddSprite(this.gameObject, spritePixels, spritePixels, spriteFrame * spritePixels, (spriteRow+1) * spritePixels, 16, 16);	
			sprite.SetSizeXY(24, 24);
			sprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord(spriteFrame * spritePixels, (spriteRow+1) * spritePixels);
		
			Enable(enabled);
		}
	}
	
	void Start (){
		Setup(true);
	}
	
	public void Move (){
		sprite.Transform();
	}
	
	public void Hide ()
	{
		spriteManager.HideSprite(sprite);
	}
}
