using UnityEngine;

public class TildaThrough : MonoBehaviour {
	public int nextLevel = 5;
	// Update is called once per frame
	void Update () {
		if (Input.GetButtonDown("Fire2")){
			// Loads by build-settings index; an index outside the build list fails to load.
			Application.LoadLevel(nextLevel);
		}
	}
}
