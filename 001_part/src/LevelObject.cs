/*
 * Plain data holders: LevelObject records one object's name, dead flag, position and rotation, and
 * LevelData groups such records into character and prop lists, which its constructor creates
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelObject {
    public string name;
    public bool dead;
    public Vector3 position;
    public Vector3 rotation;
    public LevelObject(string name, bool dead, Vector3 position, Vector3 rotation) {
        this.name = name;
        this.dead = dead;
        this.position = position;
        this.rotation = rotation;
    }
}

public class LevelData {
    public List<LevelObject> characters;
    public List<LevelObject> props;

    public LevelData() {
        characters = new List<LevelObject>();
        props = new List<LevelObject>();
    }
}
