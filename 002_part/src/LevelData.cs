/*
 * Plain data holders for a level: each LevelObject records a name, a dead flag, a position and a
 * rotation, and LevelData keeps separate lists for characters and props.
 */
using UnityEngine;

public class LevelObject {
	public string name;
	public bool dead;
	public Vector3 position;
	public Vector3 rotation;
	
	public LevelObject(string name, bool dead, Vector3 position, Vector3 rotation){
		this.name = name;
		this.dead = dead;
		this.position = position;
		this.rotation = rotation;
	}
	
}

public class LevelData {
	public System.Collections.Generic.List<LevelObject> characters;
	public System.Collections.Generic.List<LevelObject> props;

	public LevelData(){
		characters = new System.Collections.Generic.List<LevelObject>();
		props = new System.Collections.Generic.List<LevelObject>();
	}
}
