/*
 * Reads keyboard and mouse input each frame to drive the player character, an in-game command
 * console, and a bar of buttons that spend score to spawn allied ships. Update sends input either
 * to GetInput and ControlCharacter or, while the console is open, only to GetConsoleInput. OnGUI
 * draws the exit and pause buttons and, when the console is open, the text field and name labels
 * over props and characters. Score, the button array and the hover, press and disabled button
 * trackers are static, so AddScore can be called from other classes. CheckIfButtonsAreEnabled
 * re-applies the cost thresholds after each score change.
 */
using UnityEngine;

using System.Collections.Generic;


public class Player : 
MonoBehaviour {
	
	/// <summary>
	/// Set on key down and cleared on key up in GetInput; ControlCharacter turns them into movement
	/// every frame.
	/// </summary>
	private bool up = false;
	private bool down = false;
	private bool left = false;
	private bool right = false;
	
	private float scoreShow = 0;
	private bool dragging = false;
	
	private bool consoleOn = false;
	/// <summary>
	/// Slide-in offset of the console in pixels, grown by 3 on each OnGUI pass until it reaches
	/// 200.
	/// </summary>
	private int consoleHeight = 0;
	private string consoleString = "";
	
	public GUIText scoreText;
	public GUIText tooltipText;
	public Material tooltipMaterial;
	
	private LayerMask menuLayer;
	private LayerMask shipsLayer;
	
	private GameObject selectedShip;
	public LineRenderer draggingLine;
	
	public GUIContent styleButtonContent;
	public GUIStyle styleButtonExit;
	public GUIStyle styleButtonPause;
	public Texture textureConsole;
	public GUIStyle styleLogo;
	public GUIStyle styleConsoleString;
	public GUIStyle styleConsoleInput;
	
	
	public static Character playerCharacter;
	
	private static int score = 0;
	/// <summary>
	/// overButton is the enabled button under the cursor, downButton is the one pressed with Fire1,
	/// and disabledButton is a disabled button being hovered; the tooltip is cleared when neither
	/// overButton nor disabledButton is set.
	/// </summary>
	private static Button overButton = null;
	private static Button downButton = null;
	private static Button disabledButton = null;
	
	/// <summary>
	/// The history is static, so it survives scene reloads; commandNumber indexes into it for
	/// Up-arrow recall.
	/// </summary>
	private static List<string> commandsList;
	private static int commandNumber = 0;

	public Fire prefabFire;
	public Camera mainCamera;
	
	/// <summary>
	/// Filled in Start; CheckIfButtonsAreEnabled, and through it AddScore, needs this array to be
	/// set.
	/// </summary>
	private static Button[] buttons;
	
	private void Start () {
		if(commandsList == null){
			commandsList = new List<string>();
		}
		// Points one past the last entry, so the first Up arrow recalls the newest command.
		commandNumber = commandsList.Count;
		tooltipText = GameObject.Find("Tooltip").GetComponent(typeof(GUIText)) as GUIText;
		tooltipText.pixelOffset = new Vector2(Screen.width/2, 110);
		// Bit masks for layer 16 (buttons) and layer 15 (ships), used by the raycasts and the
		// overlap sphere.
		menuLayer = 1 << 16;
		shipsLayer = 1 << 15;
		draggingLine.SetVertexCount(2);
		draggingLine.enabled = false;
		// World point 40 pixels above the screen bottom at depth 120; each button keeps its own x
		// and z and takes only this y, which lines them up in one row.
		Vector3 buttonY = Camera.mainCamera.ScreenToWorldPoint(new Vector3(0,40,120));
		buttons = FindObjectsOfType(typeof(Button)) as Button[];
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i].transform.position = new Vector3(buttons[i].transform.position.x, buttonY.y, buttons[i].transform.position.z);
			if(!buttons[i].isSetup){
				buttons[i].Setup(true);
			}
			buttons[i].Move();
		}
		score = 0;
		CheckIfButtonsAreEnabled();
		Sound.PlaySound(SoundType.Sexy, 0.1f);
		
	}
	
	private void OnGUI(){
		// Because of the else-if chain, a pass that handles an exit or pause click doesn't draw
		// the console.
		if(GUI.Button(new Rect(4, Screen.height - 68, 96, 96), styleButtonContent, styleButtonExit)){
			// The score is saved only when a name was entered in the main menu.
			if(MainMenu.nameText != "" ){
				MainMenu.InsertScore(MainMenu.nameText, score);
			}
			// Time.timeScale persists across scene loads, so it is reset here; otherwise a pause
			// or an open console would carry over into scene 0.
			Time.timeScale = 1f;
			Sound.PlaySound(SoundType.Explode, 0.2f);
			Application.LoadLevel (0);
		} else if(GUI.Button(new Rect(Screen.width - 36, Screen.height - 36, 32, 32), styleButtonContent, styleButtonPause)){
			Pause ();
		} else if(consoleOn){
			if(consoleHeight < 200){
				consoleHeight +=3;
			} else {
				consoleHeight = 200;
			}
			GUI.Box(new Rect(Screen.width / 2 - 512, - Screen.height-400 + consoleHeight, 1024, 1024), textureConsole, styleLogo);
			GUI.SetNextControlName("ConsoleField");
			Rect consoleRect = new Rect(24, consoleHeight, 570, 24);
			consoleString = GUI.TextArea(consoleRect, consoleString, 24, styleConsoleInput);
			
			GUI.FocusControl("ConsoleField");
			
			for(int i = 0; i < Map.props.Count; i++){
				Vector3 pos = Camera.main.WorldToScreenPoint(Map.props[i].transform.position);
				// The y value is flipped because WorldToScreenPoint measures from the bottom and
				// GUI rects from the top. The 150-wide label is centred on the object and raised
				// by spriteSize times 2 for props, or times 3 for characters.
				Rect lblPos = new Rect(pos.x - 75, Screen.height - pos.y - 12 - Map.props[i].spriteSize * 2, 150, 24);
				GUI.TextArea(lblPos, Map.props[i].gameObject.name, 24,styleConsoleString);
				
			}
			
			for(int i = 0; i < Map.characters.Count; i++){
				if(Map.characters[i].gameObject.name != "PlayerCharacter"){
					Vector3 pos = Camera.main.WorldToScreenPoint(Map.characters[i].transform.position);
					Rect lblPos = new Rect(pos.x - 75, Screen.height - pos.y - 12 - Map.characters[i].spriteSize * 3, 150, 24);
					GUI.TextArea(lblPos, Map.characters[i].gameObject.name, 24,styleConsoleString);
				}
			}
		}
	}
	
	private void Update () {
		// While the console is open, movement and mouse input are not read, so the Up arrow
		// recalls history instead of jumping.
		if(!consoleOn){
			GetInput();
			ControlCharacter();
		} else {
			GetConsoleInput();
		}
	}
	
	private void PressTilda(bool on){
		// Clearing the flags is needed because key-up events are not seen while the console is
		// open; without this, a key held when the console opened would stay latched after it
		// closes.
		left = right = down = up = false;
		consoleString = "";
		consoleOn = on;
		if(on){
			playerCharacter.GotoLaptop();
			// A time scale of 0 freezes the game while typing. Closing the console restores 1
			// regardless of any earlier keypad or pause speed.
			Time.timeScale = 0;
		} else {
			playerCharacter.Animate();
			Time.timeScale = 1f;
			Sound.AdjustPitch();
		}
	}
	
	private void ShowScore(){
		if(scoreShow < score){
			scoreShow = Mathf.Ceil(Mathf.Lerp(scoreShow, score, Time.deltaTime * 2));
		} else if(scoreShow > score){
			scoreShow = Mathf.Floor(Mathf.Lerp(scoreShow, score, Time.deltaTime * 2));
		}
	}
	
	public static void AddScore(int s){
		score += s;
		CheckIfButtonsAreEnabled();
	}
	
	private void ControlCharacter(){
		// If left and right are both held, Walk is called twice with right last; Stop runs only
		// when neither is held.
		if(playerCharacter != null){
			if(up){
				// Jump is repeated every frame while up is held, on top of the single call
				// GetInput makes on key press.
				playerCharacter.Jump();
			}
			if(left){
				playerCharacter.Walk(new Vector3(-40, 0, 0));
			}
			if(right){
				playerCharacter.Walk(new Vector3(40, 0, 0));
			}
			if(!(left || right)){
				playerCharacter.Stop();
			}
		}
	}
	
	private void GetConsoleInput(){
		if(Input.GetButtonDown("Fire2")){
			PressTilda(false);
		}
		if(Input.GetKeyDown(KeyCode.Return)){
			// "reset" is checked first and returns without recording the line in history and
			// without closing the console.
			if(consoleString.ToLower().Contains("reset")){
				Map.ResetLevel();
				return;
			}
		
			// Every entered line is stored, even when no name matches.
			commandsList.Add(consoleString);
			commandNumber = commandsList.Count;
				
			// Matching is a case-insensitive substring test, so every prop and character whose
			// name appears in the line receives the command, and one line can affect several
			// objects.
			for(int i = 0; i < Map.props.Count; i++){
				if(consoleString.ToLower().Contains(Map.props[i].gameObject.name.ToLower()))
				GiveCommand(Map.props[i].gameObject, consoleString);	
			}
			for(int i = 0; i < Map.characters.Count; i++){
				if(consoleString.ToLower().Contains(Map.characters[i].gameObject.name.ToLower()))
				GiveCommand(Map.characters[i].gameObject, consoleString);	
			}
			PressTilda(false);
		}
		
		if(Input.GetKeyDown(KeyCode.UpArrow)){
			if(commandNumber > 0 && commandsList.Count > 0){
				commandNumber--;
				consoleString = commandsList[commandNumber];
			}
			
		}
	}
	
	private void GiveCommand(GameObject p, string commandString){
		// Keywords are tested in order (knock/push, swap, attack, burn) and the first match wins,
		// so "swap and burn" only swaps.
		if(commandString.ToLower().Contains("knock") || commandString.ToLower().Contains("push")){
			// Pushes away from the player. Example: player at (0,0,0) and target at (3,4,0) give a
			// direction of (0.6,0.8,0), which times 90 is (54,72,0).
			p.SendMessage("Knock", (-playerCharacter.transform.position + p.transform.position).normalized * 90);
		} else if(commandString.ToLower().Contains("swap")){
			// The target takes the player's x and y and keeps its own z; the player takes the
			// target's x and y with z set to 0.
			Vector3 targetPosition = new Vector3(p.transform.position.x, p.transform.position.y, 0);
			p.transform.position = new Vector3(playerCharacter.transform.position.x, playerCharacter.transform.position.y, p.transform.position.z);
			playerCharacter.transform.position = targetPosition;
			Map.Electric(p.transform.position, 40);
			Map.Electric(playerCharacter.transform.position, 40);
		} else if(commandString.ToLower().Contains("attack")){
			// Mathf.Sign returns 1 for 0, so a target at rest attacks a point 50 units to its
			// right.
			Vector3 towards = Vector3.right * Mathf.Sign(p.rigidbody.velocity.x);
			p.SendMessage("Attack", p.transform.position + towards * 50);
		} else if(commandString.ToLower().Contains("burn")){
			// Targets named with "potplant" get one fire at their centre. Others get two fires at
			// angles randomAngle and randomAngle+π, half a turn apart. Fires are parented so they
			// follow the target.
			if(p.name.ToLower().Contains("potplant")){
				Fire f = Instantiate(prefabFire, p.transform.position, Quaternion.identity) as Fire;
				// Burn time is a random value between 3 and 5.
				f.time = 3 + Random.value * 2;
				f.transform.parent = p.transform;
			} else {
				// The start angle is a random value in [0,4] radians.
				float randomAngle = Random.value * 4;
				for(int i = 0; i < 2; i++){
					Vector3 offset = Math.Point3OnCircle(randomAngle + i * Mathf.PI, 4);
					Fire f = Instantiate(prefabFire, p.transform.position + offset, Quaternion.identity) as Fire;
					f.time = 3 + Random.value * 2;
					f.transform.parent = p.transform;
				}
			}
		}
	}
	
	private void GetInput(){
	
		// canUseElevator is set by other code; space only advances the level while the character
		// is alive.
		if(Input.GetKeyDown("space") && canUseElevator && !playerCharacter.dead){
			Map.NextLevel();	
		}
		if(Input.GetButtonDown("Fire2")){
			PressTilda(true);			
		}
		
		if(Input.GetKeyDown(KeyCode.KeypadPlus)){
			// Doubles the speed up to a cap: 1 → 2 → 4, then it stays at 4.
			Time.timeScale = Mathf.Clamp(Time.timeScale * 2,0,4);
			Sound.AdjustPitch();
		}
		
		if(Input.GetKeyDown(KeyCode.KeypadMinus)){
			// Halves the speed down to a floor: 1 → 0.5 → 0.25 → 0.125 → 0.0625, then it stays
			// there.
			Time.timeScale = Mathf.Clamp(Time.timeScale * .5f,.0625f,4);
			Sound.AdjustPitch();
		}
		
		// The L key adds 1000 score and re-evaluates which buttons are enabled.
		if(Input.GetKeyDown("l")){
			score+=1000;
			CheckIfButtonsAreEnabled();
		}
		
		
		
		if(Input.GetKeyDown("w") || Input.GetKeyDown(KeyCode.UpArrow)){
			up = true;
			playerCharacter.Jump();
		}
		
		if(Input.GetKeyUp("w") || Input.GetKeyUp(KeyCode.UpArrow)){
			up=false;
		}
		
		if(Input.GetKeyDown("a") || Input.GetKeyDown(KeyCode.LeftArrow)){
			left=true;
		}
		
		if(Input.GetKeyUp("a") || Input.GetKeyUp(KeyCode.LeftArrow)){
			left=false;
		}
		
		if(Input.GetKeyDown("s") || Input.GetKeyDown(KeyCode.DownArrow)){
			down=true;
		}
		
		if(Input.GetKeyUp("s") || Input.GetKeyUp(KeyCode.DownArrow)){
			down=false;
		}
		
		if(Input.GetKeyDown("d") || Input.GetKeyDown(KeyCode.RightArrow)){
			right=true;
		}
		
		if(Input.GetKeyUp("d") || Input.GetKeyUp(KeyCode.RightArrow)){
			right=false;
		}
		
		Vector3 mousePos = Input.mousePosition;
		// While dragging, the menu is skipped, so releasing over the button bar still completes
		// the drag.
		if(dragging){
			InteractWithBattlefield(mousePos);
		} else {
			if(!InteractWithMenu(mousePos)){
				InteractWithBattlefield(mousePos);
			}
		}
		
		if(overButton == null && disabledButton == null){
			tooltipText.text = "";
		}
		
		
	}
	
	private bool InteractWithMenu(Vector3 mousePos){
		
		RaycastHit hit = new RaycastHit();
		Ray ray = mainCamera.ScreenPointToRay(mousePos);
		// Returns true for any hit on the menu layer, enabled or not, so the battlefield is not
		// processed that frame.
		if(!dragging && Physics.Raycast(ray, out hit, 200, menuLayer)){
			Button button = hit.collider.gameObject.GetComponent(typeof(Button)) as Button;
			if(overButton != null){
				if(button != overButton){
					overButton.Out();
				}
			}
			
			if(button.isEnabled){
				disabledButton = null;
				// The tooltip is rewritten only when the cursor moves onto a different button.
				if(button != overButton){
					DisplayTooltipText(button.type, true);
				}
				overButton = button;
				overButton.Over();
				// Pressing a new button releases whichever button was previously pressed.
				if(Input.GetButtonDown("Fire1")){
					if(downButton != null){
						downButton.OtherDown();
					}
					downButton = overButton;
					downButton.Down();
				}
				
				// The action runs only when the release happens on the same button that was
				// pressed; a release elsewhere cancels it. Either way, all button state is
				// cleared.
				if(Input.GetButtonUp("Fire1")){
					if(downButton == button){
						PerformAction(button.type);
					}
					AllButtonsOut();
				}
			} else {
				disabledButton = button;
				overButton = null;
				DisplayTooltipText(button.type, false);
			}
			return true;
		}	
		return false;	
	}
	
	private void InteractWithBattlefield(Vector3 mousePos){
			disabledButton = null;
			
			if(overButton != null){
				overButton.Out();
				overButton = null;
			}
			
			// World point 100 units in front of the camera under the cursor, used as both the drag
			// line end and the destination.
			Vector3 mousePoint = mainCamera.ScreenToWorldPoint(Input.mousePosition + Vector3.forward * 100);
			
			if(Input.GetButtonDown("Fire1")){
				// Picks the first collider on the ships layer within radius 3 of the cursor point.
				Collider[] ships = Physics.OverlapSphere(mousePoint, 3, shipsLayer);
				if(ships.Length > 0){
					for(int i = 0; i < ships.Length; i++){
						selectedShip = ships[i].gameObject;
						if(selectedShip != null){
							break;
						}
					}
					if(selectedShip != null){
						dragging = true;
						draggingLine.enabled = true;
					}
					
				}
			}
			
			if(Input.GetButtonUp("Fire1") &&  selectedShip != null){
				dragging = false;
				draggingLine.enabled = false;
				Ray ray = mainCamera.ScreenPointToRay(mousePos);
				RaycastHit hit = new RaycastHit();
				GameObject targetObj = null;
				// Looks up to 2000 units for a ship under the cursor at release.
				if(Physics.Raycast(ray, out hit, 2000, shipsLayer)){
					targetObj = hit.collider.gameObject;
				}
				
				// Releasing on another ship makes that ship's transform the destination; releasing
				// on the same ship or on empty space uses the cursor point.
				if(targetObj != null){
					if(targetObj != selectedShip){
						selectedShip.SendMessage("SetDestination", targetObj.transform);
					} else {
						selectedShip.SendMessage("SetDestination", mousePoint);
					}
				} else {
					selectedShip.SendMessage("SetDestination", mousePoint);
				}
				Map.WarpSparks(mousePoint, 7);
				Sound.PlaySound(SoundType.Beep, 0.3f);
				selectedShip = null;
				AllButtonsOut();
			}
			
			// The line is redrawn from the ship to the cursor each frame; if the ship object is
			// gone, the drag is cancelled.
			if(dragging){
				if(selectedShip != null){
					draggingLine.SetPosition(0, selectedShip.transform.position);
					draggingLine.SetPosition(1, mousePoint);
				} else {
					draggingLine.enabled = false;
					dragging = false;	
				}
			}
		
	}
	
	private void Pause(){
		// Any speed above 0.1, including 2 or 4 from the keypad, drops to 0.1; a speed at or below
		// 0.1 returns to 1.
		if(Time.timeScale > .1f){
			Time.timeScale = .1f;
		} else {
			Time.timeScale = 1f;
		}
		Sound.AdjustPitch();
		Sound.PlaySound(SoundType.Beep, 0.2f);
	}
	
	public static bool canUseElevator = false;
	
	/// <summary>
	/// Thresholds are BasicShip 100, GunShip 300, MissileShip 500 and AwesomeShip 1500, the same
	/// amounts PerformAction subtracts. Example: a score of 400 enables BasicShip and GunShip and
	/// disables the other two. Disabling a button also releases its press and hover state first.
	/// Other button types are left untouched.
	/// </summary>
	private static void CheckIfButtonsAreEnabled(){
		for(int i = 0; i < buttons.Length; i++){
			if(buttons[i].type == ButtonType.AwesomeShip){
				if(score >= 1500){
					buttons[i].Enable(true);
				} else {
					if(downButton == buttons[i]){
						downButton.OtherDown();
					}
					
					if(overButton == buttons[i]){
						overButton.Out();
					}
					buttons[i].Enable(false);
				}
			} else if(buttons[i].type == ButtonType.BasicShip){
				if(score >= 100){
					buttons[i].Enable(true);
				} else {
					if(downButton == buttons[i]){
						downButton.OtherDown();
					}
					
					if(overButton == buttons[i]){
						overButton.Out();
					}
					buttons[i].Enable(false);
				}
			} else if(buttons[i].type == ButtonType.MissileShip){
				if(score >= 500){
					buttons[i].Enable(true);
				} else {
					if(downButton == buttons[i]){
						downButton.OtherDown();
					}
					
					if(overButton == buttons[i]){
						overButton.Out();
					}
					buttons[i].Enable(false);
				}
			} else if(buttons[i].type == ButtonType.GunShip){
				if(score >= 300){
					buttons[i].Enable(true);
				} else {
					if(downButton == buttons[i]){
						downButton.OtherDown();
					}
					
					if(overButton == buttons[i]){
						overButton.Out();
					}
					buttons[i].Enable(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Releases the pressed and hovered buttons and clears all three trackers.
	/// </summary>
	private void AllButtonsOut(){
		if(downButton != null){
			downButton.OtherDown();
		}
		
		if(overButton != null){
			overButton.Out();
		}
		disabledButton = null;
		overButton = null;
		downButton = null;
	}
	
	private void DisplayTooltipText(ButtonType type, bool enabled){
		if(enabled){
			// The tooltip is yellow-green for an affordable button and red for a disabled one; the
			// numbers in the text match the costs.
			tooltipMaterial.SetColor("_Color", new Color(.8f, 1, 0));
		} else {
			tooltipMaterial.SetColor("_Color", new Color(.8f, 0, 0));
		}
		if(type == ButtonType.AwesomeShip){
			tooltipText.text ="Warp In Battleship (1500)";			
		} else if(type == ButtonType.BasicShip){
			tooltipText.text ="Warp In Fighter (100)";			
		} else if(type == ButtonType.GunShip){
			tooltipText.text ="Warp In Gunship (300)";			
		} else if(type == ButtonType.MissileShip){
			tooltipText.text ="Warp In Bomber (500)";			
		}
	}
	
	private void PerformAction(ButtonType type){
		if(type == ButtonType.AwesomeShip){
			// Each purchase spawns at (0,-15,0) and subtracts its cost; the recheck that follows
			// may disable buttons the score can no longer cover.
			Map.SpawnShip(ShipType.AlliedBattleShip, -Vector3.up * 15);
			score -= 1500;
			Sound.PlaySound(SoundType.Sexy, .5f);
		} else if(type == ButtonType.MissileShip){
			Map.SpawnShip(ShipType.AlliedMissileCarrier, -Vector3.up * 15);
			score -= 500;
			Sound.PlaySound(SoundType.Sexy, .5f);
		} else if(type == ButtonType.GunShip){
			Map.SpawnShip(ShipType.AlliedGunShip, -Vector3.up * 15);
			score -= 300;
			Sound.PlaySound(SoundType.Sexy, .5f);
		} else if(type == ButtonType.BasicShip){
			Map.SpawnShip(ShipType.AlliedFighter, -Vector3.up * 15);
			score -= 100;
			Sound.PlaySound(SoundType.Sexy, .5f);
		}else if(type == ButtonType.Exit){
			Application.LoadLevel(0);
		}
		CheckIfButtonsAreEnabled();
	}
	
}
