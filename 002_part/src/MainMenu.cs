/*
 * Shows the title logo with a blinking prompt and loads scene 1 when Fire2 is pressed. It also
 * keeps a static high-score table in PlayerPrefs as slots Score0..Score15 and Name0..Name15. Awake
 * either loads that table and the last name or, when the stored Key differs, clears every slot.
 * InsertScore keeps the in-memory lists sorted and then writes them back through SaveScores.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
	
	public static string nameText = "";	
	
	public GUIStyle styleNameText;
	public GUIStyle styleNamePrompt;
	public GUIStyle styleScoreText;
	public GUIStyle styleScoreHilight;
	public GUIContent styleButtonContent;
	public GUIStyle styleButtonStyle;
	
	public Texture textureLogo;
	public GUIStyle styleLogo;
	
	/// <summary>
	/// Save-format marker. If the stored "Key" differs, the table is wiped on load and the key
	/// written back, so the wiped table is kept from then on.
	/// </summary>
	private const int key = 2;
	
	private bool mustEnterName = false;
	
	/// <summary>
	/// names and scores are parallel lists sorted by score, highest first, with at most 16 entries;
	/// index i pairs a name with its score.
	/// </summary>
	private static System.Collections.Generic.List<string> names;
	private static System.Collections.Generic.List<int> scores;
	private static int lastScore;
	
	private bool nameIsKeyBoardFocussed = false;
	
	void Awake(){
		
		if(PlayerPrefs.GetInt("Key") == key){
			
			nameText = PlayerPrefs.GetString("LastName");
			
			scores = GetScores();
			names = GetNames();
			
		}else{
			nameText = "";
			
			names = new System.Collections.Generic.List<string>();
			scores = new System.Collections.Generic.List<int>();
			
			ClearScores();
			PlayerPrefs.SetInt("Key", key);
			
		}
	}
	
	void Start () {
		
		Time.timeScale = 1;
		
		Sound.AdjustPitch();
		Sound.PlayMusic(MusicType.Menu);
	}
	
	void OnGUI () {
		
		// The 1024-pixel logo box is centred horizontally and sits 8 pixels above vertical centre,
		// because its top is at height/2 - 520.
		Rect boxRect = new Rect(Screen.width/2 - 512, Screen.height/2 - 520, 1024, 1024);
	    GUI.Box (boxRect, textureLogo, styleLogo);
      
		// The prompt blinks in half-second steps: at time 0.3, Round(0.6) = 1 hides it, and at
		// 0.8, Round(1.6) = 2 shows it.
		if((int)(Mathf.Round(Time.time * 2) % 2) == 0){
			Rect pressRect = new Rect(Screen.width/2 - 200, Screen.height/2+100, 400, 80);
			GUI.TextArea(pressRect, "PRESS TILDA", styleNameText);
		}
	}
	
	void Update () {
		
		if(Input.GetButtonDown("Fire2")){
			Application.LoadLevel(1);
		}
	}
	
	static System.Collections.Generic.List<string> GetNames()
	{
		System.Collections.Generic.List<string> strings = new System.Collections.Generic.List<string>();
		
		for(int i = 0; i < 16; i ++){
			// Slots with a zero score are skipped. GetScores uses the same test, so the two lists
			// stay aligned index for index.
			if(PlayerPrefs.GetInt("Score"+i) > 0){
				strings.Add(PlayerPrefs.GetString("Name"+i));
			}
		}
		
		return strings;
	}
	
	static System.Collections.Generic.List<int> GetScores()
	{
		System.Collections.Generic.List<int> strings = new System.Collections.Generic.List<int>();
		
		for(int i = 0; i < 16; i ++){
			if(PlayerPrefs.GetInt("Score"+i) > 0){
				strings.Add(PlayerPrefs.GetInt("Score"+i));
			}
		}
		
		return strings;
	}
	
	public static void InsertScore(string name, int score)
	{
		// Scores of zero or below are ignored and never stored or saved.
		if(score > 0){ 
			lastScore = score;

			bool inserted = false;
			
			if(scores.Count > 0){
            	for (int i = 0; i < scores.Count; i++){
                    // The strict comparison places a new score after existing equal ones:
                    // inserting 50 into [80, 50, 20] gives [80, 50, 50, 20]. A 17th entry is
                    // dropped from the end.
                    if (score > scores[i]){
                        scores.Insert(i, score);
                       	names.Insert(i, name);
                        if(scores.Count > 16){
                        	scores.RemoveAt(16);
                        	names.RemoveAt(16);
                        }
                        inserted = true;
                        break;
                    }
            	}
            
            	// When the score beats nothing, it is appended only if the table has fewer than 16
            	// entries.
            	if(!inserted && scores.Count < 16){
                	scores.Add(score);
                	names.Add(name);
            	}
			}else{
				scores.Add(score);
                names.Add(name);
			}
			
			SaveScores();
		}
	}
	
	static void SaveScores()
	{
    	// Only slots 0 to Count-1 are written.
    	for (int i = 0; i < 16; i++){
            if (scores.Count > i){
            	PlayerPrefs.SetInt("Score"+i, scores[i]);
                PlayerPrefs.SetString("Name"+i, names[i]);
            }
    	}
	}
	
	static void ClearScores()
	{
    	for (int i = 0; i < 16; i++){
			PlayerPrefs.SetInt("Score"+i, 0);
            PlayerPrefs.SetString("Name"+i, "");
        }
	}
}
