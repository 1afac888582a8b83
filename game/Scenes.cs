/*
 * Builds every scene from code. Register maps indices 0 to 3 to builder methods, and Engine.Load
 * runs a builder before it wakes the scene, so every field set here is in place by each
 * component's Awake. Both rooms start from Frame, which makes the objects they share and returns
 * the Map for per-room settings. Small helpers name, place, layer and box the remaining objects.
 * Fill gives each component's still-empty public fields placeholders by reflection, and the
 * prefabs it makes are taken out of the scene at once, so they only serve to be copied.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the four scenes in code, as the engine's scene files would: the game's own classes with
/// blank placeholder art and clips named after the fields they fill. Layers: 9 ground and props,
/// 10 characters, 15 ships, 16 HUD buttons. The floor's top is at y -22; props sit at z 15.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.Scene(0, Title);
        Engine.Scene(1, FirstRoom);
        Engine.Scene(2, SecondRoom);
        Engine.Scene(3, EndScreen);
    }

    static void Title()
    {
        SoundObject();
        Fill(Make("MainMenu", Vector3.zero).AddComponent<MainMenu>());
    }

    static void EndScreen()
    {
        SoundObject();
        // Sets nextLevel to 0, the index of Title.
        Make("TildaThrough", Vector3.zero).AddComponent<TildaThrough>().nextLevel = 0;
    }

    static void FirstRoom()
    {
        // FirstRoom's previous level and SecondRoom's next level are -1, an index Register never
        // maps to a scene.
        Map map = Frame(-1, 2, -1);
        // 3 is the index of EndScreen.
        map.elevatorLevel = 3;
        map.spawnStars = true;

        // Both floors are 20 high at y -32, so their tops are at -22. The first spans x -90 to 30
        // and the second 44 to 90, which leaves a 14-wide gap from x 30 to 44.
        Floor(new Vector3(-30, -32, 0), new Vector3(120, 20, 100));
        Floor(new Vector3(67, -32, 0), new Vector3(46, 20, 100));
        // The pit floor under the gap has its top at -50 + 8 = -42, and the Acid trigger fills the
        // gap from -42 up to -22.
        Floor(new Vector3(37, -50, 0), new Vector3(14, 16, 100));
        Trigger("Acid", "DeathAcid", new Vector3(37, -32, 0), new Vector3(14, 20, 40));

        Trigger("ElevatorEnter", "ElevatorEnter", new Vector3(-64, -14, 0), new Vector3(8, 16, 40));
        PropObject("PotPlant", new Vector3(-50, -18, 15));

        GameObject lamp = Make("PlateLamp", new Vector3(-38, 10, 0));
        lamp.AddComponent<Trap>();
        // The plate points at the lamp's object through switchedOnTrigger, and the lamp carries
        // its own Trap.
        Trap plate = Make("PressurePlate", new Vector3(-38, -22, 0)).AddComponent<Trap>();
        plate.isButton = true;
        plate.buttonSwitchOn = true;
        plate.switchedOnTrigger = lamp;

        GameObject deathSpikes = Trigger("DeathSpikes", "DeathSpikes", new Vector3(-24, -20, 0), new Vector3(6, 4, 40));
        // The Spikes trap is a 2-high trigger at y -22 to -20, inside the 4-high DeathSpikes
        // trigger it points at (y -22 to -18). Both are 6 wide at x -24.
        Trigger("Spikes", "Spikes", new Vector3(-24, -21, 0), new Vector3(6, 2, 40)).AddComponent<Trap>().switchedOnTrigger = deathSpikes;

        // The robot carries both a Character and an Enemy on one object.
        Enemy robot = CharacterObject("Robot1", new Vector3(5, -14, 0), true).gameObject.AddComponent<Enemy>();
        robot.movementRadius = 15;
        robot.resetPosition = true;

        PropObject("Crate", new Vector3(55, -18, 15));

        GameObject turretObject = Make("Turret", new Vector3(75, -18, 0));
        Box(turretObject, new Vector3(8, 8, 40), false);
        // Drag lets the turret hover at its raised height rather than shoot past it.
        turretObject.AddComponent<Rigidbody>().drag = 5;
        Trap turret = turretObject.AddComponent<Trap>();
        turret.canFire = true;
        turret.raiseSelf = true;
        turret.raiseAmount = 6;
        turret.fireDirection = Vector3.left;
        turret.firePoint = new Vector3(-4, -2, 0);
        // The sensor spans x 57 to 67, just left of the turret at x 75, which it points at.
        Trap sensor = Trigger("TurretSensor", "Turret", new Vector3(62, -14, 0), new Vector3(10, 16, 40)).AddComponent<Trap>();
        sensor.isTrigger = true;
        sensor.switchedOnTrigger = turretObject;

        Make("Bubbles", Vector3.zero).AddComponent<Bubbles>();
        GameObject background = Make("Background", new Vector3(0, 0, 50));
        background.AddComponent<MeshRenderer>().material = new Material("background");
        background.AddComponent<ScrollingTexture>();

        // The four buttons sit at x -30, -10, 10 and 30, 20 apart.
        ShipButton(ButtonType.BasicShip, -30);
        ShipButton(ButtonType.GunShip, -10);
        ShipButton(ButtonType.MissileShip, 10);
        ShipButton(ButtonType.GodShip, 30);
    }

    static void SecondRoom()
    {
        Map map = Frame(0, -1, 1);
        map.elevatorLevel = -1;
        map.checkFrameRate = true;
        // Only SecondRoom sets checkFrameRate and infoText.
        map.infoText = Make("InfoText", Vector3.zero).AddComponent<GUIText>();
        Floor(new Vector3(0, -32, 0), new Vector3(200, 20, 100));

        PropObject("Barrel", new Vector3(-50, -18, 15));
        CharacterObject("Robot2", new Vector3(20, -14, 0), true).gameObject.AddComponent<Enemy>().movementRadius = 10;

        Trap forcefield = Make("Forcefield", new Vector3(-10, 10, 0)).AddComponent<Trap>();
        forcefield.enableIfNoEnemies = true;
        // switchedOn is set here, before any Awake runs, so the forcefield begins switched on.
        forcefield.switchedOn = true;
        forcefield.switchedOnTrigger = Make("ForcefieldBeam", new Vector3(-10, 0, 0));

        Trap door = Make("Door", new Vector3(-30, 10, 0)).AddComponent<Trap>();
        door.disableIfNoEnemies = true;
        door.switchedOnTrigger = Make("DoorOpen", new Vector3(-30, 0, 0));
        Trap doorSensor = Trigger("DoorSensor", "Elevator", new Vector3(-30, -14, 0), new Vector3(6, 16, 40)).AddComponent<Trap>();
        doorSensor.isTrigger = true;
        doorSensor.switchedOnTrigger = door.gameObject;

        Trap gate = Make("DelayGate", new Vector3(-60, 10, 0)).AddComponent<Trap>();
        gate.delaySwitch = true;
        gate.switchedOnTrigger = Make("DelayGateBeam", new Vector3(-60, 0, 0));
        Trap gatePlate = Make("DelayPlate", new Vector3(-60, -22, 0)).AddComponent<Trap>();
        gatePlate.isButton = true;
        gatePlate.buttonSwitchOn = true;
        gatePlate.switchedOnTrigger = gate.gameObject;

        // The laser sits on the floor and fires left along it, so whoever steps into its eye
        // is in the line of fire.
        Trap laser = Make("LaserTrap", new Vector3(52, -14, 0)).AddComponent<Trap>();
        laser.canFire = true;
        laser.fireDirection = Vector3.left;
        laser.firePoint = new Vector3(-2, 0, 0);
        // As a child of the laser, the eye is destroyed along with it, since destroying an object
        // also walks its children.
        Trigger("LaserEye", "DeathLaser", new Vector3(45, -14, 0), new Vector3(4, 16, 40)).transform.parent = laser.transform;

        // A 4-high trigger from y -22 to -18, resting on the floor's top.
        Trigger("FirePit", "DeathFire", new Vector3(65, -20, 0), new Vector3(6, 4, 40));
    }

    // What every room has: its own Sound, the Map, the sprite managers the classes find by name,
    // the camera, the Player with its tooltip, PlayerCharacter, and a wall (ground layer) at each
    // end, 8 units past the x +-80 where a room leads on, so a robot with no room there stops.
    static Map Frame(float startSide, int nextLevel, int prevLevel)
    {
        SoundObject();
        Make("SpriteManagerEntities", Vector3.zero).AddComponent<SpriteManager>();
        Make("SpriteManagerBlips", Vector3.zero).AddComponent<SpriteManager>();
        Make("SpriteManagerProps", Vector3.zero).AddComponent<SpriteManager>();
        Make("SpriteManagerButtons", Vector3.zero).AddComponent<SpriteManager>();
        Map map = Make("Map", Vector3.zero).AddComponent<Map>();
        map.startSide = startSide;
        map.nextLevel = nextLevel;
        map.prevLevel = prevLevel;
        Fill(map);

        GameObject eye = Make("Main Camera", new Vector3(0, 0, -100));
        eye.tag = "MainCamera";
        Camera camera = eye.AddComponent<Camera>();

        GUIText tooltip = Make("Tooltip", Vector3.zero).AddComponent<GUIText>();
        Player player = Make("Player", Vector3.zero).AddComponent<Player>();
        player.mainCamera = camera;
        // One Material object is shared by the tooltip and the Player, so a change made through
        // either one is seen by both.
        player.tooltipMaterial = tooltip.material = new Material("tooltipMaterial");
        Fill(player);
        CharacterObject("PlayerCharacter", new Vector3(0, -14, 0), false);
        foreach (float side in new float[] { -1, 1 })
        {
            // A 10-wide wall centred at x ±93 has its inner face at ±88. At height 120 around y
            // 18, it runs from y -42 to 78.
            GameObject wall = Make("Wall", new Vector3(side * 93, 18, 0));
            wall.layer = 9;
            Box(wall, new Vector3(10, 120, 100), false);
        }
        return map;
    }

    static GameObject Make(string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        return go;
    }

    static Collider Box(GameObject go, Vector3 size, bool trigger)
    {
        Collider box = go.AddComponent<Collider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static void Floor(Vector3 center, Vector3 size)
    {
        GameObject floor = Make("Floor", center);
        floor.layer = 9;
        Box(floor, size, false);
    }

    static GameObject Trigger(string name, string tag, Vector3 center, Vector3 size)
    {
        GameObject go = Make(name, center);
        go.tag = tag;
        Box(go, size, true);
        return go;
    }

    static Character CharacterObject(string name, Vector3 position, bool evil)
    {
        GameObject go = Make(name, position);
        go.layer = 10;
        // A 16-high box centred at y -14 has its bottom at -22, exactly on the floor's top. Props,
        // 8 high at y -18, land there too.
        Box(go, new Vector3(6, 16, 40), false);
        go.AddComponent<Rigidbody>();
        Character character = go.AddComponent<Character>();
        character.evil = evil;
        return character;
    }

    static void PropObject(string name, Vector3 position)
    {
        GameObject go = Make(name, position);
        go.layer = 9;
        Box(go, new Vector3(8, 8, 40), false);
        go.AddComponent<Rigidbody>();
        go.AddComponent<Prop>();
    }

    static void ShipButton(ButtonType type, float x)
    {
        // Each button is named after its type, as in ButtonGunShip, and goes on the HUD-button
        // layer 16.
        GameObject go = Make("Button" + type, new Vector3(x, 0, 0));
        go.layer = 16;
        Box(go, new Vector3(12, 12, 10), false);
        go.AddComponent<Button>().type = type;
    }

    static void SoundObject()
    {
        Fill(Make("Sound", Vector3.zero).AddComponent<Sound>());
    }

    // Gives every empty public field a blank placeholder named after it: clips, textures,
    // styles, materials, a child emitter for each ParticleEmitter, and a prefab for each prefab.
    static void Fill(Component c)
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Fields already set, whether by a builder or an earlier Fill, are left as they are.
            if (f.GetValue(c) != null)
            {
                continue;
            }
            System.Type t = f.FieldType;
            // This is the field name with its first letter raised, so prefabShip gives PrefabShip.
            // It names the emitters, transforms and prefabs made below.
            string title = char.ToUpperInvariant(f.Name[0]) + f.Name.Substring(1);
            if (t == typeof(AudioClip))
            {
                f.SetValue(c, new AudioClip(f.Name));
            }
            else if (t == typeof(Texture))
            {
                f.SetValue(c, new Texture(f.Name));
            }
            else if (t == typeof(GUIStyle))
            {
                f.SetValue(c, new GUIStyle { name = f.Name });
            }
            else if (t == typeof(GUIContent))
            {
                f.SetValue(c, new GUIContent());
            }
            else if (t == typeof(ParticleEmitter))
            {
                // The emitter lives on a new child object under the component's object.
                GameObject emitter = Make(title, Vector3.zero);
                emitter.transform.parent = c.transform;
                f.SetValue(c, emitter.AddComponent<ParticleEmitter>());
            }
            else if (t == typeof(LineRenderer))
            {
                // The LineRenderer goes on the component's own object, one for each such field.
                f.SetValue(c, c.gameObject.AddComponent<LineRenderer>());
            }
            else if (t == typeof(Transform))
            {
                // A Transform field gets the transform of a new, unparented object at the origin.
                f.SetValue(c, Make(title, Vector3.zero).transform);
            }
            else if (f.Name.StartsWith("prefab"))
            {
                // Fields whose name starts with prefab and whose type none of the earlier branches
                // handles become prefabs.
                GameObject prefab = new GameObject(title);
                if (f.Name.StartsWith("prefabShip"))
                {
                    // Ship prefabs go on layer 15 with a 6 by 6 by 20 trigger box.
                    prefab.layer = 15;
                    Box(prefab, new Vector3(6, 6, 20), true);
                }
                if (t == typeof(GameObject))
                {
                    f.SetValue(c, prefab);
                }
                else
                {
                    // For a component-typed field, the prefab gets that component, which is filled
                    // in turn, so any prefabs it needs are made too.
                    Component part = prefab.AddComponent(t);
                    Fill(part);
                    f.SetValue(c, part);
                }
                // Engine.Prefab takes the object and its children out of the scene list and marks
                // them as prefabs. They then never run or show, yet Clone can still copy them.
                Engine.Prefab(prefab);
            }
        }
    }
}
