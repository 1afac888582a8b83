/*
 * Runs one scene's world through a single Map component. Its Awake stores it in a static instance
 * so that static helpers anywhere can move its particle emitters and spawn its prefabs. It keeps
 * static lists of the props and characters in the scene. When the player moves between levels,
 * those lists are saved into a static table of 20 LevelData slots indexed by scene number. Because
 * static fields outlive Application.LoadLevel, AddCharacter and AddProp can later put
 * re-registered objects back into their saved state by matching GameObject names. Explosion,
 * SpawnShip and SpawnEnemies build effects, ships and enemy formations, and every static call
 * needs Awake to have run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class Map : MonoBehaviour {
	
	/// <summary>
	/// Scene indices that NextLevel and PreviousLevel load. A negative value means there is no
	/// level in that direction, and the call then returns false and changes nothing.
	/// </summary>
	public int nextLevel = 2;
	public int prevLevel = 1;
	/// <summary>
	/// A nonzero value replaces the static playerStartSide in Awake. Zero keeps the side left by
	/// the last level change. The player spawns at x = side * 80.
	/// </summary>
	public float startSide = 0;
	/// <summary>
	/// Update writes to infoText only when this is true, so infoText must be assigned whenever it
	/// is set.
	/// </summary>
	public bool checkFrameRate = false;
	
	// particles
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
	public ParticleEmitter particlesWarpSparks;
	public ParticleEmitter particlesBeam;
	
	/// <summary>
	/// Found by object name in Awake rather than assigned in the inspector.
	/// </summary>
	SpriteManager spriteManagerEntities;
	SpriteManager spriteManagerBlips;
	
	// ships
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
	
	// beam
	public Beam prefabBeam;
	
	// blip
	public GameObject prefabBlip;

	// radar
	public Transform radar;
	
	// debris
	public GameObject prefabDebriGoodShip1;
	public GameObject prefabDebriGoodShip2;
	public GameObject prefabDebriEvilShip1;
	public GameObject prefabDebriEvilShip2;
	
	// explosions
	public GameObject prefabExplosionWisp;
	
	/// <summary>
	/// Rebuilt empty in every Awake, filled through AddCharacter/AddProp and emptied through the
	/// Remove methods. SaveLevelData snapshots whatever they hold at that moment.
	/// </summary>
	public static List<Prop> props;
	public static List<Character> characters;
	
	/// <summary>
	/// The statics below survive scene loads. playerStartSide is a multiplier, -1, 0 or 1, applied
	/// to 80 to give the player's spawn x.
	/// </summary>
	static float playerStartSide = 0;
	/// <summary>
	/// While true, saved snapshots are ignored and objects keep their scene layout. It starts true,
	/// so the first level loaded uses its authored layout.
	/// </summary>
	static bool resetLevel = true;
	/// <summary>
	/// Serves both as the scene index loaded and as the index into levelData, so it has to stay
	/// within 0..19 for SaveLevelData.
	/// </summary>
	static int levelNum = 1;
	/// <summary>
	/// Counts evil characters registered since the last Awake, minus those reported through
	/// CharacterDeath.
	/// </summary>
	public static int enemyCount = 0;
	
	static List<LevelData> levelData;
	
	/// <summary>
	/// The most recent Map to run Awake. Every static effect and spawn method dereferences it.
	/// </summary>
	static Map instance;
	
	/// <summary>
	/// A mask with only bit 15 set, so it selects physics layer 15. It is assigned in Start.
	/// </summary>
	static LayerMask shipsLayer;
	
	public GUIText infoText;
	
	void Awake() {
		Math.SetupLookupTables();
		
		instance = this;
		props = new List<Prop>();
		characters = new List<Character>();
		// Because levelData is static, the table is built only on the first Awake. Later loads
		// keep the saved snapshots unless ResetLevelData is called.
		if (levelData == null) {
			ResetLevelData();
		}
		
		if (startSide != 0) {
			playerStartSide = startSide;
		}
		
		enemyCount = 0;
		
		GameObject go;
		
		// GameObject.Find returns null when no object has this name, and the next line would then
		// throw, so the scene must contain objects with both names.
		go = GameObject.Find("SpriteManagerEntities");
		spriteManagerEntities = go.GetComponent(typeof(SpriteManager)) as SpriteManager;
		
		go = GameObject.Find("SpriteManagerBlips");
		spriteManagerBlips = go.GetComponent(typeof(SpriteManager)) as SpriteManager;
		
		// The emitter is looked up by name only when the inspector left it empty.
		if (particlesBeam == null) {
			go = GameObject.Find("ParticlesBeam");
			particlesBeam = go.GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
		}
		
		
	}
	
	void Start() {
		// Time.timeScale is global and persists across scene loads, so each scene starts at normal
		// speed whatever the previous one set.
		Time.timeScale = 1;
		Sound.AdjustPitch();
		shipsLayer = 1 << 15;
	}

	void Update() {
		if (checkFrameRate) {
			// Shows frames per second of game time. For example, a smoothDeltaTime of 0.02 at
			// timeScale 1 gives round(50 * 1) = 50.
			infoText.text = "framerate " + Mathf.Round((1.0f/Time.smoothDeltaTime)*Time.timeScale);
		}
	}
	
	
	
	/// <summary>
	/// Lays a line of beam particles from start to end, spawns a Beam object over the same span,
	/// then bursts 25 faster particles at the end point.
	/// </summary>
	public static void DrawBeam(Vector3 start, Vector3 end) {
		// Only the horizontal distance counts. A beam 10 units wide gives 30 trail particles,
		// while one less than 1/3 unit wide in x gives none, however long it is vertically.
		int numSegments = (int)(Mathf.Abs(start.x - end.x) * 3.0f);
		// The trail gets a small random velocity. This must be set before the loop, because the
		// burst below raises it to 11.
		instance.particlesBeam.rndVelocity = new Vector3(3, 3, 0);
		for(int i=0; i<numSegments; i++) {
			float fraction = (float)i / numSegments;
			// fraction runs from 0 up to (numSegments-1)/numSegments, so the last trail particle
			// sits just short of end.
			instance.particlesBeam.transform.position = start*(1-fraction) + end*fraction;
			instance.particlesBeam.Emit(1);
		}
		
		// Instantiate with a component prefab returns the component on the new copy, so Setup is
		// called on the clone.
		Beam beam = Instantiate(instance.prefabBeam) as Beam;
		beam.Setup(start, end);
		
		// The emitter keeps rndVelocity 11 after this call, so later Beam() bursts use the wider
		// spread.
		instance.particlesBeam.rndVelocity = new Vector3(11, 11, 0);
		instance.particlesBeam.transform.position = end;
		instance.particlesBeam.Emit(25);
	}


	/// <summary>
	/// Discards every saved snapshot and creates 20 empty slots, so level indices 0..19 are the
	/// only ones that can hold saved data.
	/// </summary>
	public static void ResetLevelData() {
		levelData = new List<LevelData>();
		for(int i=0; i<20; i++) {
			levelData.Add(new LevelData());
		}
	}
	
	/// <summary>
	/// Replaces the slot for the level being left. Callers must run it before levelNum changes, or
	/// the snapshot would be filed under the destination. It stores name, dead flag, position and
	/// Euler angles for every registered character and prop.
	/// </summary>
	static void SaveLevelData() {
		levelData[levelNum] = new LevelData();
		
		for(int i=0; i<characters.Count; i++) {
			levelData[levelNum].characters.Add(
				new LevelObject(
					characters[i].gameObject.name,
					characters[i].dead,
					characters[i].transform.position,
					characters[i].transform.eulerAngles
				)
			);
		}
		
		for(int i=0; i<props.Count; i++) {
			levelData[levelNum].props.Add(
				new LevelObject(
					props[i].gameObject.name,
					props[i].dead,
					props[i].transform.position,
					props[i].transform.eulerAngles
				)
			);
			
		}
		
	}

	/// <summary>
	/// Reloads the current scene with resetLevel set, so AddCharacter and AddProp skip restoring.
	/// The saved snapshot for this level stays in levelData. playerStartSide is unchanged, so the
	/// player respawns on the same side.
	/// </summary>
	public static void ResetLevel() {
		resetLevel = true;
		Application.LoadLevel(levelNum);
	}

	public static bool PreviousLevel() {
		if (instance.prevLevel >= 0) {
			// Runs while instance still points at the scene being left, so the current lists are
			// saved before the load clears them.
			SaveLevelData();
			levelNum = instance.prevLevel;
			// The player enters the previous level at x = 1 * 80 = 80.
			playerStartSide = 1;
		} else {
			return false;
		}
		
		// Cleared so that the destination's objects are restored from any snapshot saved when it
		// was last left.
		resetLevel = false;
		Application.LoadLevel(levelNum);
		
		return true;
	}
	public static bool NextLevel() {
		if (instance.nextLevel >= 0) {
			SaveLevelData();
			levelNum = instance.nextLevel;
			// The player enters the next level at x = -1 * 80 = -80.
			playerStartSide = -1;
		} else {
			return false;
		}
		
		resetLevel = false;
		Application.LoadLevel(levelNum);
		
		return true;
	}
	/// <summary>
	/// Unlike NextLevel and PreviousLevel, this does not check num and does not change
	/// playerStartSide, so the player keeps the last entry side.
	/// </summary>
	public static void GotoLevel(int num) {
		SaveLevelData();
		
		levelNum = num;
		resetLevel = false;
		Application.LoadLevel(levelNum);
	}

	// Restore character position.
	public static void AddCharacter(Character character) {
		characters.Add(character);

		// A non-evil character is taken as the player and is placed at the entry side on every
		// load. Its saved record is never applied.
		if (!character.evil) {
			Player.playerCharacter = character;
			character.transform.position = new Vector3(playerStartSide*80, -14, 0);
		} else {
			// The enemy is counted before any saved data is applied, and the count is not changed
			// by the restored dead flag.
			enemyCount++;
			if (!resetLevel) {
				instance.AdjustCharacterToSavedData(character);
			}
		}
	}

	/// <summary>
	/// Only evil characters change the count. When it drops to zero or below, the whole scene is
	/// searched for Trap components, and each one flagged enableIfNoEnemies is switched off.
	/// </summary>
	public static void CharacterDeath(Character character) {
		if (character.evil) {
			enemyCount--;
			if (enemyCount <= 0) {
				Trap[] traps = FindObjectsOfType(typeof(Trap)) as Trap[];
				for(int i=0; i<traps.Length; i++) {
					if (traps[i].enableIfNoEnemies) {
						traps[i].Switch(false);
					}
				}
			}
		}
	}

	public static void RemoveCharacter(Character character) {
		// Does not touch enemyCount. Only CharacterDeath decrements it.
		characters.Remove(character);
	}

	// restore prop position.
	public static void AddProp(Prop prop) {
		props.Add(prop);
		// Props are restored whenever resetLevel is false, the same rule that applies to enemies.
		if (!resetLevel) {
			instance.AdjustPropToSavedData(prop);
		}
	}
	public static void RemoveProp(Prop prop) {
		props.Remove(prop);
	}

	/// <summary>
	/// Finds saved records by GameObject name and copies their position, rotation and dead flag.
	/// The loop does not stop at the first hit, so with duplicate names the last matching record
	/// wins. With no match, the scene layout is kept.
	/// </summary>
	void AdjustCharacterToSavedData(Character character) {
		if (levelData.Count > levelNum) {
			for(int i=0; i<levelData[levelNum].characters.Count; i++) {
				if (levelData[levelNum].characters[i].name == character.gameObject.name) {
					character.transform.position = levelData[levelNum].characters[i].position;
					character.transform.eulerAngles = levelData[levelNum].characters[i].rotation;
					character.dead = levelData[levelNum].characters[i].dead;
				}
			}
		}
	}
	
	/// <summary>
	/// Works the same way as AdjustCharacterToSavedData but reads the props list of the snapshot,
	/// logging each record it compares.
	/// </summary>
	void AdjustPropToSavedData(Prop prop) {
		Debug.Log("adjust prop " + prop.gameObject.name);
		if (levelData.Count > levelNum) {
			Debug.Log("level data! " + levelData[levelNum].props.Count);
			for(int i=0; i<levelData[levelNum].props.Count; i++) {
				Debug.Log("adjust PROP " + levelData[levelNum].props[i].name);
				if (levelData[levelNum].props[i].name == prop.gameObject.name) {
					prop.transform.position = levelData[levelNum].props[i].position;
					prop.transform.eulerAngles = levelData[levelNum].props[i].rotation;
					prop.dead = levelData[levelNum].props[i].dead;
				}
			}
		}
	}
	
	/// <summary>
	/// Sends "Knock" to every registered prop within the radius. Characters are not affected.
	/// </summary>
	public static void Blast(Vector3 pos, float magnitude, float force) {
		
		// radiusSquared is a squared distance compared with sqrMagnitude. Magnitude 300 gives 900, a
		// radius of 30; the clamp at 2500 caps the radius at 50, reached from magnitude 500 up.
		float radiusSquared = Mathf.Clamp(magnitude*magnitude/100, 0, 2500);
		
		for(int i=0; i<props.Count; i++) {
			Vector3 offset = props[i].transform.position - pos;
			
			float distanceSquared = offset.sqrMagnitude;
			
			if (distanceSquared < radiusSquared) {
				// The push grows with distance from the centre. With force 1000, a prop at offset
				// (3,4,0) receives (3000,4000,0), while one exactly at pos receives zero.
				props[i].SendMessage("Knock", offset * force);
			}
		}
	
	}
	
	/// <summary>
	/// Builds the visual, physical and sound effect for a hit or destruction, chosen by type. Any
	/// type not handled below does nothing.
	/// </summary>
	public static void Explosion(Vector3 pos, float magnitude, ExplosionType type) {
		
		if (type == ExplosionType.GoodShip || type == ExplosionType.EvilShip) {
			
			float startA = Random.value * Mathf.PI;
			// The integer overload of Random.Range excludes its upper bound, so this is always 2.
			int numDebri = Random.Range(2, 3);
			// Debris count by size: magnitude 300 or less gives 2, 301 to 600 gives 3, and above
			// 600 gives 4.
			if (magnitude > 300) {
				if (magnitude > 600) {
					numDebri += 2;
				} else {
					numDebri += 1;
				}
			}
			
			for(int i=0; i<numDebri; i++) {
				// Pieces are spread evenly around the circle, 2π/numDebri apart from a random start
				// angle.
				Vector3 point = Math.Point3OnCircle(startA + Math.PI2/numDebri*i, 2);
				GameObject debri;
				
				if (type == ExplosionType.GoodShip) {
					// Each piece independently picks one of the two prefabs for its side, with
					// even odds.
					if (Random.value < 0.5f) {
						// Each piece spawns at a random fraction of up to twice the point's offset
						// along its own direction from pos.
						debri = Instantiate(instance.prefabDebriGoodShip1, pos + point*Random.value*2, Quaternion.identity) as GameObject;
					} else {
						debri = Instantiate(instance.prefabDebriGoodShip2, pos + point*Random.value*2, Quaternion.identity) as GameObject;
					}
				} else {
					if (Random.value < 0.5f) {
						debri = Instantiate(instance.prefabDebriEvilShip1, pos + point*Random.value*2, Quaternion.identity) as GameObject;
					} else {
						debri = Instantiate(instance.prefabDebriEvilShip2, pos + point*Random.value*2, Quaternion.identity) as GameObject;
					}
				}
				
				// The same direction used for placement is passed to the debris so it can set
				// itself up from it.
				debri.SendMessage("Setup", point);
			}
			
			instance.particlesBubblesBig.transform.position = pos;
			// Particle counts scale with magnitude and are truncated. For example, magnitude 320
			// gives 20 big bubbles, 32 smoke and 26 bubbles.
			instance.particlesBubblesBig.Emit((int)(magnitude / 16));
			
			instance.particlesSmoke.transform.position = pos;
			instance.particlesSmoke.Emit((int)(magnitude / 10));
			
			instance.particlesBubbles.transform.position = pos;
			instance.particlesBubbles.Emit((int)(magnitude / 12));

			// The knock force is ten times the magnitude. The radius follows from magnitude as
			// traced in Blast.
			Blast(pos, magnitude, magnitude * 10);

			// Random.Range(2, 4) yields 2 or 3 wisps, and 3 more are added above magnitude 500.
			int numWisps = Random.Range(2, 4);
  			
			if (magnitude > 500) {
				numWisps += 3;
			}
			// The wisps turn half a circle from the debris on top of their even spacing.
			startA += Mathf.PI;
			for(int i=0; i<numWisps; i++) {
				Vector3 wispPoint = Math.Point3OnCircle(startA + Math.PI2/numWisps*i, 2);
				GameObject wisp;
				wisp = Instantiate(instance.prefabExplosionWisp, pos + wispPoint*Random.value*2, Quaternion.identity) as GameObject;
				wisp.SendMessage("Setup", wispPoint);
				
			}
			
			Sound.PlaySound(SoundType.Explode, 0.6f);
		} else if (type == ExplosionType.Laser) {
			instance.particlesElectric.transform.position = pos;
			instance.particlesElectric.Emit(12);
			
			instance.particlesElectricSpray.transform.position = pos;
			instance.particlesElectricSpray.Emit(6);
			
			instance.particlesSmokePuffs.transform.position = pos;
			instance.particlesSmokePuffs.Emit(24);
			Sound.PlaySound(SoundType.Hit, 0.2f);
			
		} else if (type == ExplosionType.LaserBig) {
			instance.particlesElectric.transform.position = pos;
			instance.particlesElectric.Emit(12);
			
			instance.particlesElectricSpray.transform.position = pos;
			instance.particlesElectricSpray.Emit(36);
			
			instance.particlesSmokePuffs.transform.position = pos;
			instance.particlesSmokePuffs.Emit(24);
			Sound.PlaySound(SoundType.Hit, 0.3f);
			
		} else if (type == ExplosionType.Missle) {
			instance.particlesPlasma.transform.position = pos;
			instance.particlesPlasma.Emit(12);
			
			instance.particlesPlasmaSpray.transform.position = pos;
			instance.particlesPlasmaSpray.Emit(12);
			
			instance.particlesSmokePuffs.transform.position = pos;
			instance.particlesSmokePuffs.Emit(32);
			Sound.PlaySound(SoundType.Hit, 0.4f);
			
		} else if (type == ExplosionType.PhotonTorpedo) {
			instance.particlesPlasma.transform.position = pos;
			instance.particlesPlasma.Emit(12);
			
			instance.particlesPlasmaSpray.transform.position = pos;
			instance.particlesPlasmaSpray.Emit(32);
			
			instance.particlesSmokePuffs.transform.position = pos;
			instance.particlesSmokePuffs.Emit(32);
			
			instance.particlesBubblesBig.transform.position = pos;
			instance.particlesBubblesBig.Emit(6);
			
			// Magnitude 400 gives radiusSquared 1600, a radius of 40, with force 4000 applied to
			// each prop's offset.
			Blast(pos, 400, 4000);
			
			Sound.PlaySound(SoundType.Explode, 0.4f);
			
		} else if (type == ExplosionType.DeathStar) {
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
	/// The float amounts in these helpers are truncated, so 2.9 emits 2 particles.
	/// </summary>
	public static void Sparks(Vector3 pos, float amount) {
		instance.particlesSparks.transform.position = pos;
		instance.particlesSparks.Emit((int)amount);
	}
	
	/// <summary>
	/// Reuses the beam emitter, so its spread is whatever rndVelocity the last DrawBeam left, which
	/// is 11.
	/// </summary>
	public static void Beam(Vector3 pos, float amount) {
		instance.particlesBeam.transform.position = pos;
		instance.particlesBeam.Emit((int)amount);
	}
	public static void FireSparks(Vector3 pos, float amount) {
		instance.particlesPlasma.transform.position = pos;
		instance.particlesPlasma.Emit((int)amount);
	}
	public static void Smoke(Vector3 pos, float amount) {
		instance.particlesSmokePuffs.transform.position = pos;
		instance.particlesSmokePuffs.Emit((int)amount);
	}
	public static void Electric(Vector3 pos, float amount) {
		instance.particlesElectric.transform.position = pos;
		instance.particlesElectric.Emit((int)amount);
	}
	
	public static void Warp(Vector3 pos, int amount) {
		instance.particlesWarp.transform.position = pos;
		instance.particlesWarp.Emit(amount);
	}
	
	public static void WarpSparks(Vector3 pos, int amount) {
		instance.particlesWarpSparks.transform.position = pos;
		instance.particlesWarpSparks.Emit(amount);
	}
	
	public static void Bubbles(Vector3 pos, int amount) {
		instance.particlesBubbles.transform.position = pos;
		instance.particlesBubbles.Emit(amount);
	}

	public static void BubblesBig(Vector3 pos, int amount) {
		instance.particlesBubblesBig.transform.position = pos;
		instance.particlesBubblesBig.Emit(amount);
	}
	
	
	/// <summary>
	/// Instantiates the prefab for the type at pos, sends it "Setup", and emits a warp burst sized
	/// to the ship. A type with no branch here spawns nothing.
	/// </summary>
	public static void SpawnShip(ShipType type, Vector3 pos) {
		
		GameObject ship;
		
		if (type == ShipType.AlliedBattleShip) {
			ship = Instantiate(instance.prefabShipAlliedBattleShip, pos, Quaternion.identity) as GameObject;
			ship.SendMessage("Setup");
			Map.Warp(pos, 30);
		}
		else if (type == ShipType.AlliedMissileCarrier) {
			// AlliedMissileCarrier is built from the allied bomber prefab.
			ship = Instantiate(instance.prefabShipAlliedBomber, pos, Quaternion.identity) as GameObject;
			ship.SendMessage("Setup");
			Map.Warp(pos, 20);
		}
		else if (type == ShipType.AlliedGunShip) {
			ship = Instantiate(instance.prefabShipAlliedGunShip, pos, Quaternion.identity) as GameObject;
			ship.SendMessage("Setup");
			Map.Warp(pos, 20);
		}
		else if (type == ShipType.AlliedFighter) {
			ship = Instantiate(instance.prefabShipAlliedFighter, pos, Quaternion.identity) as GameObject;
			ship.SendMessage("Setup");
			Map.Warp(pos, 15);
		}
		else if (type == ShipType.AxisFighter) {
			ship = Instantiate(instance.prefabShipAxisFighter, pos, Quaternion.identity) as GameObject;
			ship.SendMessage("Setup");
			Map.Warp(pos, 14);
		}
		else if (type == ShipType.AxisGunShip) {
			ship = Instantiate(instance.prefabShipAxisGunShip, pos, Quaternion.identity) as GameObject;
			ship.SendMessage("Setup");
			Map.Warp(pos, 20);
		}
		else if (type == ShipType.AxisBomber) {
			ship = Instantiate(instance.prefabShipAxisBomber, pos, Quaternion.identity) as GameObject;
			ship.SendMessage("Setup");
			Map.Warp(pos, 20);
		}
		else if (type == ShipType.AxisBigBomber) {
			ship = Instantiate(instance.prefabShipAxisBigBomber, pos, Quaternion.identity) as GameObject;
			ship.SendMessage("Setup");
			Map.Warp(pos, 27);
		}
		else if (type == ShipType.AxisBattleShip) {
			ship = Instantiate(instance.prefabShipAxisBattleShip, pos, Quaternion.identity) as GameObject;
			ship.SendMessage("Setup");
			Map.Warp(pos, 32);
		}
		else if (type == ShipType.AxisBattleFortress) {
			ship = Instantiate(instance.prefabShipAxisBattleFortress, pos, Quaternion.identity) as GameObject;
			ship.SendMessage("Setup");
			Map.Warp(pos, 50);
		}
		else if (type == ShipType.AxisDeathstar) {
			ship = Instantiate(instance.prefabShipAxisDeathstar, pos, Quaternion.identity) as GameObject;
			ship.SendMessage("Setup");
			Map.Warp(pos, 70);
		}
	}
	
	
	/// <summary>
	/// Places one formation chosen by danger tier. Each branch tests an upper bound in order, so
	/// any negative danger falls into the first tier and everything from 12 up into the last.
	/// </summary>
	void SpawnEnemies(int danger, Vector3 pos) {
		if (danger < 1) {
			
			// Because spawnX + spawnY = 6, the second ship at (-spawnY, -spawnX) is the first one
			// reflected across the line y = -x.
			float spawnX = Random.value * 6;
			float spawnY = 6 - spawnX;
			SpawnShip(ShipType.AxisFighter, pos + new Vector3(spawnX, spawnY) );
			SpawnShip(ShipType.AxisFighter, pos + new Vector3(-spawnY, -spawnX) );
			
		}
		else if (danger < 2) {
			
			// spawnX can reach 7 here, so spawnY ranges down to -1. The third ship at (spawnY,
			// spawnX) is the first one reflected across y = x.
			float spawnX = Random.value * 7;
			float spawnY = 6 - spawnX;
			SpawnShip(ShipType.AxisFighter, pos + new Vector3(spawnX, spawnY) );
			SpawnShip(ShipType.AxisFighter, pos + new Vector3(-spawnY, -spawnX) );
			
			SpawnShip(ShipType.AxisFighter, pos + new Vector3(spawnY, spawnX) );
			
		}
		else if (danger < 3) {
			
			float spawnX = Random.value * 8;
			float spawnY = 6 - spawnX;
			SpawnShip(ShipType.AxisGunShip, pos + new Vector3(spawnX, spawnY) );
			SpawnShip(ShipType.AxisGunShip, pos + new Vector3(-spawnY, -spawnX) );
			
			SpawnShip(ShipType.AxisGunShip, pos + new Vector3(spawnY, spawnX) );
			
		}
		else if (danger < 4) {
			
			float spawnX = Random.value * 9;
			float spawnY = 6 - spawnX;
			// This tier adds a fourth ship at (-spawnX, -spawnY), opposite the first through pos.
			// For example, spawnX 2 gives (2,4), (-4,-2), (4,2) and (-2,-4).
			SpawnShip(ShipType.AxisBomber, pos + new Vector3(spawnX, spawnY) );
			SpawnShip(ShipType.AxisBigBomber, pos + new Vector3(-spawnY, -spawnX) );
			
			SpawnShip(ShipType.AxisFighter, pos + new Vector3(spawnY, spawnX) );
			SpawnShip(ShipType.AxisFighter, pos + new Vector3(-spawnX, -spawnY) );
			
		}
		else if (danger < 5) {
			
			// Five ships a fifth of a circle apart on radius 12 from a random start angle, with
			// the battleship in the middle slot.
			float startA = Math.PI2 * Random.value;
			Vector3 p;
			
			p = Math.Point3OnCircle(startA, 12);
			SpawnShip(ShipType.AxisFighter, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.2f, 12);
			SpawnShip(ShipType.AxisFighter, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.4f, 12);
			SpawnShip(ShipType.AxisBattleShip, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.6f, 12);
			SpawnShip(ShipType.AxisFighter, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.8f, 12);
			SpawnShip(ShipType.AxisFighter, pos + p );
		} 
		else if (danger < 6) {
			
			// Three battleships at 0, 0.33 and 0.7 of a turn, so the spacing is uneven.
			float startA = Math.PI2 * Random.value;
			Vector3 p;
			
			p = Math.Point3OnCircle(startA, 12);
			SpawnShip(ShipType.AxisBattleShip, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.33f, 12);
			SpawnShip(ShipType.AxisBattleShip, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.7f, 12);
			SpawnShip(ShipType.AxisBattleShip, pos + p );
			
		}
		else if (danger < 7) {
			
			// Thirteen ships on a wide ring of radius 60. They sit 0.08 of a turn apart up to 0.8,
			// then 0.06 apart, and the fortress is near the halfway point.
			float startA = Math.PI2 * Random.value;
			Vector3 p;
			float radius = 60;
			
			p = Math.Point3OnCircle(startA, radius);
			SpawnShip(ShipType.AxisFighter, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.08f, radius);
			SpawnShip(ShipType.AxisFighter, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.16f, radius);
			SpawnShip(ShipType.AxisFighter, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.24f, radius);
			SpawnShip(ShipType.AxisFighter, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.32f, radius);
			SpawnShip(ShipType.AxisFighter, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.4f, radius);
			SpawnShip(ShipType.AxisFighter, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.48f, radius);
			SpawnShip(ShipType.AxisBattleFortress, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.56f, radius);
			SpawnShip(ShipType.AxisFighter, pos + p );

			p = Math.Point3OnCircle(startA + Math.PI2*0.64f, radius);
			SpawnShip(ShipType.AxisFighter, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.72f, radius);
			SpawnShip(ShipType.AxisFighter, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.8f, radius);
			SpawnShip(ShipType.AxisFighter, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.86f, radius);
			SpawnShip(ShipType.AxisFighter, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.94f, radius);
			SpawnShip(ShipType.AxisFighter, pos + p );
			
		}
		else if (danger < 8) {
			
			float startA = Math.PI2 * Random.value;
			Vector3 p;
			
			p = Math.Point3OnCircle(startA, 18);
			SpawnShip(ShipType.AxisBattleShip, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.2f, 18);
			SpawnShip(ShipType.AxisGunShip, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.4f, 18);
			SpawnShip(ShipType.AxisGunShip, pos + p );

			p = Math.Point3OnCircle(startA + Math.PI2*0.6f, 18);
			SpawnShip(ShipType.AxisGunShip, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.8f, 18);
			SpawnShip(ShipType.AxisGunShip, pos + p );
			
		}
		else if (danger < 9) {
			
			// The first big bomber sits on an inner radius of 24. The rest sit on radius 36 every
			// eighth of a turn, with the Deathstar opposite the start angle.
			float startA = Math.PI2 * Random.value;
			Vector3 p;
			float radius = 24;
			
			p = Math.Point3OnCircle(startA, radius);
			SpawnShip(ShipType.AxisBigBomber, pos + p );
			
			radius = 36;
			p = Math.Point3OnCircle(startA + Math.PI2*0.125f, radius);
			SpawnShip(ShipType.AxisBigBomber, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.25f, radius);
			SpawnShip(ShipType.AxisBigBomber, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.375f, radius);
			SpawnShip(ShipType.AxisBigBomber, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.5f, radius);
			SpawnShip(ShipType.AxisDeathstar, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.625f, radius);
			SpawnShip(ShipType.AxisBigBomber, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.75f, radius);
			SpawnShip(ShipType.AxisBigBomber, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.875f, radius);
			SpawnShip(ShipType.AxisBigBomber, pos + p );
			
		}
		else if (danger < 10) {
			
			// One fortress sits at radius 24 and three more at radius 50 at quarter turns from it.
			float startA = Math.PI2 * Random.value;
			Vector3 p;
			float radius = 24;
			
			p = Math.Point3OnCircle(startA, radius);
			SpawnShip(ShipType.AxisBattleFortress, pos + p );
			
			radius = 50;
			p = Math.Point3OnCircle(startA + Math.PI2*0.25f, radius);
			SpawnShip(ShipType.AxisBattleFortress, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.5f, radius);
			SpawnShip(ShipType.AxisBattleFortress, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.75f, radius);
			SpawnShip(ShipType.AxisBattleFortress, pos + p );
			
		}
		else if (danger < 12) {
			
			// This tier covers danger 10 and 11. It uses the same thirteen angles as the radius-60
			// ring but mixes the ship types.
			float startA = Math.PI2 * Random.value;
			Vector3 p;
			float radius = 50;
			
			p = Math.Point3OnCircle(startA, radius);
			SpawnShip(ShipType.AxisBigBomber, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.08f, radius);
			SpawnShip(ShipType.AxisFighter, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.16f, radius);
			SpawnShip(ShipType.AxisBattleShip, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.24f, radius);
			SpawnShip(ShipType.AxisBigBomber, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.32f, radius);
			SpawnShip(ShipType.AxisBattleShip, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.4f, radius);
			SpawnShip(ShipType.AxisBigBomber, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.48f, radius);
			SpawnShip(ShipType.AxisBattleFortress, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.56f, radius);
			SpawnShip(ShipType.AxisBattleFortress, pos + p );

			p = Math.Point3OnCircle(startA + Math.PI2*0.64f, radius);
			SpawnShip(ShipType.AxisBattleShip, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.72f, radius);
			SpawnShip(ShipType.AxisFighter, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.8f, radius);
			SpawnShip(ShipType.AxisFighter, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.86f, radius);
			SpawnShip(ShipType.AxisBomber, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.94f, radius);
			SpawnShip(ShipType.AxisBomber, pos + p );
			
		}
		else if (danger >= 12) {
			
			// The same angles as the previous tier on radius 60, with a Deathstar at 0.16 where
			// that tier has a battleship.
			float startA = Math.PI2 * Random.value;
			Vector3 p;
			float radius = 60;
			
			p = Math.Point3OnCircle(startA, radius);
			SpawnShip(ShipType.AxisBigBomber, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.08f, radius);
			SpawnShip(ShipType.AxisFighter, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.16f, radius);
			SpawnShip(ShipType.AxisDeathstar, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.24f, radius);
			SpawnShip(ShipType.AxisBigBomber, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.32f, radius);
			SpawnShip(ShipType.AxisBattleShip, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.4f, radius);
			SpawnShip(ShipType.AxisBigBomber, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.48f, radius);
			SpawnShip(ShipType.AxisBattleFortress, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.56f, radius);
			SpawnShip(ShipType.AxisBattleFortress, pos + p );

			p = Math.Point3OnCircle(startA + Math.PI2*0.64f, radius);
			SpawnShip(ShipType.AxisBattleShip, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.72f, radius);
			SpawnShip(ShipType.AxisFighter, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.8f, radius);
			SpawnShip(ShipType.AxisFighter, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.86f, radius);
			SpawnShip(ShipType.AxisBomber, pos + p );
			
			p = Math.Point3OnCircle(startA + Math.PI2*0.94f, radius);
			SpawnShip(ShipType.AxisBomber, pos + p );
			
		}
		// Played once after whichever formation was spawned.
		Sound.PlaySound(SoundType.Sexy, 0.5f);
	}
}
