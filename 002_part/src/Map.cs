/*
 * Holds the level state for the current scene and carries some of it across scene loads. That
 * state covers static lists of props and characters, per-level snapshots of them, the enemy count
 * and the fail flag, and it also exposes shared particle emitters and ship prefabs through static
 * helpers. Awake binds the static instance and rebuilds the lists; characters and props then
 * register through AddCharacter and AddProp, which restore saved transforms and dead flags when
 * the scene was entered through a level transition rather than a reset. PreviousLevel, NextLevel,
 * ElevatorLevel and GotoLevel snapshot the lists into levelData before loading another scene, so
 * returning to a level finds its objects where they were left. Explosion, Blast, DrawBeam and the
 * emitter helpers read the emitters, prefabs and lists set up in Awake, so Awake must have run on
 * a Map in the current scene before any of them is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class Map : MonoBehaviour
{
    /// <summary>
    /// Every prop registered through AddProp since the last Awake; Blast walks it to knock props
    /// and SaveLevelData snapshots it.
    /// </summary>
    public static List<Prop> props;
    /// <summary>
    /// Both the player and evil characters; the evil flag decides which branch AddCharacter and
    /// CharacterDeath take.
    /// </summary>
    public static List<Character> characters;
    
//Level Events
    static List<LevelData> levelData;

    /// <summary>
    /// Set in Awake to the Map of the current scene; the static helpers reach emitters and prefabs
    /// through it, so calling them before any Awake throws on a null reference.
    /// </summary>
    static Map instance;
    /// <summary>
    /// Each emitter is shared by every caller; the helpers move it to the requested position before
    /// each emit.
    /// </summary>
    public ParticleEmitter particlesStars;
    public ParticleEmitter particlesSparks;
    public ParticleEmitter particlesBubbles;
    public ParticleEmitter particlesSmoke;
    public ParticleEmitter particlesSmokePuffs;
    public ParticleEmitter particlesBubblesBig;
    public ParticleEmitter particlesElectric;
    public ParticleEmitter particlesElectricSpray;
    public ParticleEmitter particlesPlasma;
    public ParticleEmitter particlesPlasmaSpray;
    public ParticleEmitter particlesWarp;
    public ParticleEmitter particlesBloodPixel;
    public ParticleEmitter particlesWarpSparks;
    public ParticleEmitter particlesBeam;
    
    /// <summary>
    /// Looked up by scene object name in Awake.
    /// </summary>
    SpriteManager spriteManagerEntities;
    SpriteManager spriteManagerBlips;
    
    /// <summary>
    /// Ship prefabs picked by SpawnShip, which sends them a "Setup" message with the default
    /// SendMessage options, so each needs a component that answers it.
    /// </summary>
    public GameObject prefabShipAlliedBomber;
    public GameObject prefabShipAlliedFighter;
    public GameObject prefabShipAlliedGunShip;
    public GameObject prefabShipAlliedBattleShip;
    public GameObject prefabShipAlliedBattleFortress;
    public GameObject prefabShipAxisFighter;
    public GameObject prefabShipAxisBomber;
    public GameObject prefabShipAxisBigBomber;
    public GameObject prefabShipAxisGunShip;
    public GameObject prefabShipAxisBattleShip;
    public GameObject prefabShipAxisBattleFortress;
    public GameObject prefabShipAxisDeathstar;
    /// <summary>
    /// Instantiated by DrawBeam and given both beam ends through Setup.
    /// </summary>
    public Beam prefabBeam;
    public GameObject prefabBlip;
    public Transform radar;
    /// <summary>
    /// Two debris prefabs per side; Explosion picks one of each pair with even odds.
    /// </summary>
    public GameObject prefabDebriGoodShip1;
    public GameObject prefabDebriGoodShip2;
    public GameObject prefabDebriEvilShip1;
    public GameObject prefabDebriEvilShip2;
    /// <summary>
    /// Spawned by Explosion for ship deaths and given a Setup message with its offset.
    /// </summary>
    public GameObject prefabExplosionWisp;

    /// <summary>
    /// Inspector value; when nonzero and the scene was loaded fresh or through ResetLevel, Awake
    /// copies it into playerStartSide.
    /// </summary>
    public float startSide = 0.0f;
    /// <summary>
    /// Static so it survives scene loads; it scales the player's x spawn of 76, so -1 puts the
    /// player at x -76 and 1 at x 76.
    /// </summary>
    static float playerStartSide = 1.0f;
    /// <summary>
    /// Count of evil characters registered in this scene minus those that died; reaching zero in
    /// CharacterDeath switches off traps flagged enableIfNoEnemies.
    /// </summary>
    public static int enemyCount = 0;

    /// <summary>
    /// Scene indices for the three exits; a negative value marks an exit with no target, and its
    /// method returns false without saving or loading.
    /// </summary>
    public int nextLevel = 2;
    public int prevLevel = 1;
    public int elevatorLevel = 1;


    static LayerMask shipsLayer;

    /// <summary>
    /// When set and infoText is assigned, Update writes the frame rate into infoText every frame.
    /// </summary>
    public bool checkFrameRate = false;
    public GUIText infoText;
    
    public bool spawnStars = false;
    
    /// <summary>
    /// Set by CharacterDeath when a non-evil character dies; Awake clears it for each new scene.
    /// </summary>
    public static bool failed;
    /// <summary>
    /// Turns true once failCountDown has run out after a failure.
    /// </summary>
    public static bool showingFailScreen;
    
    /// <summary>
    /// True when the scene should start fresh, false when AddCharacter and AddProp must restore
    /// saved state. It is static so the value set before LoadLevel is still there when the new
    /// scene's objects register, and it starts true so the first scene loads fresh.
    /// </summary>
    static bool resetLevel = true;
    /// <summary>
    /// Index into levelData; Awake overwrites it with the index of the loaded scene.
    /// </summary>
    static int levelNum = 1;
    
    /// <summary>
    /// Seconds between a failure and the fail screen; as an instance field it is back at 2 in every
    /// newly loaded scene.
    /// </summary>
    float failCountDown = 2f;

    void Awake()
    {
        Math.SetupLookupTables();
        
        instance = this;
        // Taking the index from the loaded scene keeps levelNum right even when a scene is opened
        // without going through GotoLevel or the exits.
        levelNum = Application.loadedLevel;
        failed = false;
        showingFailScreen = false;
        
        // Fresh lists every Awake, so only objects of this scene are listed; the snapshots of
        // other levels live in levelData instead.
        props = new List<Prop>();
        characters = new List<Character>();
        
        // levelData is static, so it is created only for the first scene and then kept across
        // loads.
        if (levelData == null)
        {
            ResetLevelData();
        }

        // Only a fresh load honours the inspector side; after a transition the side set by
        // NextLevel or PreviousLevel is kept.
        if (startSide != 0 && resetLevel)
        {
            playerStartSide = startSide;
        }
        
        enemyCount = 0;

        // These objects must exist under these exact names; GameObject.Find returns null otherwise
        // and the GetComponent call throws.
        GameObject spriteManagerObj = GameObject.Find("SpriteManagerEntities");            
        spriteManagerEntities = spriteManagerObj.GetComponent(typeof(SpriteManager)) as SpriteManager;
        spriteManagerObj = GameObject.Find("SpriteManagerBlips");
        spriteManagerBlips = spriteManagerObj.GetComponent(typeof(SpriteManager)) as SpriteManager;
        
        // Fallback when the inspector slot is empty: the beam emitter is found by its scene object
        // name, reusing the same local variable.
        if (particlesBeam == null)
        {
            spriteManagerObj = GameObject.Find("ParticlesBeam");
            particlesBeam = spriteManagerObj.GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
        }
    }

    void Start()
    {
        // Resets the time scale at each scene start, so a slowed or paused scale from the previous
        // scene does not carry over.
        Time.timeScale = 1;
        Sound.AdjustPitch();

        // Mask with only bit 15 set, selecting physics layer 15.
        shipsLayer = 1 << 15;

        // With spawnStars the star emitter is placed at (0, 10, 20) and emits a one-time burst of
        // 200; otherwise its continuous emission is turned off.
        if (spawnStars)
        {
            particlesStars.emit = true;
            particlesStars.transform.position = Vector3.up * 10.0f + Vector3.forward * 20.0f;
            particlesStars.Emit(200);
        }
        else
        {
            particlesStars.emit = false;
        }
    }

    void Update()
    {
        float deltaTime = Time.deltaTime;

        if (checkFrameRate && infoText != null)
        {
            // Frames per second from the smoothed delta, scaled by timeScale: a smoothDeltaTime of
            // 0.02 at timeScale 1 shows 50.
            infoText.text = "framerate " + Mathf.Round( 1.0f / Time.smoothDeltaTime * Time.timeScale );
        }
        
        // Time.deltaTime is scaled by timeScale, so at 60 frames per second the 2-second countdown
        // takes about 120 updates, and a timeScale of 0 holds it indefinitely.
        if (failed)
        {
            if (failCountDown > 0)
            {
                failCountDown -= deltaTime;
            }
            else
            {
                showingFailScreen = true;
            }
        }
    }

    /// <summary>
    /// Draws a beam from start to end in three parts: a trail of single particles spaced along the
    /// line, a Beam prefab instance set up with both ends, and an impact burst of 25 particles at
    /// end.
    /// </summary>
    public static void DrawBeam(Vector3 start, Vector3 end)
    {
        // The segment count depends only on the x distance: start.x 0 and end.x 4.5 give 13
        // segments, while a beam with equal x at both ends gives 0 and no trail.
        int numSegments = (int)(Mathf.Abs(start.x - end.x) * 3);
        int index = 0;
        float fraction;
        // rndVelocity is changed on the shared emitter and not restored; after DrawBeam it stays
        // at (11, 11, 0), which the Beam helper then inherits.
        instance.particlesBeam.rndVelocity = new Vector3(3,3,0);
        for (index = 0; index < numSegments; index++)
        {
            // fraction runs 0, 1/n up to (n-1)/n, so the trail starts at start and stops one step
            // short of end, where the impact burst lands.
            fraction = (float)index / numSegments;
            instance.particlesBeam.transform.position = (start * (1 - fraction)) + (end * fraction);
            instance.particlesBeam.Emit(1);
        }
        Beam beam = Instantiate(instance.prefabBeam) as Beam;
        beam.Setup(start, end);

        instance.particlesBeam.rndVelocity = new Vector3(11,11,0);
        instance.particlesBeam.transform.position = end;
        instance.particlesBeam.Emit(25);
    }

    /// <summary>
    /// Twenty empty slots, one per scene index. SaveLevelData writes levelData[levelNum] without a
    /// bounds check, so it needs levelNum below 20, while the Adjust methods skip restoring for
    /// higher indices.
    /// </summary>
    public static void ResetLevelData()
    {
        levelData = new List<LevelData>();
        for (int i = 0; i < 20; i++)
        {
            levelData.Add(new LevelData());
        }
    }

    /// <summary>
    /// Replaces the current level's slot with a snapshot of every registered character and prop:
    /// GameObject name, dead flag, position and Euler angles. Each transition calls it while
    /// levelNum still names the level being left.
    /// </summary>
    static void SaveLevelData()
    {
        levelData[levelNum] = new LevelData();
        for(int i = 0; i < characters.Count; i++)
        {
            levelData[levelNum].characters.Add(new LevelObject(characters[i].gameObject.name, characters[i].dead, characters[i].transform.position, characters[i].transform.eulerAngles));
        }
        for(int i = 0; i < props.Count; i++)
        {
            levelData[levelNum].props.Add(new LevelObject(props[i].gameObject.name, props[i].dead, props[i].transform.position, props[i].transform.eulerAngles));
        }
    } 

    /// <summary>
    /// Reloads the current scene with resetLevel true: saved data for it stays in levelData but
    /// AddCharacter and AddProp ignore it, and nothing is saved first.
    /// </summary>
    public static void ResetLevel()
    {
        resetLevel = true;
           
        Application.LoadLevel( levelNum );
    }
    
    /// <summary>
    /// Saves the current level, then loads prevLevel with the player entering on the positive side;
    /// a negative prevLevel returns false with no save and no load.
    /// </summary>
    public static bool PreviousLevel()
    {
        if (instance.prevLevel >= 0)
        {
            SaveLevelData();
            levelNum = instance.prevLevel;
            // 1 places the player at x 76 in the scene being loaded.
            playerStartSide = 1.0f;
        }
        else
        {
            return false;
        }

        // Cleared before LoadLevel so the next scene's objects are restored from that scene's
        // saved slot.
        resetLevel = false;
           
        Application.LoadLevel( levelNum );
        return true;
    }
    
    /// <summary>
    /// Same steps as PreviousLevel but targeting nextLevel, with the player entering at x -76.
    /// </summary>
    public static bool NextLevel()
    {
        if (instance.nextLevel >= 0)
        {
            SaveLevelData();
            levelNum = instance.nextLevel;
            playerStartSide = -1.0f;
        }
        else
        {
            return false;
        }

        resetLevel = false;
           
        Application.LoadLevel( levelNum );
        return true;
    }
    
    /// <summary>
    /// Same steps as NextLevel but targeting elevatorLevel; the player also enters at x -76.
    /// </summary>
    public static bool ElevatorLevel()
    {
        if (instance.elevatorLevel >= 0)
        {
            SaveLevelData();
            levelNum = instance.elevatorLevel;
            playerStartSide = -1.0f;
        }
        else
        {
            return false;
        }

        resetLevel = false;
           
        Application.LoadLevel( levelNum );
        return true;
    }
    
    /// <summary>
    /// Unlike the exit methods, num is not checked and playerStartSide keeps whatever value it
    /// already had.
    /// </summary>
    public static void GotoLevel(int num)
    {
        SaveLevelData();

        levelNum = num;
        resetLevel = false;
           
        Application.LoadLevel( levelNum );
    }

    /// <summary>
    /// Each non-evil character becomes Player.playerCharacter, so the last one registered wins. It
    /// is always placed at (playerStartSide × 76, -14, 0) and never restored from saved data.
    /// </summary>
    public static void AddCharacter(Character character)
    {
        characters.Add(character);
        
        if (!character.evil)
        {
            Player.playerCharacter = character;
            character.transform.position = new Vector3(playerStartSide * 76, -14, 0);
        }
        else
        {
            // Only evil characters count toward enemyCount, and only they are restored from the
            // snapshot.
            enemyCount++;
            
            if (!resetLevel)
            {
                instance.AdjustCharacterToSavedData(character);
            }
        }
    }

    /// <summary>
    /// Lowers enemyCount for evil characters; the character stays in the characters list until
    /// RemoveCharacter is called.
    /// </summary>
    public static void CharacterDeath(Character character)
    {
        if (character.evil)
        {
            enemyCount--;
            // With <= the trap switch-off runs again on any evil death after the count has reached
            // zero, not just on the one that brings it there.
            if (enemyCount <= 0)
            {
                // FindObjectsOfType scans the whole scene, so this happens only when the enemies
                // have run out rather than on every death.
                Trap[] traps = FindObjectsOfType(typeof(Trap)) as Trap[];
                for (int i = 0; i < traps.Length; i++)
                {
                    if (traps[i].enableIfNoEnemies)
                    {
                        traps[i].Switch(false);
                    }
                }
            }
        }
        else
        {
            // Any non-evil death fails the level; Update turns this into the fail screen after
            // failCountDown.
            failed = true;
        }
    }
    
    /// <summary>
    /// Evil characters whose x lies within 50 of position get an Investigate message, and y is
    /// ignored: with position.x 100, one at x 140 is told and one at x 160 is not.
    /// DontRequireReceiver lets characters without a handler pass silently.
    /// </summary>
    public static void SendAIToInvestigate(Vector3 position)
    {
        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i].evil)
            {
                if (Mathf.Abs(characters[i].transform.position.x - position.x) < 50)
                {
                    characters[i].SendMessage("Investigate", position, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    /// <summary>
    /// Leaves enemyCount unchanged; only CharacterDeath lowers it.
    /// </summary>
    public static void RemoveCharacter(Character character)
    {
        characters.Remove(character);
    }
    
    /// <summary>
    /// Registers the prop and, after a level transition, restores it from the saved slot of this
    /// level.
    /// </summary>
    public static void AddProp(Prop prop)
    {
        props.Add(prop);
        
        if (!resetLevel)
        {
            instance.AdjustPropToSavedData(prop);
        }
    }
    
    public static void RemoveProp(Prop prop)
    {
        props.Remove(prop);
    }

    /// <summary>
    /// Matches saved entries by GameObject name. The loop does not stop at the first match, so when
    /// several entries share a name the last one wins and every character with that name receives
    /// it. With no match the character keeps its placement from the scene.
    /// </summary>
    void AdjustCharacterToSavedData(Character character)
    {
        // Guards a levelNum past the end of levelData, where there is no slot to read.
        if (levelData.Count > levelNum)
        {
            for(int i = 0; i < levelData[levelNum].characters.Count; i++)
            {
                if (levelData[levelNum].characters[i].name == character.gameObject.name)
                {
                    character.transform.position = levelData[levelNum].characters[i].position;
                    character.transform.eulerAngles = levelData[levelNum].characters[i].rotation;
                    character.dead = levelData[levelNum].characters[i].dead;
                }
            }
        }
    }

    /// <summary>
    /// The same name-matching restore as for characters, with the same last-match-wins rule, plus a
    /// log line for each entry compared.
    /// </summary>
    void AdjustPropToSavedData(Prop prop)
    {
        Debug.Log ("adjust prop " + prop.gameObject.name);
        if (levelData.Count > levelNum)
        {
            Debug.Log ("level data! " + levelData[levelNum].props.Count);
            for(int i = 0; i < levelData[levelNum].props.Count; i++)
            {
                Debug.Log ("adjust PROP " + levelData[levelNum].props[i].name);
                if (levelData[levelNum].props[i].name == prop.gameObject.name)
                {
                    prop.transform.position = levelData[levelNum].props[i].position;
                    prop.transform.eulerAngles = levelData[levelNum].props[i].rotation;
                    prop.dead = levelData[levelNum].props[i].dead;
                }
            }
        }
    }

    /// <summary>
    /// Pushes every registered prop within reach by sending Knock with its offset from the blast
    /// centre multiplied by force.
    /// </summary>
    public static void Blast(Vector3 pos, float magnitude, float force)
    {
        // The squared radius is magnitude²/100, so the radius is magnitude/10 capped at 50:
        // magnitude 400 gives 1600 (radius 40), and magnitude 600 would give 3600 and is clamped
        // to 2500.
        float radiusSquared = Mathf.Clamp( (magnitude * magnitude) / ( 100.0f ), 0.0f, 2500.0f);
        
        for (int i = 0; i < props.Count; i++)
        {
            Vector3 direction = props[i].transform.position - pos;
            
            // Comparing squared lengths avoids a square root per prop.
            float distanceSquared = direction.sqrMagnitude;
            
            if (distanceSquared < radiusSquared)
            {
                // direction is not normalised, so a prop farther from the centre but still inside
                // the radius gets a larger push vector; characters are not in props and are not
                // knocked.
                props[i].SendMessage("Knock", direction * force);
            }
        }
    }
    
    /// <summary>
    /// Plays the effect for one impact type: each branch moves shared emitters to pos, emits fixed
    /// or magnitude-based counts and plays a sound. ExplosionType values without a branch do
    /// nothing.
    /// </summary>
    public static void Explosion(Vector3 pos, float magnitude, ExplosionType type)
    {
        // Ship deaths scale with magnitude: debris, smoke and bubbles grow with it, and props are
        // knocked with a force of ten times the magnitude.
        if (type == ExplosionType.GoodShip || type == ExplosionType.EvilShip)
        {
            // Random start angle in [0, π) from which the debris are spaced evenly.
            float circleStart = UnityEngine.Random.value * Mathf.PI;
            int numDebri = UnityEngine.Random.Range(2, 3);

            // Extra debris: one more when magnitude is above 300 up to 600, two more above 600.
            if (magnitude > 300)
            {
                if (magnitude > 600)
                {
                    numDebri += 2;
                }
                else
                {
                    numDebri += 1;
                }
            }

            for (int i = 0; i < numDebri; i++)
            {
                // Debris angles step by Math.PI2 / numDebri from circleStart.
                Vector3 point = Math.Point3OnCircle(circleStart + (Math.PI2 / numDebri) * i, 2);

                GameObject debri;
                
                if (type == ExplosionType.GoodShip)
                {
                    if (UnityEngine.Random.value < 0.5f)
                    {
                        // The spawn offset is point scaled by a random factor of up to 2, so
                        // debris start scattered between pos and twice point's offset.
                        debri = Instantiate(instance.prefabDebriGoodShip1, pos + (point * UnityEngine.Random.value * 2), Quaternion.identity) as GameObject;
                    }
                    else
                    {
                        debri = Instantiate(instance.prefabDebriGoodShip2, pos + (point * UnityEngine.Random.value * 2), Quaternion.identity) as GameObject;
                    }
                }
                else
                {
                    if (UnityEngine.Random.value < 0.5f)
                    {
                        debri = Instantiate(instance.prefabDebriEvilShip1, pos + (point * UnityEngine.Random.value * 2), Quaternion.identity) as GameObject;
                    }
                    else
                    {
                        debri = Instantiate(instance.prefabDebriEvilShip2, pos + (point * UnityEngine.Random.value * 2), Quaternion.identity) as GameObject;
                    }
                }
                
                // Setup gets the unscaled point; each debris prefab needs a receiver for it.
                debri.SendMessage("Setup", point);
            }

            instance.particlesBubblesBig.transform.position = pos;
            // With magnitude 480 these give 30 big bubbles, 48 smoke particles and 40 small
            // bubbles; magnitudes below 10 emit no smoke at all.
            instance.particlesBubblesBig.Emit((int)(magnitude / 16));

            instance.particlesSmoke.transform.position = pos;
            instance.particlesSmoke.Emit((int)(magnitude / 10));

            instance.particlesBubbles.transform.position = pos;
            instance.particlesBubbles.Emit((int)(magnitude / 12));
            
            // Magnitude 480 reaches radius 48 and pushes with force 4800.
            Map.Blast(pos, magnitude, magnitude * 10);
            
            // Unity's integer Random.Range excludes the upper bound, so this gives 2 or 3 wisps,
            // plus 3 more above magnitude 500.
            int numWisps = UnityEngine.Random.Range(2, 4);
            
            if (magnitude > 500)
            {
                numWisps += 3;
            }
            
            // Offsets the wisps by a half turn from the debris start angle, so wisps do not line
            // up with the debris.
            circleStart += Mathf.PI;
            for (int i = 0; i < numWisps; i++)
            {
                // Wisps use their own spacing, dividing by numWisps rather than numDebri.
                Vector3 wispPoint = Math.Point3OnCircle(circleStart + (Math.PI2 / numWisps) * i, 2);

                GameObject wisp = Instantiate(instance.prefabExplosionWisp, pos + (wispPoint * UnityEngine.Random.value * 2), Quaternion.identity) as GameObject;
                wisp.SendMessage("Setup", wispPoint);
            }

            Sound.PlaySound(SoundType.Explode, 0.6f);
        }
        else if (type == ExplosionType.Laser)
        {
            // Laser hits: a small fixed electric burst with smoke puffs and a hit sound, and no
            // knockback.
            instance.particlesElectric.transform.position = pos;
            instance.particlesElectric.Emit(12);

            instance.particlesElectricSpray.transform.position = pos;
            instance.particlesElectricSpray.Emit(6);
            
            instance.particlesSmokePuffs.transform.position = pos;
            instance.particlesSmokePuffs.Emit(24);
            
            Sound.PlaySound(SoundType.Hit, 0.2f);
        }
        else if (type == ExplosionType.LaserBig)
        {
            // Differs from Laser only by 36 spray particles instead of 6 and 0.3 passed to
            // PlaySound instead of 0.2.
            instance.particlesElectric.transform.position = pos;
            instance.particlesElectric.Emit(12);

            instance.particlesElectricSpray.transform.position = pos;
            instance.particlesElectricSpray.Emit(36);
            
            instance.particlesSmokePuffs.transform.position = pos;
            instance.particlesSmokePuffs.Emit(24);
            
            Sound.PlaySound(SoundType.Hit, 0.3f);
        }
        else if (type == ExplosionType.Missle)
        {
            // Missile hits use the plasma emitters and also apply no knockback.
            instance.particlesPlasma.transform.position = pos;
            instance.particlesPlasma.Emit(12);
            
            instance.particlesPlasmaSpray.transform.position = pos;
            instance.particlesPlasmaSpray.Emit(12);
            
            instance.particlesSmokePuffs.transform.position = pos;
            instance.particlesSmokePuffs.Emit(32);
            
            Sound.PlaySound(SoundType.Hit, 0.4f);
        }
        else if (type == ExplosionType.PhotonTorpedo)
        {
            // Knocks props with a fixed blast, radius 40 and force 4000, no matter what magnitude
            // was passed.
            instance.particlesPlasma.transform.position = pos;
            instance.particlesPlasma.Emit(12);
            
            instance.particlesPlasmaSpray.transform.position = pos;
            instance.particlesPlasmaSpray.Emit(32);
            
            instance.particlesSmokePuffs.transform.position = pos;
            instance.particlesSmokePuffs.Emit(32);
            
            instance.particlesBubblesBig.transform.position = pos;
            instance.particlesBubblesBig.Emit(6);
            
            Map.Blast(pos, 400, 4000);

            Sound.PlaySound(SoundType.Explode, 0.4f);
        }
        else if (type == ExplosionType.DeathStar)
        {
            // Ignores magnitude, spawns no debris or wisps and knocks nothing.
            instance.particlesSparks.transform.position = pos;
            instance.particlesSparks.Emit(32);

            instance.particlesBubblesBig.transform.position = pos;
            instance.particlesBubblesBig.Emit(40);

            instance.particlesPlasmaSpray.transform.position = pos;
            instance.particlesPlasmaSpray.Emit(60);

            Sound.PlaySound(SoundType.Explode, 1.1f);
        }
    }

    /// <summary>
    /// Like every helper below, moves one shared emitter to pos and emits there; float amounts are
    /// truncated toward zero by the cast, so 2.9 emits 2.
    /// </summary>
    public static void Sparks(Vector3 pos, float amount)
    {
        instance.particlesSparks.transform.position = pos;
        instance.particlesSparks.Emit( (int)amount );
    }

    /// <summary>
    /// Emits with whatever rndVelocity DrawBeam last left on this emitter.
    /// </summary>
    public static void Beam(Vector3 pos, float amount)
    {
        instance.particlesBeam.transform.position = pos;
        instance.particlesBeam.Emit( (int)amount );
    }
    
    public static void FireSparks(Vector3 pos, float amount)
    {
        instance.particlesPlasma.transform.position = pos;
        instance.particlesPlasma.Emit( (int)amount );
    }
    
    public static void Smoke(Vector3 pos, float amount)
    {
        instance.particlesSmokePuffs.transform.position = pos;
        instance.particlesSmokePuffs.Emit( (int)amount );
    }
    
    public static void SmokeBig(Vector3 pos, float amount)
    {
        instance.particlesSmoke.transform.position = pos;
        instance.particlesSmoke.Emit( (int)amount );
    }
    
    public static void Particles(Vector3 pos, float amount)
    {
        instance.particlesPlasmaSpray.transform.position = pos;
        instance.particlesPlasmaSpray.Emit( (int)amount );
    }

    public static void Electric(Vector3 pos, float amount)
    {
        instance.particlesElectric.transform.position = pos;
        instance.particlesElectric.Emit( (int)amount );
    }
    
    /// <summary>
    /// The int overloads pass amount through unchanged.
    /// </summary>
    public static void Warp(Vector3 pos, int amount)
    {
        instance.particlesWarp.transform.position = pos;
        instance.particlesWarp.Emit( amount );
    }

    public static void Blood(Vector3 pos, int amount)
    {
        instance.particlesWarp.transform.position = pos;
        instance.particlesWarp.Emit( amount );
    }

    public static void BloodPixels(Vector3 pos, int amount)
    {
        instance.particlesBloodPixel.transform.position = pos;
        instance.particlesBloodPixel.Emit( amount );
    }
    
    public static void WarpSparks(Vector3 pos, int amount)
    {
        instance.particlesWarpSparks.transform.position = pos;
        instance.particlesWarpSparks.Emit( amount );
    }
    
    public static void Bubbles(Vector3 pos, int amount)
    {
        instance.particlesBubbles.transform.position = pos;
        instance.particlesBubbles.Emit( amount );
    }
    
    public static void BubblesBig(Vector3 pos, int amount)
    {
        instance.particlesBubblesBig.transform.position = pos;
        instance.particlesBubblesBig.Emit( amount );
    }
    
    /// <summary>
    /// Instantiates the prefab for type at pos with no rotation, sends Setup, then plays a warp
    /// burst that grows with the ship, from 14 for an Axis fighter to 70 for the Deathstar.
    /// ShipType values without a branch spawn nothing.
    /// </summary>
    public static void SpawnShip(ShipType type, Vector3 pos)
    {
        if (type == ShipType.AlliedBattleShip)
        {
            GameObject ship = Instantiate(instance.prefabShipAlliedBattleShip, pos, Quaternion.identity) as GameObject;
            ship.SendMessage("Setup");
            Map.Warp(pos, 30);
        }
        else if (type == ShipType.AlliedMissileCarrier)
        {
            // AlliedMissileCarrier spawns from the bomber prefab.
            GameObject ship = Instantiate(instance.prefabShipAlliedBomber, pos, Quaternion.identity) as GameObject;
            ship.SendMessage("Setup");
            Map.Warp(pos, 20);
        }
        else if (type == ShipType.AlliedGunShip)
        {
            GameObject ship = Instantiate(instance.prefabShipAlliedGunShip, pos, Quaternion.identity) as GameObject;
            ship.SendMessage("Setup");
            Map.Warp(pos, 20);
        }
        else if (type == ShipType.AlliedFighter)
        {
            GameObject ship = Instantiate(instance.prefabShipAlliedFighter, pos, Quaternion.identity) as GameObject;
            ship.SendMessage("Setup");
            Map.Warp(pos, 15);
        }
        else if (type == ShipType.AxisFighter)
        {
            GameObject ship = Instantiate(instance.prefabShipAxisFighter, pos, Quaternion.identity) as GameObject;
            ship.SendMessage("Setup");
            Map.Warp(pos, 14);
        }
        else if (type == ShipType.AxisGunShip)
        {
            GameObject ship = Instantiate(instance.prefabShipAxisGunShip, pos, Quaternion.identity) as GameObject;
            ship.SendMessage("Setup");
            Map.Warp(pos, 20);
        }
        else if (type == ShipType.AxisBomber)
        {
            GameObject ship = Instantiate(instance.prefabShipAxisBomber, pos, Quaternion.identity) as GameObject;
            ship.SendMessage("Setup");
            Map.Warp(pos, 20);
        }
        else if (type == ShipType.AxisBigBomber)
        {
            GameObject ship = Instantiate(instance.prefabShipAxisBigBomber, pos, Quaternion.identity) as GameObject;
            ship.SendMessage("Setup");
            Map.Warp(pos, 27);
        }
        else if (type == ShipType.AxisBattleShip)
        {
            GameObject ship = Instantiate(instance.prefabShipAxisBattleShip, pos, Quaternion.identity) as GameObject;
            ship.SendMessage("Setup");
            Map.Warp(pos, 32);
        }
        else if (type == ShipType.AxisBattleFortress)
        {
            GameObject ship = Instantiate(instance.prefabShipAxisBattleFortress, pos, Quaternion.identity) as GameObject;
            ship.SendMessage("Setup");
            Map.Warp(pos, 50);
        }
        else if (type == ShipType.AxisDeathstar)
        {
            GameObject ship = Instantiate(instance.prefabShipAxisDeathstar, pos, Quaternion.identity) as GameObject;
            ship.SendMessage("Setup");
            Map.Warp(pos, 70);
        }
    }
    
    /// <summary>
    /// Spawns a wave around pos chosen by danger band: one band per whole number up to 9, a shared
    /// band for 10 and 11, and the last band for 12 and above. Negative danger falls into the first
    /// band, and every band ends with the same sound.
    /// </summary>
    void SpawnEnemies(int danger, Vector3 pos)
    {
        // Attack Biggies
        if (danger < 1)
        {
            // fighters

            float x = UnityEngine.Random.value * 6;
            // x + z is always 6. The two-argument Vector3 constructor sets z to 0, so the local z
            // becomes the y offset; with x 2 the ships sit at (2, 4) and (-4, -2).
            float z = 6 - x;
            
            Map.SpawnShip(ShipType.AxisFighter, pos + new Vector3(x,z));
            Map.SpawnShip(ShipType.AxisFighter, pos + new Vector3(-z,-x));
        }
        else if (danger < 2)
        {
            // fighters
            
            float x = UnityEngine.Random.value * 7;
            // x now reaches 7, so z can go negative: x 6.5 gives ships at (6.5, -0.5), (0.5, -6.5)
            // and (-0.5, 6.5).
            float z = 6 - x;
            
            Map.SpawnShip(ShipType.AxisFighter, pos + new Vector3(x, z));
            Map.SpawnShip(ShipType.AxisFighter, pos + new Vector3(-z, -x));
            Map.SpawnShip(ShipType.AxisFighter, pos + new Vector3(z, x));
        }
        else if (danger < 3)
        {
            // The same three-point layout with gunships, x up to 8.
            float x = UnityEngine.Random.value * 8;
            float z = 6 - x;
            
            Map.SpawnShip(ShipType.AxisGunShip, pos + new Vector3(x, z));
            Map.SpawnShip(ShipType.AxisGunShip, pos + new Vector3(-z, -x));
            Map.SpawnShip(ShipType.AxisGunShip, pos + new Vector3(z, x));
        }
        else if (danger < 4)
        {
            // The three earlier points plus (-x, -z), holding a bomber, a big bomber and two
            // fighters.
            float x = UnityEngine.Random.value * 9;
            float z = 6 - x;
            
            Map.SpawnShip(ShipType.AxisBomber, pos + new Vector3(x, z));
            Map.SpawnShip(ShipType.AxisBigBomber, pos + new Vector3(-z, -x));
            Map.SpawnShip(ShipType.AxisFighter, pos + new Vector3(z, x));
            Map.SpawnShip(ShipType.AxisFighter, pos + new Vector3(-x, -z));
        }
        else if (danger < 5)
        {
            // Random base angle a; ships sit at a plus 0.2 steps of Math.PI2, all with 12 as the
            // second argument to Math.Point3OnCircle, and the battleship takes the 0.4 slot.
            float a = Math.PI2 * UnityEngine.Random.value;

            // biggies

            Vector3 p = Math.Point3OnCircle(a, 12);
            Map.SpawnShip(ShipType.AxisFighter, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.2f), 12);
            Map.SpawnShip(ShipType.AxisFighter, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.4f), 12);
            Map.SpawnShip(ShipType.AxisBattleShip, pos + p);

            p = Math.Point3OnCircle(a + (Math.PI2 * 0.6f), 12);
            Map.SpawnShip(ShipType.AxisFighter, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.8f), 12);
            Map.SpawnShip(ShipType.AxisFighter, pos + p);
        }
        else if (danger < 6)
        {
            // Three battleships at 0, 0.33 and 0.7 of Math.PI2 from a, so the gaps between them
            // are unequal.
            float a = Math.PI2 * UnityEngine.Random.value;

            // biggies
            Vector3 p = Math.Point3OnCircle(a, 12);
            Map.SpawnShip(ShipType.AxisBattleShip, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.33f), 12);
            Map.SpawnShip(ShipType.AxisBattleShip, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.7f), 12);
            Map.SpawnShip(ShipType.AxisBattleShip, pos + p);
        }
        else if (danger < 7)
        {
            // Thirteen ships with 60 as the second argument: fractions step by 0.08 up to 0.8,
            // then 0.86 and 0.94, with a battle fortress at 0.48 and fighters elsewhere.
            float a = Math.PI2 * UnityEngine.Random.value;

            Vector3 p =  Math.Point3OnCircle(a, 60);
            Map.SpawnShip(ShipType.AxisFighter, pos + p);
            
            p =  Math.Point3OnCircle(a + (Math.PI2 * 0.08f), 60);
            Map.SpawnShip(ShipType.AxisFighter, pos + p);
            
            p =  Math.Point3OnCircle(a + (Math.PI2 * 0.16f), 60);
            Map.SpawnShip(ShipType.AxisFighter, pos + p);
            
            p =  Math.Point3OnCircle(a + (Math.PI2 * 0.24f), 60);
            Map.SpawnShip(ShipType.AxisFighter, pos + p);
            
            p =  Math.Point3OnCircle(a + (Math.PI2 * 0.32f), 60);
            Map.SpawnShip(ShipType.AxisFighter, pos + p);
            
            p =  Math.Point3OnCircle(a + (Math.PI2 * 0.4f), 60);
            Map.SpawnShip(ShipType.AxisFighter, pos + p);
            
            p =  Math.Point3OnCircle(a + (Math.PI2 * 0.48f), 60);
            Map.SpawnShip(ShipType.AxisBattleFortress, pos + p);
            
            p =  Math.Point3OnCircle(a + (Math.PI2 * 0.56f), 60);
            Map.SpawnShip(ShipType.AxisFighter, pos + p);
            
            p =  Math.Point3OnCircle(a + (Math.PI2 * 0.64f), 60);
            Map.SpawnShip(ShipType.AxisFighter, pos + p);

            p =  Math.Point3OnCircle(a + (Math.PI2 * 0.72f), 60);
            Map.SpawnShip(ShipType.AxisFighter, pos + p);
            
            p =  Math.Point3OnCircle(a + (Math.PI2 * 0.8f), 60);
            Map.SpawnShip(ShipType.AxisFighter, pos + p);

            p =  Math.Point3OnCircle(a + (Math.PI2 * 0.86f), 60);
            Map.SpawnShip(ShipType.AxisFighter, pos + p);

            p =  Math.Point3OnCircle(a + (Math.PI2 * 0.94f), 60);
            Map.SpawnShip(ShipType.AxisFighter, pos + p);
        }
        else if (danger < 8)
        {
            // A battleship at a and four gunships at 0.2 steps, all with 18 as the second
            // argument.
            float a = Math.PI2 * UnityEngine.Random.value;

            Vector3 p =  Math.Point3OnCircle(a, 18);
            Map.SpawnShip(ShipType.AxisBattleShip, pos + p);
            
            p =  Math.Point3OnCircle(a + (Math.PI2 * 0.2f), 18);
            Map.SpawnShip(ShipType.AxisGunShip, pos + p);

            p =  Math.Point3OnCircle(a + (Math.PI2 * 0.4f), 18);
            Map.SpawnShip(ShipType.AxisGunShip, pos + p);

            p =  Math.Point3OnCircle(a + (Math.PI2 * 0.6f), 18);
            Map.SpawnShip(ShipType.AxisGunShip, pos + p);

            p =  Math.Point3OnCircle(a + (Math.PI2 * 0.8f), 18);
            Map.SpawnShip(ShipType.AxisGunShip, pos + p);
        }
        else if (danger < 9)
        {
            // The first big bomber uses 24 and the rest 36, at eighths of Math.PI2, with the
            // Deathstar at the halfway slot.
            float a = Math.PI2 * UnityEngine.Random.value;

            //bombershit!
            Vector3 p = Math.Point3OnCircle(a, 24);
            Map.SpawnShip(ShipType.AxisBigBomber, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.125f), 36);
            Map.SpawnShip(ShipType.AxisBigBomber, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.25f), 36);
            Map.SpawnShip(ShipType.AxisBigBomber, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.375f), 36);
            Map.SpawnShip(ShipType.AxisBigBomber, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.5f), 36);
            Map.SpawnShip(ShipType.AxisDeathstar, pos + p);

            p = Math.Point3OnCircle(a + (Math.PI2 * 0.625f), 36);
            Map.SpawnShip(ShipType.AxisBigBomber, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.75f), 36);
            Map.SpawnShip(ShipType.AxisBigBomber, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.875f), 36);
            Map.SpawnShip(ShipType.AxisBigBomber, pos + p);

        }
        else if (danger < 10)
        {
            // Four battle fortresses at quarters; the first uses 24 and the others 50.
            float a = Math.PI2 * UnityEngine.Random.value;

            Vector3 p = Math.Point3OnCircle(a, 24);
            Map.SpawnShip(ShipType.AxisBattleFortress, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.25f), 50);
            Map.SpawnShip(ShipType.AxisBattleFortress, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.5f), 50);
            Map.SpawnShip(ShipType.AxisBattleFortress, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.75f), 50);
            Map.SpawnShip(ShipType.AxisBattleFortress, pos + p);
        }
        else if (danger < 12)
        {
            // Danger 10 and 11: thirteen mixed ships on the same fractions as the danger-6 band,
            // with 50 as the second argument.
            float a = Math.PI2 * UnityEngine.Random.value;

            Vector3 p = Math.Point3OnCircle(a, 50);
            Map.SpawnShip(ShipType.AxisBigBomber, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.08f), 50);
            Map.SpawnShip(ShipType.AxisFighter, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.16f), 50);
            Map.SpawnShip(ShipType.AxisBattleShip, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.24f), 50);
            Map.SpawnShip(ShipType.AxisBigBomber, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.32f), 50);
            Map.SpawnShip(ShipType.AxisBattleShip, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.4f), 50);
            Map.SpawnShip(ShipType.AxisBigBomber, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.48f), 50);
            Map.SpawnShip(ShipType.AxisBattleFortress, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.56f), 50);
            Map.SpawnShip(ShipType.AxisBattleFortress, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.64f), 50);
            Map.SpawnShip(ShipType.AxisBattleShip, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.72f), 50);
            Map.SpawnShip(ShipType.AxisFighter, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.8f), 50);
            Map.SpawnShip(ShipType.AxisFighter, pos + p);

            p = Math.Point3OnCircle(a + (Math.PI2 * 0.86f), 50);
            Map.SpawnShip(ShipType.AxisBomber, pos + p);

            p = Math.Point3OnCircle(a + (Math.PI2 * 0.94f), 50);
            Map.SpawnShip(ShipType.AxisBomber, pos + p);
        }
        else
        {
            // Danger 12 and above: the same fractions with 60, a Deathstar at 0.16 and battle
            // fortresses at 0.48 and 0.56.
            float a = Math.PI2 * UnityEngine.Random.value;

            Vector3 p = Math.Point3OnCircle(a, 60);
            Map.SpawnShip(ShipType.AxisBigBomber, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.08f), 60);
            Map.SpawnShip(ShipType.AxisFighter, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.16f), 60);
            Map.SpawnShip(ShipType.AxisDeathstar, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.24f), 60);
            Map.SpawnShip(ShipType.AxisBigBomber, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.32f), 60);
            Map.SpawnShip(ShipType.AxisBattleShip, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.4f), 60);
            Map.SpawnShip(ShipType.AxisBigBomber, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.48f), 60);
            Map.SpawnShip(ShipType.AxisBattleFortress, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.56f), 60);
            Map.SpawnShip(ShipType.AxisBattleFortress, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.64f), 60);
            Map.SpawnShip(ShipType.AxisBattleShip, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.72f), 60);
            Map.SpawnShip(ShipType.AxisFighter, pos + p);
            
            p = Math.Point3OnCircle(a + (Math.PI2 * 0.8f), 60);
            Map.SpawnShip(ShipType.AxisFighter, pos + p);

            p = Math.Point3OnCircle(a + (Math.PI2 * 0.86f), 60);
            Map.SpawnShip(ShipType.AxisBomber, pos + p);

            p = Math.Point3OnCircle(a + (Math.PI2 * 0.94f), 60);
            Map.SpawnShip(ShipType.AxisBomber, pos + p);
        }

        // Plays once per wave, whichever band was spawned.
        Sound.PlaySound(SoundType.Sexy, 0.5f);
    }
}
