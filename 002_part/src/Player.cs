/*
 * Drives the player side of the game: keyboard movement, a console that freezes time and sends
 * typed commands to named props and characters, a bottom menu of buttons that buy allied ships
 * with score, and mouse dragging that sends ships to a point or target. Each frame Update routes
 * input either to GetInput and ControlCharacter or to GetConsoleInput, depending on consoleOn,
 * while OnGUI draws the exit and pause buttons and then the fail screen or the console. Score,
 * button hover and press state, and the command history are static and shared with the static
 * AddScore and CheckIfButtonsAreEnabled. Start must fill the buttons array before either of those
 * runs, because CheckIfButtonsAreEnabled loops over it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player : MonoBehaviour {

    /// <summary>
    /// Movement flags set on key down and cleared on key up in GetInput, then read each frame by
    /// ControlCharacter; PressTilda clears them so a key held when the console opens doesn't keep
    /// the character walking.
    /// </summary>
    private bool up = false;
    private bool down = false;
    private bool left = false;
    private bool right = false;
	
	public GUIText scoreText;
	/// <summary>
	/// Static so AddScore can change it without an instance; Start resets it to 0.
	/// </summary>
	private static int score;
	private float scoreShow = 0;
	
	public GUIText tooltipText;
	public Material tooltipMaterial;
	
	/// <summary>
	/// overButton is the enabled button under the cursor, downButton the one pressed with Fire1,
	/// and disabledButton a hovered button that can't be used; they are static so
	/// CheckIfButtonsAreEnabled can release them.
	/// </summary>
	private static Button overButton, downButton, disabledButton;
	private LayerMask menuLayer, shipsLayer;
	
	private GameObject selectedShip;
	private bool dragging = false;
	public LineRenderer draggingLine;
	
	public GUIContent styleButtonContent;
	public GUIStyle styleButtonExit;
	public GUIStyle styleButtonPause;
	
	public Texture textureConsole, textureFail;
	public GUIStyle styleLogo, styleConsoleString, styleConsoleInput;
	
	public static Character playerCharacter;
	
	/// <summary>
	/// Submitted console lines; commandNumber is the recall index and sits one past the last entry
	/// after each submit.
	/// </summary>
	private static List<string> commandsList;
	private static int commandNumber;
	
	public Fire prefabFire;
	
	public static bool canUseElevator;
	
	public Camera mainCamera;

	private static Button[] buttons;

	private bool consoleOn;
	private int consoleHeight;
	private string consoleString = "";

	private void Start()
	{
        // Created only once and never cleared, so the history outlives later Start calls such as
        // scene reloads.
        if (commandsList == null)
        {
            commandsList = new List<string>();
        }
		commandNumber = commandsList.Count;
			

		//Setup GUI
		tooltipText = GameObject.Find("Tooltip").GetComponent(typeof(GUIText))as GUIText;
		tooltipText.pixelOffset = new Vector2(Screen.width/2, 110);
		
		// Single-bit masks (1<<16 and 1<<15), so each physics query sees only the menu layer or
		// only the ships layer.
		menuLayer = 65536;
		shipsLayer = 32768;
		
		// Two vertices: the selected ship and the point under the cursor.
		draggingLine.SetVertexCount(2);
		draggingLine.enabled = false;
		
		//Move buttons into view & setup
        Vector3 screenPoint = Camera.mainCamera.ScreenToWorldPoint(new Vector3(0, 40, 120));
		buttons = FindObjectsOfType(typeof(Button)) as Button[];
		for(int i = 0; i < buttons.Length; i++)
		{
			buttons[i].transform.position = new Vector3(buttons[i].transform.position.x, screenPoint.y, buttons[i].transform.position.z);

            if (!buttons[i].isSetup)
            {
                buttons[i].Setup(true);
            }
			buttons[i].Move ();
		}
		
		score = 0;
		canUseElevator = false;
		// Runs after buttons is filled, so the ship buttons start disabled at score 0.
		CheckIfButtonsAreEnabled();
		Sound.PlaySound(SoundType.Sexy, 0.1f);
	}
	
	/// <summary>
	/// Both buttons are drawn on every call; the fail screen or the console is drawn only when
	/// neither was clicked, and the fail screen wins over the console.
	/// </summary>
	void OnGUI () 
	{
		if(GUI.Button(new Rect(4, Screen.height - 68, 96, 96), styleButtonContent, styleButtonExit))
		{
			if(MainMenu.nameText != "" )
			{
				MainMenu.InsertScore(MainMenu.nameText, score);
			}
			// Console or pause may have left time at 0 or 0.1, so it is restored before loading
			// scene 0.
			Time.timeScale = 1f;
			Sound.PlaySound(SoundType.Explode, 0.2f);
			Application.LoadLevel (0);
		}
		else if(GUI.Button(new Rect(Screen.width - 36, Screen.height - 36, 32, 32), styleButtonContent, styleButtonPause))
		{
			Pause ();
		}
		else if(Map.showingFailScreen)
		{
			//Finishing screen
			Rect failRect = new Rect(0, -150, 800	, 800);
			GUI.Box (failRect, textureFail, styleLogo);
		}
		else if(consoleOn)
		{
			//Console Screen
			if(consoleHeight < 100)
			{
				consoleHeight += 3;
			}
			else
			{
				consoleHeight = 100;
			}
			
			Rect consoleRect = new Rect(Screen.width / 2 - 512, 600 - consoleHeight, 1024, 1024);
			GUI.Box (consoleRect, textureConsole, styleLogo);
									
			// Naming the field and then focusing it by that name keeps typed keys going into the
			// console text.
			GUI.SetNextControlName("ConsoleField");
			Rect textRect = new Rect(24, Screen.height-consoleHeight + 8, 570, 34);
            consoleString = GUI.TextArea(textRect, consoleString, 24, styleConsoleInput);
			
			textRect = new Rect(24, Screen.height-consoleHeight + 46, 770, 24);
            GUI.TextArea(textRect, "Commands: Push, Swap, Attack, Burn", 56, styleConsoleInput);
			
			textRect = new Rect(24, Screen.height-consoleHeight + 70, 770, 24);
            GUI.TextArea(textRect, "Example: Robot1 Attack... or... Push PotPlant", 56, styleConsoleInput);
			
			GUI.FocusControl("ConsoleField");
			
			//Display onscreen prop text
			for(int c = 0; c < Map.props.Count; c++)
			{
				// WorldToScreenPoint counts y from the bottom, GUI from the top, so y is flipped;
				// the label is raised by twice the prop's sprite size.
				Vector3 screenPos = Camera.main.WorldToScreenPoint(Map.props[c].transform.position);
				Rect propText = new Rect(screenPos.x - 75, Screen.height-screenPos.y - 12 - Map.props[c].spriteSize * 2, 150, 24);
                GUI.TextArea(propText, Map.props[c].gameObject.name, 24, styleConsoleString);
			}
			
			//Display onscreen robot text
			for(int c = 0; c < Map.characters.Count; c++)
			{
				// The player's own character gets no label.
				if(Map.characters[c].gameObject.name != "PlayerCharacter")
				{
					Vector3 screenPos = Camera.main.WorldToScreenPoint(Map.characters[c].transform.position);
					Rect characterText = new Rect(screenPos.x - 75, Screen.height-screenPos.y - 12 - Map.characters[c].spriteSize * 3, 150, 24);
                    GUI.TextArea(characterText, Map.characters[c].gameObject.name, 24, styleConsoleString);
				}
			}
		}
	}
	
	private void Update()
	{
		//Gets input and displays mouse over
		if(!consoleOn)
		{
			GetInput();
			ControlCharacter();
		}
		else
		{
			GetConsoleInput();
		}
	}

	/// <summary>
	/// Opening sets time to 0 and sends the character to the laptop; closing restores time 1 and
	/// sound pitch. After a failure, toggling resets the level instead.
	/// </summary>
	private void PressTilda (bool on)
	{
		if(!Map.failed)
		{
			left = false;
			right = false;
			down = false;
			up = false;
			consoleString = "";
			consoleOn = on;
			consoleHeight = 0;
			
			if(on == true)
			{
				playerCharacter.GotoLaptop();
				Time.timeScale = 0;
			}
			else
			{
				playerCharacter.Animate();
				Time.timeScale = 1;
				Sound.AdjustPitch();
			}
		}
		else
		{
			Map.ResetLevel();
		}
	}

	/// <summary>
	/// Lerps the shown value toward score by deltaTime*2, rounding up while rising and down
	/// otherwise so it moves in whole steps. Example: 0 toward 100 with deltaTime 0.02 lerps to 4,
	/// ceil 4.
	/// </summary>
	private void ShowScore()
	{
		if(scoreShow < score)
		{
			scoreShow = Mathf.Ceil(Mathf.Lerp(scoreShow, score, Time.deltaTime * 2));
		}
		else
		{
			scoreShow = Mathf.Floor(Mathf.Lerp(scoreShow, score, Time.deltaTime * 2));
		}
	}

	//Adds score from various sources
	public static void AddScore(int s)
	{
		score += s;
		
		CheckIfButtonsAreEnabled();
	}
	
	/// <summary>
	/// Jump is called every frame while up is held. With left and right both held, both Walk calls
	/// run and right comes last; Stop runs only when neither is held.
	/// </summary>
	private void ControlCharacter()
	{
		if(playerCharacter != null)
		{
			if(up == true)
			{
				playerCharacter.Jump();
			}
			if(down == true)
			{

			}
			if(left == true)
			{
				playerCharacter.Walk(new Vector3(-40, 0, 0));
			}
			if(right == true)
			{
				playerCharacter.Walk(new Vector3(40, 0, 0));
			}
			
			if(left == false && right == false)
			{
				playerCharacter.Stop();
			}
		}
	}
	
	private void GetConsoleInput()
	{
		//Turn off console
		if(Input.GetButtonDown("Fire2"))
		{
			PressTilda(false);
		}
		
		//Gets console input
		if(Input.GetKeyDown(KeyCode.Return))
		{
            // "reset" anywhere in the text resets the level and returns before recording the
            // command or closing the console.
            if (consoleString.ToLower().Contains("reset"))
            {
                Map.ResetLevel();
                return;
            }

            commandsList.Add(consoleString);
            commandNumber = commandsList.Count;
			
			//Checks string for actions against gameobjects
			for(int p = 0; p < Map.props.Count; p++)
			{
				// Case-insensitive substring match, so one line can command several objects:
				// "robot10 attack" contains both "robot1" and "robot10".
				if(consoleString.ToLower().Contains(Map.props[p].gameObject.name.ToLower()))
				{
					GiveCommand(Map.props[p].gameObject, consoleString);
				}
			}
			for(int p = 0; p < Map.characters.Count; p++)
			{
				if(consoleString.ToLower().Contains(Map.characters[p].gameObject.name.ToLower()))
				{
					GiveCommand(Map.characters[p].gameObject, consoleString);
				}
			}
			PressTilda(false);
		}

        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            // Each press steps one entry back and stops at the oldest.
            if (commandNumber > 0 && commandsList.Count > 0)
            {
                commandNumber--;
                consoleString = commandsList[commandNumber];
            }
        }
	}
	
	private void GiveCommand(GameObject p, string commandString)
	{
		// Keywords are checked in the order knock/push, swap, attack, burn, and the first match
		// wins, so "push swap" only pushes.
		if(commandString.ToLower().Contains("knock") || commandString.ToLower().Contains("push"))
		{	
			// Push direction runs from the player to the target, with length 90.
			p.SendMessage("Knock", (-playerCharacter.transform.position + p.transform.position).normalized * 90);
		}
		else if(commandString.ToLower().Contains("swap"))
		{
			//Swap player and prop
			Vector3 targetPosition = new Vector3(p.transform.position.x, p.transform.position.y, 0);
			p.transform.position = new Vector3(playerCharacter.transform.position.x, playerCharacter.transform.position.y, p.transform.position.z);
			p.SendMessage("ResetPosition", SendMessageOptions.DontRequireReceiver);
			
			playerCharacter.transform.position = targetPosition;
			
			//Electrocution
			Map.Electric(p.transform.position, 40);
			Map.Electric(playerCharacter.transform.position, 40);

		}
		else if(commandString.ToLower().Contains("attack"))
		{	
			// Mathf.Sign returns 1 for 0, so a target that isn't moving attacks 50 units to its
			// right; the target needs a rigidbody.
			Vector3 dir = Vector3.right * Mathf.Sign(p.rigidbody.velocity.x);
			p.SendMessage("Attack", p.transform.position + dir * 50);
		}
        else if (commandString.ToLower().Contains("burn"))
        {
			if(p.name.ToLower().Contains("potplant"))
			{
				Fire f = Instantiate (prefabFire, p.transform.position, Quaternion.identity) as Fire;
				f.time = 3 + Random.value * 2;
				f.transform.parent = p.transform;
			}
			else
			{
            	// Two fires on opposite sides of a radius-4 circle (angle and angle plus pi), each
            	// lasting 3 to 5 seconds and parented so they move with the target.
            	float randomAngle = Random.value * 4;
				for(int i = 0; i < 2; i++)
				{
					Vector3 offset =  Math.Point3OnCircle(randomAngle + (i * Mathf.PI), 4);
					Fire f = Instantiate (prefabFire, p.transform.position + offset, Quaternion.identity) as Fire;
					f.time = 3 + Random.value * 2;
					f.transform.parent = p.transform;
				}
			}
			
            Map.SendAIToInvestigate(p.transform.position);
        }
	}
	
	private void GetInput()
	{
		//Elevator
		if(Input.GetKeyDown(KeyCode.Space) && canUseElevator && !playerCharacter.dead)
		{
			Map.ElevatorLevel();
		}
		
		//Open console
		if(Input.GetButtonDown("Fire2"))
		{
			PressTilda(true);
		}
		
		//Speed
		if(Input.GetKeyDown(KeyCode.KeypadPlus))
		{
		 	// Doubling is capped at 4 (1, 2, 4, 4) and leaves 0 at 0; halving stops at 0.0625.
		 	Time.timeScale = Mathf.Clamp(Time.timeScale * 2, 0, 4);
			Sound.AdjustPitch();
		}
		if(Input.GetKeyDown(KeyCode.KeypadMinus))
		{
		 	Time.timeScale = Mathf.Clamp(Time.timeScale * 0.5f, 0.0625f, 4);
			Sound.AdjustPitch();
		}
		
		//Add score - testing
		if(Input.GetKeyDown(KeyCode.L))
		{
			score += 1000;
			CheckIfButtonsAreEnabled();
		}
		
		//Player movement controls
		if(Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
		{
			up = true;
			// Jumps at once on the press as well as in ControlCharacter.
			playerCharacter.Jump();
		}
		if(Input.GetKeyUp(KeyCode.W) || Input.GetKeyUp(KeyCode.UpArrow))
		{
			up = false;
		}
		
		if(Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
		{
			left = true;
		}
		if(Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.LeftArrow))
		{
			left = false;
		}
		
		if(Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
		{
			down = true;
		}
		if(Input.GetKeyUp(KeyCode.S) || Input.GetKeyUp(KeyCode.DownArrow))
		{
			down = false;
		}
		
		if(Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
		{
			right = true;
		}
		if(Input.GetKeyUp(KeyCode.D) || Input.GetKeyUp(KeyCode.RightArrow))
		{
			right = false;
		}
		
		//INTERACTION - GAME AREA & MENU
		Vector3 mousePos = Input.mousePosition;
		// While dragging the menu is skipped, so releasing over the menu still gives the ship its
		// order.
		if(dragging)
		{
			InteractWithBattlefield(mousePos);
		}
		else
		{
			//Only interacts with battlefield if player isn't interacting with menu
			if(!InteractWithMenu(mousePos))
			{
				InteractWithBattlefield(mousePos);
			}
		}
		if(overButton == null && disabledButton == null)
		{
			tooltipText.text = "";
		}
	}
	
	/// <summary>
	/// True when the cursor ray hits the menu layer within 200 units. Pressing Fire1 on an enabled
	/// button presses it, and releasing over that same button performs its action; any release
	/// resets all buttons. A disabled button only shows a red tooltip.
	/// </summary>
	private bool InteractWithMenu(Vector3 mousePos)
	{
		Ray ray = mainCamera.ScreenPointToRay(mousePos);
		RaycastHit hit;
		
		if(!dragging && Physics.Raycast(ray, out hit , 200, menuLayer))
		{
			Button b = hit.collider.gameObject.GetComponent(typeof(Button)) as Button;
			
			//If over button changes while still having mouse cursor on the menu
			if(overButton != null && b != overButton) 
			{
				overButton.Out();
			}
			
			if(b.isEnabled)
			{
				disabledButton = null;

				// Tooltip text is set only when the hovered button changes.
				if(b != overButton)
				{
					DisplayTooltipText (b.type, true);
				}	
				
				overButton = b;
				overButton.Over();
				
				//Down and up clicks
				if(Input.GetButtonDown("Fire1"))
				{
					if(downButton != null)
						downButton.OtherDown ();
					downButton = overButton;
					downButton.Down();
				}
				if(Input.GetButtonUp("Fire1"))
				{
					if(downButton == b)
					{
						PerformAction(b.type);
					}
					AllButtonsOut();
				}
			}
			else
			{
				//Set disabled button
				disabledButton = b;
				overButton = null;
				DisplayTooltipText (b.type, false);
			}
			
			return true;	
		}
		
		//Mouse isn't over the menu
		return false;
	}
	
	/// <summary>
	/// Clears menu hover, then works with a world point 100 units in front of the camera under the
	/// cursor. Pressing Fire1 selects the first ship collider within radius 3 of it and starts a
	/// drag.
	/// </summary>
	private void InteractWithBattlefield(Vector3 mousePos)
	{
		disabledButton = null;
		
		//Disable menu over
		if(overButton != null)
		{
			overButton.Out ();
			overButton = null;
		}
		
		//On mouse down and hit soldier - chose and lines
		Vector3 screenPoint = mainCamera.ScreenToWorldPoint(Input.mousePosition + (Vector3.forward * 100));
		
		if(Input.GetButtonDown("Fire1"))
		{
			Collider[] cols = Physics.OverlapSphere(screenPoint, 3, shipsLayer);
			if(cols.Length > 0)
			{
				//Selected a ship
				for(int i = 0; i < cols.Length; i++)
				{
					selectedShip = cols[i].gameObject;
					if(selectedShip != null)
					{
						break;
					}
				}
				
				if(selectedShip != null)
				{
					dragging = true;
					draggingLine.enabled = true;
				}
			}
		}
		
		//Player release button
		if(Input.GetButtonUp("Fire1") && selectedShip != null)
		{
			dragging = false;
			draggingLine.enabled = false;

			RaycastHit hit;
			Ray ray = mainCamera.ScreenPointToRay(mousePos);
			GameObject goHit = null;
			// A release over another ship sends the selected ship to that ship's transform; a
			// release over itself or empty space sends it to the world point.
			if(Physics.Raycast(ray, out hit , 2000, shipsLayer))
			{
				goHit = hit.collider.gameObject;
			}
	
			//Try and send ship to nearest target, else to obejct or send via screen position 
			if(goHit != null)
			{
				//Make sure ship isn't sending itself
				if(goHit != selectedShip)
				{
					selectedShip.SendMessage ("SetDestination", goHit.transform);
				}
				else
				{
					selectedShip.SendMessage("SetDestination", screenPoint);
				}
			}
			else
			{
				selectedShip.SendMessage("SetDestination", screenPoint);
			}
			Map.WarpSparks(screenPoint, 7);
			
			Sound.PlaySound(SoundType.Beep, 0.3f);
			
			selectedShip = null;
			AllButtonsOut ();
		}
		
		//Sent ship - show line - destination - ship if target acquired
		if(dragging)
		{
			if(selectedShip != null)
			{
				draggingLine.SetPosition (0, selectedShip.transform.position);
				draggingLine.SetPosition (1, screenPoint);
			}
			else
			{
				draggingLine.enabled = false;
				dragging = false;
			}
		}
	}
	
	/// <summary>
	/// Any time scale above 0.1, sped up ones included, drops to 0.1; otherwise it goes back to 1,
	/// even from 0.
	/// </summary>
	private void Pause()
	{
		if(Time.timeScale > 0.1f)
		{
			Time.timeScale = 0.1f;
		}
		else
		{
			Time.timeScale = 1;
		}
		Sound.AdjustPitch();
		Sound.PlaySound (SoundType.Beep, 0.2f);
	}
	
	//Checks if buttons should be enabled - remove interaction
	private static void CheckIfButtonsAreEnabled()
	{
		for(int i = 0; i < buttons.Length; i++)
		{
			if(buttons[i].type == ButtonType.GodShip)
			{
				if(score < 1500)
				{
					if(downButton == buttons[i])
					{
						downButton.OtherDown ();
					}
					if(overButton == buttons[i])
					{
						overButton.Out ();
					}
					buttons[i].Enable(false);
				}
				else
				{
					buttons[i].Enable(true);
				}
			}
			else if(buttons[i].type == ButtonType.BasicShip)
			{
				if(score < 100)
				{
					if(downButton == buttons[i])
					{
						downButton.OtherDown ();
					}
					if(overButton == buttons[i])
					{
						overButton.Out ();
					}
					buttons[i].Enable(false);
				}
				else
				{
					buttons[i].Enable(true);
				}
			}
			else if(buttons[i].type == ButtonType.MissileShip)
			{
				if(score < 500)
				{
					if(downButton == buttons[i])
					{
						downButton.OtherDown ();
					}
					if(overButton == buttons[i])
					{
						overButton.Out ();
					}
					buttons[i].Enable(false);
				}
				else
				{
					buttons[i].Enable(true);
				}
			}
			else if(buttons[i].type == ButtonType.GunShip)
			{
				if(score < 300)
				{
					if(downButton == buttons[i])
					{
						downButton.OtherDown ();
					}
					if(overButton == buttons[i])
					{
						overButton.Out ();
					}
					buttons[i].Enable(false);
				}
				else
				{
					buttons[i].Enable(true);
				}
			}
		}
	}
	
	private void AllButtonsOut()
	{
		if(downButton != null)
		{
			downButton.OtherDown();
		}
		if(overButton != null)
		{
			overButton.Out();
		}
		disabledButton = null;
		overButton = null;
		downButton = null;
	}
	
	/// <summary>
	/// Tooltip is yellow-green for enabled buttons and red for disabled ones, and shows the ship
	/// cost; other types keep the previous text.
	/// </summary>
	private void DisplayTooltipText(ButtonType type, bool enabled)
	{
		if(enabled)
		{
			tooltipMaterial.SetColor("_Color", new Color(0.8f, 1.0f, 0));
		}
		else
		{
			tooltipMaterial.SetColor("_Color", new Color(0.8f, 0, 0));
		}
		
		if(type == ButtonType.GodShip)
		{
			tooltipText.text = "Warp In Battleship (1500)";
		}
		else if(type == ButtonType.BasicShip)
		{
			tooltipText.text = "Warp In Fighter (100)";
		}
		else if(type == ButtonType.GunShip)
		{
			tooltipText.text = "Warp In Gunship (300)";
		}
		else if(type == ButtonType.MissileShip)
		{
			tooltipText.text = "Warp In Bomber (500)";
		}
	}
	
	/// <summary>
	/// Spawns the ship 15 units below the origin and subtracts its cost, then rechecks which
	/// buttons the new score allows.
	/// </summary>
	private void PerformAction(ButtonType type)
	{
		if(type == ButtonType.GodShip)
		{
			Map.SpawnShip(ShipType.AlliedBattleShip, -Vector3.up * 15);
			score -= 1500;
			Sound.PlaySound (SoundType.Sexy, 0.5f);
		}
		else if(type == ButtonType.MissileShip)
		{
			Map.SpawnShip(ShipType.AlliedMissileCarrier, -Vector3.up * 15);
			score -= 500;
			Sound.PlaySound (SoundType.Sexy, 0.5f);
		}
		else if(type == ButtonType.GunShip)
		{
			Map.SpawnShip(ShipType.AlliedGunShip, -Vector3.up * 15);
			score -= 300;
			Sound.PlaySound (SoundType.Sexy, 0.5f);
		}
		else if(type == ButtonType.BasicShip)
		{
			Map.SpawnShip(ShipType.AlliedFighter, -Vector3.up * 15);
			score -= 100;
			Sound.PlaySound (SoundType.Sexy, 0.5f);
		}
		else if(type == ButtonType.Exit)
		{
			Application.LoadLevel(0);
		}
		
		CheckIfButtonsAreEnabled();
	}
}
