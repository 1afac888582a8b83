/*
 * Draws the title screen with Unity's immediate-mode GUI: a name field, a high-score table of up
 * to sixteen entries, a start button and a logo. It also beeps on key presses and toggles sound
 * through Sound. The table lives in static lists, so InsertScore can be called without an
 * instance, but Awake must have filled the lists first. Scores and names are kept in PlayerPrefs
 * slots 0 to 15 and are read back only when the stored "Key" value equals the key constant;
 * otherwise the slots are wiped.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Compared with the stored "Key" preference in Awake. A mismatch clears the saved table, and
    /// that includes the 0 PlayerPrefs returns when nothing is stored.
    /// </summary>
    const int key = 2;
    public GUIStyle styleNameText;
    public GUIStyle styleNamePrompt;
    public GUIStyle styleScoreText;
    public GUIStyle styleScoreHilight;
    public GUIContent styleButtonContent;
    public GUIStyle styleButtonStyle;

    public Texture textureLogo;
    public GUIStyle styleLogo;

    /// <summary>
    /// Static, so the typed name outlives a reload of the menu scene. It is matched against table
    /// names to pick the highlighted row.
    /// </summary>
    public static string nameText = "";
    bool mustEnterName = false;
    bool nameIsKeyBoardFocussed = false;
    /// <summary>
    /// Set by InsertScore. Only positive scores are ever kept, so the initial 0 highlights no row.
    /// </summary>
    static int lastScore = 0;
    /// <summary>
    /// Parallel lists: names[i] belongs to scores[i]. InsertScore keeps them ordered highest first
    /// and capped at sixteen entries.
    /// </summary>
    static List<string> names;
    static List<int> scores;
    void Awake()
    {
        // A matching key means the stored table is read, and the name entered last time is
        // prefilled.
        if (PlayerPrefs.GetInt("Key") == key)
        {
            nameText = PlayerPrefs.GetString("LastName");
            scores = GetScores();
            names = GetNames();
        }
        else
        {
			nameText = "";
            names = new List<string>();
            scores = new List<int>();
            // Zeroes every stored slot so a later GetScores finds nothing, even if old data
            // remains from a different key.
            ClearScores();
        }
    }
    void Start()
    {
        // Resets time scale to normal before AdjustPitch derives pitch from it, so audio plays at
        // pitch 1.
        Time.timeScale = 1;
        Sound.AdjustPitch();
		Sound.PlayMusic(MusicType.Menu);
    } 
    void OnGUI()
    {

        // name label
        GUI.TextArea(new Rect(Screen.width / 2 - 400, Screen.height / 2 + 200, 230, 80), "NAME :", styleNameText);
        // name field
        Rect textRect = new Rect(Screen.width / 2 - 170, Screen.height / 2 + 200, 570, 80);
        // TextArea returns the edited text each frame, capped at 24 characters.
        nameText = GUI.TextArea(textRect, nameText, 24, styleNameText);
        // Names the following text area, whose y of twice the screen height puts it below the
        // visible area so it can take focus unseen.
        GUI.SetNextControlName("BlankTextField");
        GUI.TextArea(new Rect(Screen.width/2,Screen.height*2,20,20), "nothing", 24, styleNameText);
        // A click outside the name field moves focus to the hidden control, which takes keyboard
        // input away from the name. The flag tells Update whether key presses are going into the
        // name.
        if (Input.GetButtonDown("Fire1"))
        {
            // Input.mousePosition counts y from the bottom while GUI rects count from the top, so
            // y is flipped before the hit test.
            Vector2 mousePos = new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y);
            if (!textRect.Contains(mousePos))
            {
 				GUI.FocusControl("BlankTextField");
                nameIsKeyBoardFocussed = false;

            }
            else
            {
                nameIsKeyBoardFocussed = true;
            }
        }
        // Set once the start button is pressed with an empty name, and never cleared in this
        // class.
        if (mustEnterName)
        {
            GUI.TextArea(new Rect(Screen.width / 2 - 300, Screen.height / 2 + 270, 2 * 300, 80), "Please Enters Name", 24, styleNamePrompt);
        }
        if (scores.Count > 0)
        {
            // More than eight entries split into two columns, rows 0-7 on the left and 8-15 on the
            // right. With 11 entries, entry 8 is drawn at x offset +22 and row offset 40, beside
            // entry 0.
            if (scores.Count > 8)
            {
                for (int i = 0; i < 8; i++)
                {
                    if ( i<scores.Count)
                    {
         			   // Highlights every row whose score equals the last inserted score and whose
         			   // name equals the current name.
         			   if (scores[i] == lastScore && nameText == names[i])
        			   {
                            GUI.TextArea(new Rect(Screen.width / 2 - 278, Screen.height / 2 + 40 + i * 18, 200, 20), names[i], 24, styleScoreHilight);
                            GUI.TextArea(new Rect(Screen.width / 2 -  82, Screen.height / 2 + 40 + i * 18, 60, 20), "" + scores[i], 24, styleScoreHilight);
                        }
                        else
                        {
                            GUI.TextArea(new Rect(Screen.width / 2 - 278, Screen.height / 2 + 40 + i * 18, 200, 20), names[i], 24, styleScoreText);
                            GUI.TextArea(new Rect(Screen.width / 2 -  82, Screen.height / 2 + 40 + i * 18, 60, 20), "" + scores[i], 24, styleScoreText);
                        }
                    }

                }
                // (i - 8) restarts the row count so the right column lines up with the left one.
                for (int i = 8; i < 16; i++)
                {
                    if ( i<scores.Count)
                    {
         			   if (scores[i] == lastScore && nameText == names[i])
        			   {
                            GUI.TextArea(new Rect(Screen.width / 2 + 22, Screen.height / 2 + 40 + (i-8) * 18, 200, 20), names[i], 24, styleScoreHilight);
                            GUI.TextArea(new Rect(Screen.width / 2 + 218, Screen.height / 2 + 40 + (i-8) * 18, 60, 20), "" + scores[i], 24, styleScoreHilight);
                        }
                        else
                        {
                            GUI.TextArea(new Rect(Screen.width / 2 + 22, Screen.height / 2 + 40 + (i - 8) * 18, 200, 20), names[i], 24, styleScoreText);
                            GUI.TextArea(new Rect(Screen.width / 2 + 218, Screen.height / 2 + 40 + (i - 8) * 18, 60, 20), "" + scores[i], 24, styleScoreText);
                        }
                    }
                }
            }
            else
            {

                // Eight or fewer entries form one centred column.
                for (int i = 0; i < 8; i++)
                {
                    if ( i<scores.Count)
                    {
         			   if (scores[i] == lastScore && nameText == names[i])
        			   {
                            GUI.TextArea(new Rect(Screen.width / 2 - 138, Screen.height / 2 + 40 + i * 18, 200, 20), names[i], 24, styleScoreHilight);
                            GUI.TextArea(new Rect(Screen.width / 2 +  72, Screen.height / 2 + 40 + i * 18, 60, 20), "" + scores[i], 24, styleScoreHilight);
                        }
                        else
                        {
                            GUI.TextArea(new Rect(Screen.width / 2 - 138, Screen.height / 2 + 40 + i * 18, 200, 20), names[i], 24, styleScoreText);
                            GUI.TextArea(new Rect(Screen.width / 2 +  72, Screen.height / 2 + 40 + i * 18, 60, 20), "" + scores[i], 24, styleScoreText);
                        }
                    }

                }
            }

        }
 
        // menu button
        if (GUI.Button(new Rect(Screen.width / 2 - 100, Screen.height / 2-100, 200, 200), styleButtonContent, styleButtonStyle))
        {
			// Saving the key here marks the stored table as valid for the next Awake.
			if (nameText!="")
			{
         		PlayerPrefs.SetString("LastName", nameText);
				PlayerPrefs.SetInt("Key", key);
                // Loads the scene at build index 1.
                Application.LoadLevel(1);
			}
			else
			{
 				Sound.PlaySound(SoundType.No, 0.2f);
				mustEnterName=true;
			}
        }

        // Drawn last, so it sits on top where it overlaps controls drawn before it.
        GUI.Box(new Rect(Screen.width / 2 - 256, Screen.height / 2 - 440, 512, 512), textureLogo, styleLogo);
    }
    void Update()
    {
	    // Any letter or digit press beeps with a random pitch. That includes M, which can also
	    // toggle sound below.
	    if ( Input.GetKeyDown(KeyCode.A) ||
			  Input.GetKeyDown(KeyCode.B) ||
			  Input.GetKeyDown(KeyCode.C) ||
			  Input.GetKeyDown(KeyCode.D) ||
			  Input.GetKeyDown(KeyCode.E) ||
			  Input.GetKeyDown(KeyCode.F) ||
			  Input.GetKeyDown(KeyCode.G) ||
			  Input.GetKeyDown(KeyCode.H) ||
			  Input.GetKeyDown(KeyCode.I) ||
			  Input.GetKeyDown(KeyCode.J) ||
			  Input.GetKeyDown(KeyCode.K) ||
			  Input.GetKeyDown(KeyCode.L) ||
			  Input.GetKeyDown(KeyCode.M) ||
			  Input.GetKeyDown(KeyCode.N) ||
			  Input.GetKeyDown(KeyCode.O) ||
			  Input.GetKeyDown(KeyCode.P) ||
			  Input.GetKeyDown(KeyCode.Q) ||
			  Input.GetKeyDown(KeyCode.R) ||
			  Input.GetKeyDown(KeyCode.S) ||
			  Input.GetKeyDown(KeyCode.T) ||
			  Input.GetKeyDown(KeyCode.U) ||
			  Input.GetKeyDown(KeyCode.V) ||
			  Input.GetKeyDown(KeyCode.W) ||
			  Input.GetKeyDown(KeyCode.X) ||
			  Input.GetKeyDown(KeyCode.Y) ||
			  Input.GetKeyDown(KeyCode.Z) ||
			  Input.GetKeyDown(KeyCode.Alpha0) ||
			  Input.GetKeyDown(KeyCode.Alpha1) ||
			  Input.GetKeyDown(KeyCode.Alpha2) ||
			  Input.GetKeyDown(KeyCode.Alpha3) ||
			  Input.GetKeyDown(KeyCode.Alpha4) ||
			  Input.GetKeyDown(KeyCode.Alpha5) ||
			  Input.GetKeyDown(KeyCode.Alpha6) ||
			  Input.GetKeyDown(KeyCode.Alpha7) ||
			  Input.GetKeyDown(KeyCode.Alpha8) ||
			  Input.GetKeyDown(KeyCode.Alpha9) )
	    {
			Sound.RandomPitch();
			Sound.PlaySound(SoundType.Beep, 0.1f);
	    }
	    // While the name field has focus, M is text input rather than the mute toggle.
	    if (!nameIsKeyBoardFocussed)
	    {
		    if ( Input.GetKeyDown(KeyCode.M) )//mute sound...
		    {
			    if (Sound.IsOn())
			    {

				    Sound.SoundOff();
			    }
			    else
			    {
				    Sound.SoundOn();
			    }
		    }
	    }
    }
    /// <summary>
    /// Skips slots whose score is not positive, using the same test as GetScores, so the two lists
    /// stay index-aligned.
    /// </summary>
    static List<string> GetNames()
    {
        List<string> _names = new List<string>();
        for (int i = 0; i < 16; i++)
        {
            if (PlayerPrefs.GetInt("Score" + i) > 0)
            {
                _names.Add(PlayerPrefs.GetString("Name" + i));
            }
        }
        return _names;
    }
    static List<int> GetScores()
    {
        List<int> _scores = new List<int>();
        for (int i = 0; i < 16; i++)
        {
            if (PlayerPrefs.GetInt("Score" + i) > 0)
            {
                _scores.Add(PlayerPrefs.GetInt("Score" + i));
            }
        }
        return _scores;
    }
    /// <summary>
    /// Expects Awake to have created the lists, and ignores non-positive scores. The new score goes
    /// before the first strictly smaller entry, so ties land after existing equal scores. Example:
    /// with [50, 30, 30], 40 is inserted at index 1 to give [50, 40, 30, 30], while 30 finds no
    /// smaller entry and is appended.
    /// </summary>
    public static void InsertScore(string name, int score)
    {
        if (score > 0)
        {
            lastScore = score;
            bool didInsertScore = false;
            if (scores.Count > 0)
            {
                for (int i = 0; i < scores.Count; i++)
                {
                    if (score > scores[i])
                    {
                        scores.Insert(i, score);
                        names.Insert(i, name);
                        // Inserting into a full table of sixteen makes seventeen, and the last,
                        // lowest entry is removed.
                        if (scores.Count > 16)
                        {
                            scores.RemoveAt(16);
                            names.RemoveAt(16);
                        }
                        didInsertScore = true;
                        break;
                    }
                }
                if (!didInsertScore)
                {
                    // Appending at the end stops at sixteen, and an insertion above drops the
                    // entry it pushes past sixteen.
                    if (scores.Count < 16)
                    {
                        scores.Add(score);
                        names.Add(name);
                    }
                }
            }
            else
            {
                scores.Add(score);
                names.Add(name);
            }
            SaveScores();
        }
    }
    /// <summary>
    /// Writes only the first Count slots; higher slots keep whatever they held.
    /// </summary>
    static void SaveScores()
    {
        for (int i = 0; i < 16; i++)
        {
            if (scores.Count > i)
            {
                PlayerPrefs.SetInt("Score" + i, scores[i]);
                PlayerPrefs.SetString("Name" + i, names[i]);
            }
        }
    }
    static void ClearScores()
    {
        for (int i = 0; i < 16; i++)
        {
            PlayerPrefs.SetInt("Score" + i, 0);
            PlayerPrefs.SetString("Name" + i, "");
        }
    }
}
