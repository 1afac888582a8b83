/*
 * Each test enters the first room through Play and sets up a situation with console commands,
 * Play.Put moves, or direct calls on Map and Trap. It then advances frames and reads positions,
 * actions, particle counts and printed sound lines. Frame reads the texture cell a sprite shows,
 * UV puts a pixel corner of a 512-pixel texture into that same form, and Until advances the frames
 * a condition needs and returns their count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The console, enemies, traps and hazards, props, fire, effects and sound, played through the host.
/// </summary>
public class WorldTests
{
    static Vector2 Frame(Component c)
    {
        return Play.Field<Sprite>(c, "sprite").lowerLeftUV;
    }

    static int Emitted(string emitter)
    {
        return Play.Get<ParticleEmitter>(emitter).particleCount;
    }

    static int Count(string name)
    {
        return Engine.SceneObjects().Count(go => go.name == name);
    }

    static Vector2 UV(int x, int y)
    {
        // Pixels are counted from the top, so v is flipped: UV(120, 24) gives (0.234375,
        // 0.953125).
        return new Vector2(x / 512f, 1 - y / 512f);
    }

    // Runs frames until the condition holds (at most limit) and returns how many it took.
    static int Until(System.Func<bool> condition, int limit = 1000)
    {
        int frames = 0;
        while (!condition() && frames < limit)
        {
            Play.Do("wait 1");
            frames++;
        }
        // This assert fails the test when the limit ran out before the condition held.
        Assert.True(condition());
        return frames;
    }

    // From the first room into the second, past the first room's hazards.
    static void EnterSecondRoom()
    {
        Play.Put("PlayerCharacter", 79, -14);
        Play.Do("down d", "wait 3", "up d", "wait 1");
        Assert.Equal(2, Application.loadedLevel);
    }

    // --- Console ---

    [Fact]
    public void TildeOpensTheConsoleOverTheRoomAndReturnRunsTheTypedCommand()
    {
        Play.Start();
        Play.EnterFirstRoom();
        // Opening the console freezes time at 0 and shows the hero on the cell UV(120, 24). It
        // lists every prop and robot name except the player's.
        Play.Do("tap backquote", "wait 3");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(UV(5 * 24, 24), Frame(Play.Hero()));
        Assert.Contains(Play.Drawn, d => d.StartsWith("box textureConsole"));
        Assert.Contains("text styleConsoleString 137,432 150x24 \"PotPlant\"", Play.Drawn);
        Assert.Contains(Play.Drawn, d => d.EndsWith("\"Crate\"") && d.StartsWith("text styleConsoleString"));
        Assert.Contains(Play.Drawn, d => d.EndsWith("\"Robot1\"") && d.StartsWith("text styleConsoleString"));
        Assert.DoesNotContain(Play.Drawn, d => d.Contains("PlayerCharacter"));
        Assert.Contains(Play.Drawn, d => d.EndsWith("\"Commands: Push, Swap, Attack, Burn\""));
        Assert.Contains(Play.Drawn, d => d.EndsWith("\"Example: Robot1 Attack... or... Push PotPlant\""));

        Play.Do("type push PotPlant");
        Assert.Contains(Play.Drawn, d => d.StartsWith("text styleConsoleInput") && d.EndsWith("\"push PotPlant\" (focused)"));
        // Return runs the command and closes the console. The pot plant is pushed past -40, while
        // the crate stays at (55, -18, 15).
        Play.Do("tap return", "wait 10");
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain(Play.Drawn, d => d.StartsWith("box textureConsole"));
        Assert.True(Play.At("PotPlant").x > -40);
        Assert.Equal(new Vector3(55, -18, 15), Play.At("Crate"));

        // Any command with "reset" in it reloads the room and is left out of the history.
        Play.Console("please RESET it");
        Play.Do("wait 1");
        Assert.Equal(new Vector3(-50, -18, 15), Play.At("PotPlant"));
        // In the reopened console, up arrow recalls push PotPlant, because the reset line was
        // never added to the history; tilde then closes it.
        Play.Do("tap backquote", "tap uparrow");
        Assert.Contains(Play.Drawn, d => d.EndsWith("\"push PotPlant\" (focused)"));
        Play.Do("tap backquote");
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain(Play.Drawn, d => d.StartsWith("box textureConsole"));
    }

    [Fact]
    public void PushOrKnockWinsOverSwapWhichWinsOverAttackWhichWinsOverBurn()
    {
        Play.Start();
        Play.EnterFirstRoom();
        // Each line holds several command words, and only the highest-ranked one acts. Knock beats
        // swap (the hero stays at -76) and burn; attack beats burn; swap beats attack and burn;
        // burn alone lights two fires on the crate.
        Play.Console("burn swap knock PotPlant");
        Assert.True(Play.Get<Rigidbody>("PotPlant").velocity.x > 70);
        Assert.Equal(-76, Play.Hero().transform.position.x);
        Play.Console("burn attack Robot1");
        Assert.Equal(ActionType.Attack, Play.Get<Character>("Robot1").action);
        Assert.Equal(0, Count("PrefabFire(Clone)"));
        Play.Console("burn attack swap Crate");
        Assert.Equal(55, Play.Hero().transform.position.x);
        Assert.Equal(0, Count("PrefabFire(Clone)"));
        Play.Console("burn Crate");
        Assert.Equal(2, Count("PrefabFire(Clone)"));
    }

    [Fact]
    public void ACommandReachesEveryPropAndRobotWhoseNameItContainsInAnyCase()
    {
        Play.Start();
        Play.EnterFirstRoom();
        // A target matches when its name, in any case, appears in the command text: potplants
        // contains potplant, so both props are pushed and Robot1 is untouched.
        Play.Console("PUSH crate, potplants");
        Assert.False(Play.Get<Rigidbody>("PotPlant").IsSleeping());
        Assert.False(Play.Get<Rigidbody>("Crate").IsSleeping());
        Assert.NotEqual(ActionType.Fall, Play.Get<Character>("Robot1").action);
        // The field keeps 24 characters: the 25th, the 1 of robot1, is cut off.
        Play.Console("push potplant then robot1");
        Assert.NotEqual(ActionType.Fall, Play.Get<Character>("Robot1").action);
        // A pushed robot is put into its Fall action.
        Play.Console("push ROBOT1");
        Assert.Equal(ActionType.Fall, Play.Get<Character>("Robot1").action);
    }

    [Fact]
    public void SwapTradesPlacesWithSparksAndARobotWithResetPositionPatrolsFromItsNewPlace()
    {
        Play.Start();
        Play.EnterFirstRoom();
        // Swap exchanges places: the hero moves to Robot1's (5, -14, 0) and the robot to the
        // hero's start, with 80 electric particles.
        Play.Console("swap Robot1");
        Assert.Equal(new Vector3(5, -14, 0), Play.Hero().transform.position);
        Assert.Equal(new Vector3(-76, -14, 0), Play.At("Robot1"));
        Assert.Equal(80, Emitted("ParticlesElectric"));
        float low = -76, high = -76;
        // Over 300 frames the robot patrols around its new spot, covering more than 3 and staying
        // within 16 of -76 on each side.
        for (int i = 0; i < 300; i++)
        {
            Play.Do("wait 1");
            low = Mathf.Min(low, Play.At("Robot1").x);
            high = Mathf.Max(high, Play.At("Robot1").x);
        }
        Assert.True(high - low > 3);
        Assert.InRange(low, -92, -76);
        Assert.InRange(high, -76, -60);
    }

    [Fact]
    public void BurnLightsOneFireOnThePotPlantTwoOnAnythingElseAndCallsEnemiesInReach()
    {
        Play.Start();
        Play.EnterFirstRoom();
        Play.Put("Robot1", 20, -14);
        // With Robot1 at x 20, burning the crate lights two fires 4 from its centre on opposite
        // sides, so their positions add up to twice the crate's. Each fire's time is 3 to 5.
        Play.Console("burn Crate");
        Fire[] fires = Object.FindObjectsOfType(typeof(Fire)) as Fire[];
        Assert.Equal(2, fires.Length);
        Assert.All(fires, f => Assert.Equal(4, (f.transform.position - Play.At("Crate")).magnitude, 3));
        Assert.True((fires[0].transform.position + fires[1].transform.position - Play.At("Crate") * 2).magnitude < 0.1f);
        Assert.All(fires, f => Assert.InRange(f.time, 3, 5));
        // The robot, 35 from the crate at 55, is sent there. Burning the pot plant at -50, 70
        // away, leaves its target at 55.
        Assert.Equal(55, Play.Field<float>(Play.Get<Enemy>("Robot1"), "targetX"));

        Play.Put("Robot1", 20, -14);
        Play.Console("burn PotPlant");
        // The pot plant gets a single fire, placed on it, which makes three fires in all.
        Assert.Equal(3, Count("PrefabFire(Clone)"));
        Assert.Contains(Object.FindObjectsOfType(typeof(Fire)), f => ((Fire)f).transform.position == Play.At("PotPlant"));
        Assert.Equal(55, Play.Field<float>(Play.Get<Enemy>("Robot1"), "targetX"));
    }

    // --- Enemies ---

    [Fact]
    public void Robot1PatrolsNearItsStartAndShootsThePlayerWhoComesCloseAndLevel()
    {
        Play.Start();
        Play.EnterFirstRoom();
        // Robot1 starts at x 5 and patrols within -12 to 22 without going after the hero at -76.
        float low = 5, high = 5;
        for (int i = 0; i < 200; i++)
        {
            Play.Do("wait 1");
            low = Mathf.Min(low, Play.At("Robot1").x);
            high = Mathf.Max(high, Play.At("Robot1").x);
        }
        Assert.True(high - low > 3);
        Assert.InRange(low, -12, 5);
        Assert.InRange(high, 5, 22);
        Assert.False(Play.Hero().dead);

        // At -34 the hero is level with the robot and close enough to be shot within 200 frames.
        Play.Put("PlayerCharacter", -34, -14);
        Until(() => GameObject.Find("PrefabBeam(Clone)") != null, 200);
        Assert.Equal(ActionType.DieLaser, Play.Hero().action);
        Assert.Contains(Play.Output, l => l.StartsWith("sound effectShoot"));
        LineRenderer beam = Play.Get<LineRenderer>("PrefabBeam(Clone)");
        // The beam starts one above the robot's y and ends at the hero. It thins within ten frames
        // and is gone ten frames later; thirty frames after that the hero shows the cell UV(384,
        // 24).
        Assert.Equal(Play.At("Robot1").y + 1, beam.positions[0].y);
        Assert.InRange(beam.positions[1].x, -34, -30);
        float width = beam.startWidth;
        Play.Do("wait 10");
        Assert.True(beam.startWidth < width);
        Play.Do("wait 10");
        Assert.Null(GameObject.Find("PrefabBeam(Clone)"));
        Play.Do("wait 30");
        Assert.Equal(UV((11 + 5) * 24, 24), Frame(Play.Hero()));
    }

    [Fact]
    public void ARobotGivesUpOnATargetItCannotReachAfterEightSeconds()
    {
        Play.Start();
        Play.EnterFirstRoom();
        Play.Put("PlayerCharacter", 20, -14);
        Play.Put("Robot1", -70, -14);
        Play.Do("wait 1");
        // Sent to -110, the robot is still walking at -86 to -82 after 390 frames. Twelve more
        // make 402, about eight seconds at 50 frames a second, and by then it has given up and
        // idles.
        Map.SendAIToInvestigate(new Vector3(-110, -14, 0));
        Play.Do("wait 390");
        Assert.Equal(ActionType.Walk, Play.Get<Character>("Robot1").action);
        Assert.InRange(Play.At("Robot1").x, -86, -82);
        Play.Do("wait 12");
        Assert.Equal(ActionType.Idle, Play.Get<Character>("Robot1").action);
    }

    [Fact]
    public void ARobotBeamKnocksAPropInItsWay()
    {
        Play.Start();
        Play.EnterFirstRoom();
        Play.Put("PlayerCharacter", 20, -14);
        // Swapping from x 20 puts the crate in the line between the robot and the hero, who is now
        // at 55. The beam stops at x 18 against the crate, which is knocked right, and the hero
        // lives.
        Play.Console("swap Crate");
        Assert.Equal(new Vector3(20, -14, 15), Play.At("Crate"));
        Play.Console("Robot1 attack");
        Play.Do("wait 5");
        Assert.True(Play.Get<Rigidbody>("Crate").velocity.x > 30);
        Assert.False(Play.Hero().dead);
        Assert.Equal(16 + 2, Play.Get<LineRenderer>("PrefabBeam(Clone)").positions[1].x, 3);
    }

    [Fact]
    public void Robot1CalledByABurnWalksIntoTheSpikesDiesExplodesAndIsCountedOff()
    {
        Play.Start();
        Play.EnterFirstRoom();
        Character robot = Play.Get<Character>("Robot1");
        Assert.Equal(1, Map.enemyCount);
        Play.Put("Robot1", -8, -14);
        // From x -8 the robot is 42 from the pot plant, close enough for the burn to call it (at
        // 70 it was not). Walking there takes it onto the spikes, which switch on and kill it.
        Play.Console("burn PotPlant");
        Until(() => robot.dead, 300);
        Assert.True(Play.Get<Trap>("Spikes").switchedOn);
        Assert.NotNull(GameObject.Find("DeathSpikes"));
        Assert.Equal(ActionType.Die, robot.action);
        Assert.Contains("sound effectNo1 0.4", Play.Output);
        // The dead robot takes 84 to 86 frames to go inactive. Then the enemy count drops to 0,
        // its sprite is hidden, and the explosion gives 90 plasma, 44 smoke and a full-volume
        // explode sound.
        int frames = Until(() => !robot.gameObject.active, 200);
        Assert.InRange(frames, 84, 86);
        Assert.Equal(0, Map.enemyCount);
        Assert.True(Play.Field<Sprite>(robot, "sprite").hidden);
        Assert.Equal(90, Emitted("ParticlesPlasmaSpray"));
        Assert.Equal(44, Emitted("ParticlesSmoke"));
        Assert.Contains(Play.Output, l => l.StartsWith("sound effectExplode") && l.EndsWith(" 1"));
    }

    // --- Traps and hazards ---

    [Fact]
    public void TheTurretSensorRaisesTheTurretWhichFiresLeftAndKillsThePlayer()
    {
        Play.Start();
        Play.EnterFirstRoom();
        // The swap puts the hero at x 55, where the turret sensor switches on and raises the
        // turret.
        Play.Console("swap Crate");
        Play.Do("wait 1");
        Assert.True(Play.Get<Trap>("TurretSensor").switchedOn);
        Assert.True(Play.Get<Trap>("Turret").switchedOn);
        // It rises to within 2 of its raised height, then winds up for two animation ticks.
        int frames = 0, raisedAt = -1;
        while (GameObject.Find("PrefabBeam(Clone)") == null)
        {
            Assert.False(Play.Hero().dead);
            Play.Do("wait 1");
            frames++;
            if (raisedAt < 0 && Play.At("Turret").y >= -14)
            {
                raisedAt = frames;
            }
        }
        // The turret takes 15 to 30 frames to rise to y -14 and 8 to 12 more to fire. The beam
        // runs left from 71 to 56, one right of the hero at 55, and knocks the hero left.
        Assert.InRange(raisedAt, 15, 30);
        Assert.InRange(frames - raisedAt, 8, 12);
        Assert.Equal(ActionType.DieLaser, Play.Hero().action);
        Assert.Equal(Vector3.left, Play.Get<Rigidbody>("PlayerCharacter").velocity.normalized);
        LineRenderer beam = Play.Get<LineRenderer>("PrefabBeam(Clone)");
        Assert.Equal(71, beam.positions[0].x);
        Assert.Equal(56, beam.positions[1].x, 3);
    }

    [Fact]
    public void ATurretDeactivatedDuringItsWindUpDropsTheShot()
    {
        Play.Start();
        Play.EnterFirstRoom();
        Play.Console("swap Crate");
        Trap turret = Play.Get<Trap>("Turret");
        // A positive fireTime marks the wind-up; deactivating during it has to drop the pending
        // shot without logging any error.
        Until(() => Play.Field<float>(turret, "fireTime") > 0, 100);
        int errors = Engine.ErrorCount;
        turret.DeactivateTurret();
        Play.Do("wait 15");
        Assert.Equal(errors, Engine.ErrorCount);
        Assert.Null(GameObject.Find("PrefabBeam(Clone)"));
        Assert.False(Play.Hero().dead);
    }

    [Fact]
    public void TheTurretFiresOnlyAtATargetLevelWithItWithinFiftyAndInFront()
    {
        Play.Start();
        Play.EnterFirstRoom();
        Play.Get<Enemy>("Robot1").enabled = false;
        Character robot = Play.Get<Character>("Robot1");
        Trap turret = Play.Get<Trap>("Turret");
        // Robot1's Enemy is disabled so that it stays where it is put. At 85 it is behind the
        // turret, which fires left from 71; at y -6 it is not level; at 20 it is 51 away, past
        // fifty. None of these draws a shot. At 60, 11 in front, it is killed while the turret
        // stands raised near y -14.
        foreach (Vector2 spot in new[] { new Vector2(85, -14), new Vector2(55, -6), new Vector2(20, -14) })
        {
            Play.Put("Robot1", spot.x, spot.y);
            Play.Do("wait 1");
            turret.ActivateTurret(robot);
            Play.Do("wait 60");
            Assert.DoesNotContain(Play.Output, l => l.StartsWith("sound effectShoot"));
            Assert.False(robot.dead);
        }
        Play.Put("Robot1", 60, -14);
        Play.Do("wait 1");
        turret.ActivateTurret(robot);
        Play.Do("wait 40");
        Assert.Equal(ActionType.DieLaser, robot.action);
        Assert.InRange(Play.At("Turret").y, -14, -11);
    }

    [Fact]
    public void ATurretShotKnocksAPropInTheLineAndDisablesATrapThereWhichThenSmokes()
    {
        Play.Start();
        Play.EnterFirstRoom();
        Play.Get<Enemy>("Robot1").enabled = false;
        Character robot = Play.Get<Character>("Robot1");
        Trap turret = Play.Get<Trap>("Turret");
        Play.Put("Robot1", 60, -14);
        // A crate between the turret and the robot takes the shot and is knocked left, which
        // shields the robot.
        Play.Put("Crate", 66, -14, 15);
        turret.ActivateTurret(robot);
        Until(() => !Play.Get<Rigidbody>("Crate").IsSleeping(), 100);
        Assert.True(Play.Get<Rigidbody>("Crate").velocity.x < -50);
        Assert.False(robot.dead);

        // Spikes moved onto layer 9 at the same spot are hit instead and disabled: they switch
        // off, DeathSpikes goes, they give about 19 smoke puffs per 50 frames at (66, -15, 0), and
        // they refuse Switch(true).
        Trap spikes = Play.Get<Trap>("Spikes");
        spikes.Switch(true);
        spikes.gameObject.layer = 9;
        Play.Put("Spikes", 66, -14);
        turret.ActivateTurret(robot);
        Until(() => Play.Field<bool>(spikes, "disabled"), 100);
        Assert.False(spikes.switchedOn);
        Assert.Null(GameObject.Find("DeathSpikes"));
        Assert.False(robot.dead);
        int smoke = Emitted("ParticlesSmokePuffs");
        Play.Do("wait 50");
        Assert.InRange(Emitted("ParticlesSmokePuffs") - smoke, 18, 20);
        Assert.Equal(new Vector3(66, -15, 0), Play.At("ParticlesSmokePuffs"));
        spikes.Switch(true);
        Assert.False(spikes.switchedOn);
    }

    [Fact]
    public void APressurePlateSwitchesWhileStoodOnAndADelayedSwitchEnablesItsObjectLater()
    {
        Play.Start();
        Play.EnterFirstRoom();
        // x -38 is on the pressure plate, which switches PlateLamp on and beeps at 0.4; at -46,
        // off the plate, both go off.
        Play.Put("PlayerCharacter", -38, -14);
        Play.Do("wait 1");
        Assert.True(Play.Get<Trap>("PressurePlate").switchedOn);
        Assert.True(Play.Get<Trap>("PlateLamp").switchedOn);
        Assert.Contains(Play.Output, l => l.StartsWith("sound effectBeep") && l.EndsWith(" 0.4"));
        Play.Put("PlayerCharacter", -46, -14);
        Play.Do("wait 1");
        Assert.False(Play.Get<Trap>("PressurePlate").switchedOn);
        Assert.Null(GameObject.Find("PlateLamp"));

        EnterSecondRoom();
        // In room two, x -60 switches DelayGate on at once, but its beam appears only 95 to 105
        // frames later, about two seconds. Stepping off switches the gate and the beam off.
        Play.Put("PlayerCharacter", -60, -14);
        Play.Do("wait 1");
        Trap gate = Play.Get<Trap>("DelayGate");
        Assert.True(gate.switchedOn);
        Assert.Null(GameObject.Find("DelayGateBeam"));
        int frames = Until(() => GameObject.Find("DelayGateBeam") != null, 200);
        Assert.InRange(frames, 95, 105);
        Play.Put("PlayerCharacter", -70, -14);
        Play.Do("wait 1");
        Assert.False(gate.switchedOn);
        Assert.Null(GameObject.Find("DelayGateBeam"));
        Play.Put("PlayerCharacter", -60, -14);
        Play.Do("wait 1");
        Assert.True(gate.switchedOn);
    }

    [Fact]
    public void InRoomTwoTheLaserEyeKillsTheLastEnemyWhichOpensTheDoorAndTheFirePitBurnsThePlayer()
    {
        Play.Start();
        Play.EnterFirstRoom();
        EnterSecondRoom();
        // Robot2 is room two's only enemy; while it lives, the door sensor switches on but the
        // door stays shut.
        Assert.Equal(1, Map.enemyCount);
        Assert.NotNull(GameObject.Find("ForcefieldBeam"));
        Play.Put("PlayerCharacter", -30, -14);
        Play.Do("wait 1");
        Assert.True(Play.Get<Trap>("DoorSensor").switchedOn);
        Assert.False(Play.Get<Trap>("Door").switchedOn);

        Character robot = Play.Get<Character>("Robot2");
        // Pushed, Robot2 is killed by the laser eye at x 40 to 48. Once its object is gone the
        // count is 0 and the forcefield drops.
        Play.Console("push Robot2");
        Until(() => robot.dead, 100);
        Assert.Equal(ActionType.DieLaser, robot.action);
        Assert.InRange(Play.At("Robot2").x, 40, 48);
        Until(() => !robot.gameObject.active, 100);
        Assert.Equal(0, Map.enemyCount);
        Assert.False(Play.Get<Trap>("Forcefield").switchedOn);
        Assert.Null(GameObject.Find("ForcefieldBeam"));

        // The hero steps off the sensor and back so that it switches again now that no enemy is
        // left, and this time the door opens.
        Play.Put("PlayerCharacter", -40, -14);
        Play.Do("wait 1");
        Play.Put("PlayerCharacter", -30, -14);
        Play.Do("wait 1");
        Assert.True(Play.Get<Trap>("Door").switchedOn);
        Assert.NotNull(GameObject.Find("DoorOpen"));

        // x 65 lies in the fire pit.
        Play.Put("PlayerCharacter", 65, -14);
        Play.Do("wait 1");
        Assert.Equal(ActionType.DieFire, Play.Hero().action);
        Assert.Contains(Play.Output, l => l.StartsWith("sound effectMissile") && l.EndsWith(" 0.4"));
    }

    [Fact]
    public void SwitchHonoursTheEnemyConditions()
    {
        Play.Start();
        Play.EnterFirstRoom();
        EnterSecondRoom();
        Trap forcefield = Play.Get<Trap>("Forcefield");
        Trap door = Play.Get<Trap>("Door");
        // While an enemy lives, the door refuses to open and the forcefield refuses to switch off.
        // With the count forced to 0, the forcefield can switch off but not back on, and the door
        // switches freely.
        door.Switch(true);
        Assert.False(door.switchedOn);
        forcefield.Switch(false);
        Assert.False(forcefield.switchedOn);
        forcefield.Switch(true);
        Assert.True(forcefield.switchedOn);

        Map.enemyCount = 0;
        forcefield.Switch(false);
        forcefield.Switch(true);
        Assert.False(forcefield.switchedOn);
        door.Switch(true);
        Assert.True(door.switchedOn);
        door.Switch(false);
        Assert.False(door.switchedOn);
    }

    [Fact]
    public void AcidBurnsARobotAndFloatsPropsPooFloatOnesLower()
    {
        Play.Start();
        Play.EnterFirstRoom();
        Play.Put("Robot1", 20, -14);
        // Pushed from x 20, Robot1 lands in the acid between 30 and 44 and dies by fire.
        Play.Console("push Robot1");
        Until(() => Play.Get<Character>("Robot1").dead, 100);
        Assert.Equal(ActionType.DieFire, Play.Get<Character>("Robot1").action);
        Assert.InRange(Play.At("Robot1").x, 30, 44);

        // The crate is placed over the acid at (37, -10) and blasted. After 200 frames it floats
        // at y -22 to -26; with pooFloat set it floats lower, at -31 to -37, still near x 37.
        Play.Put("Crate", 37, -10, 15);
        Map.Blast(new Vector3(37, 0, 15), 200, 2);
        Play.Do("wait 200");
        Assert.InRange(Play.At("Crate").y, -26, -22);
        Play.Get<Prop>("Crate").pooFloat = true;
        Play.Do("wait 250");
        Assert.InRange(Play.At("Crate").y, -37, -31);
        Assert.InRange(Play.At("Crate").x, 33, 41);
    }

    // --- Props ---

    [Fact]
    public void BlastKnocksOnlyThePropsWithinATenthOfItsMagnitudeAtMostFifty()
    {
        Play.Start();
        Play.EnterFirstRoom();
        // Reach is the magnitude over ten, at most 50. 150 gives 15, so the pot plant 10 away is
        // knocked and the crate 95 away stays asleep. 1000 gives 50, so the crate at 55 is out of
        // reach from x 3 (52 away) and in reach from x 8 (47 away).
        Map.Blast(new Vector3(-40, -18, 15), 150, 2);
        Assert.Equal(new Vector3(-20, 0, 0), Play.Get<Rigidbody>("PotPlant").velocity);
        Assert.True(Play.Get<Rigidbody>("Crate").IsSleeping());
        Map.Blast(new Vector3(3, -18, 15), 1000, 1);
        Assert.True(Play.Get<Rigidbody>("Crate").IsSleeping());
        Map.Blast(new Vector3(8, -18, 15), 1000, 1);
        Assert.Equal(new Vector3(47, 0, 0), Play.Get<Rigidbody>("Crate").velocity);
    }

    [Fact]
    public void AJumpOffAPropPushesItDown()
    {
        Play.Start();
        Play.EnterFirstRoom();
        // After the swap the crate sits at the hero's start height, -14. Standing on it and
        // jumping pushes it down to -18, the height the props rest at.
        Play.Console("swap Crate");
        Play.Put("PlayerCharacter", -76, -2);
        Play.Do("wait 2");
        Assert.Equal(new Vector3(-76, -14, 15), Play.At("Crate"));
        Play.Do("tap w", "wait 10");
        Assert.Equal(ActionType.Jump, Play.Hero().action);
        Assert.Equal(new Vector3(-76, -18, 15), Play.At("Crate"));
    }

    // --- Fire ---

    [Fact]
    public void AFireBurnsOnItsTargetFollowsItSparksAndSmokesAndGoesOut()
    {
        Play.Start();
        Play.EnterFirstRoom();
        // The fire flips between the two cells UV(48, 48) and UV(96, 48). Over 50 frames it adds 9
        // or 10 smoke puffs and twice as many plasma sparks.
        Play.Console("burn PotPlant");
        Fire fire = Object.FindObjectsOfType(typeof(Fire))[0] as Fire;
        int sparks = Emitted("ParticlesPlasma"), smoke = Emitted("ParticlesSmokePuffs");
        HashSet<Vector2> frames = new HashSet<Vector2>();
        for (int i = 0; i < 50; i++)
        {
            Play.Do("wait 1");
            frames.Add(Frame(fire));
        }
        Assert.Equal(new[] { UV(48, 48), UV(96, 48) }.ToHashSet(), frames);
        Assert.InRange(Emitted("ParticlesSmokePuffs") - smoke, 9, 10);
        Assert.Equal(2 * (Emitted("ParticlesSmokePuffs") - smoke), Emitted("ParticlesPlasma") - sparks);

        // The pushed plant carries its fire along. The fire then goes out by itself within 250
        // more frames, and its clone is destroyed.
        Play.Console("push PotPlant");
        Play.Do("wait 20");
        Assert.True(Play.At("PotPlant").x > -40);
        Assert.Equal(Play.At("PotPlant"), fire.transform.position);
        Until(() => fire == null, 250);
        Assert.Equal(0, Count("PrefabFire(Clone)"));
    }

    // --- Effects and sound ---

    [Fact]
    public void BubblesRiseTheBackgroundScrollsStarsShineAndRoomTwoShowsTheFrameRate()
    {
        Play.Start();
        Play.EnterFirstRoom();
        // In room one 200 stars are emitted, and the background offset grows by 0.24 over 60
        // frames, which is 0.004 a frame. In that time small bubbles add 11 or 12 particles and
        // big ones 3 or 4.
        Assert.Equal(200, Emitted("ParticlesStars"));
        Assert.True(Play.Get<ParticleEmitter>("ParticlesStars").emit);
        Material background = Play.Get<MeshRenderer>("Background").material;
        float offset = background.mainTextureOffset.x;
        int small = Emitted("ParticlesBubbles"), big = Emitted("ParticlesBubblesBig");
        Play.Do("wait 60");
        Assert.Equal(offset + 0.24f, background.mainTextureOffset.x, 4);
        Assert.InRange(Emitted("ParticlesBubbles") - small, 11, 12);
        Assert.InRange(Emitted("ParticlesBubblesBig") - big, 3, 4);

        EnterSecondRoom();
        // Room two empties the stars, stops emitting them and writes the frame rate into InfoText.
        Assert.Equal(0, Emitted("ParticlesStars"));
        Assert.False(Play.Get<ParticleEmitter>("ParticlesStars").emit);
        Assert.Equal("framerate 50", Play.Get<GUIText>("InfoText").text);
    }

    [Fact]
    public void EachSoundTypePlaysOneOfItsClipsAndNothingAtVolumeZero()
    {
        Play.Start();
        Play.Do("wait 1");
        AudioSource music = Play.Field<AudioSource>(Play.Get<Sound>("Sound (Indestructible)"), "music");
        Assert.True(music.loop);
        Assert.Equal("musicMenu", music.clip.name);
        Dictionary<SoundType, string> clips = new Dictionary<SoundType, string>
        {
            { SoundType.Hit, "Hit1 Hit2 Hit3" }, { SoundType.No, "No1" }, { SoundType.Shoot, "Shoot1 Shoot2" },
            { SoundType.Laser, "Laser1 Laser2" }, { SoundType.Missile, "Missile1 Missile2" },
            { SoundType.Explode, "Explode1 Explode2 Explode3" }, { SoundType.Beep, "Beep1 Beep2 Beep3 Beep4" },
            { SoundType.Sexy, "Sexy1" }, { SoundType.End, "End1 End2" }, { SoundType.Charge, "Charge1" }, { SoundType.None, "" }
        };
        // Forty plays at 0.5 must print each of the type's clips and nothing else, and
        // SoundType.None prints nothing. A play at volume 0 prints nothing either, so the line
        // count grows by exactly 40 per type.
        foreach (KeyValuePair<SoundType, string> pair in clips)
        {
            int before = Play.Output.Count;
            for (int i = 0; i < 40; i++)
            {
                Sound.PlaySound(pair.Key, 0.5f);
            }
            Assert.Equal(pair.Value.Split(' ', System.StringSplitOptions.RemoveEmptyEntries).Select(c => "sound effect" + c + " 0.5").OrderBy(c => c), Play.Output.Skip(before).Distinct().OrderBy(c => c));
            Sound.PlaySound(pair.Key, 0);
            Assert.Equal(before + (pair.Key == SoundType.None ? 0 : 40), Play.Output.Count);
        }
    }
}
