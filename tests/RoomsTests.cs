/*
 * Each test boots the game through Play and enters the first room, then drives it with scripted
 * input strings (held and tapped keys, waits counted in frames, mouse moves and clicks) and with
 * console commands. It then checks positions, actions, the loaded level, the GUI lines Play
 * recorded as drawn, printed output and saved prefs. The helpers read private fields of game
 * objects through Play.Field.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Moving, rooms, the elevator, failing, the HUD and the end screen, played through the host.
/// </summary>
public class RoomsTests
{
    // The width of the robot's sprite: negative when it is mirrored to face left.
    static float Facing(Character c)
    {
        return Play.Field<Sprite>(c, "sprite").width;
    }

    /// <summary>
    /// Reads the pitch of the Sound object's three AudioSource fields, in the order unitSounds,
    /// music, effectsSounds, so the time-scale tests can check that every channel follows the
    /// speed.
    /// </summary>
    static float[] Pitches()
    {
        Sound sound = Play.Get<Sound>("Sound (Indestructible)");
        return new[] { "unitSounds", "music", "effectsSounds" }.Select(f => Play.Field<AudioSource>(sound, f).pitch).ToArray();
    }

    /// <summary>
    /// True while a box drawn with textureFail is among the recorded GUI lines.
    /// </summary>
    static bool FailShown()
    {
        return Play.Drawn.Any(d => d.StartsWith("box textureFail"));
    }

    // --- Moving ---

    [Fact]
    public void HeldKeysWalkTheRobotRightAndLeftOnTheFloorTurningItsSprite()
    {
        Play.Start();
        Play.EnterFirstRoom();
        Character robot = Play.Hero();
        // From its start at x -76, ten frames of walking end between -70 and -66, so the robot
        // covers about 0.6 to 1 a frame.
        Play.Do("down d", "wait 10");
        Assert.Equal(ActionType.Walk, robot.action);
        Assert.InRange(robot.transform.position.x, -70, -66);
        Assert.True(Facing(robot) > 0);
        Play.Do("up d", "down a", "wait 10");
        Assert.True(robot.transform.position.x < -68);
        Assert.True(Facing(robot) < 0);
        // Thirty frames with no key held are enough for it to stop on the floor line, y -14.
        Play.Do("up a", "wait 30");
        Assert.Equal(ActionType.Idle, robot.action);
        Assert.Equal(-14, robot.transform.position.y);
        Assert.Equal(0, robot.transform.position.z);
    }

    [Fact]
    public void AJumpIsAShortHopThatLandsIdle()
    {
        Play.Start();
        Play.EnterFirstRoom();
        Character robot = Play.Hero();
        // The hop is measured as the highest y over forty frames, starting from the floor at -14,
        // so a top of -9 to -7 is a rise of 5 to 7.
        Play.Do("tap uparrow");
        Assert.Equal(ActionType.Jump, robot.action);
        float top = -14;
        for (int i = 0; i < 40; i++)
        {
            Play.Do("wait 1");
            top = Mathf.Max(top, robot.transform.position.y);
        }
        Assert.InRange(top, -9, -7);
        Assert.Equal(ActionType.Idle, robot.action);
        // The jump has no sideways motion: it lands back exactly where it started.
        Assert.Equal(new Vector3(-76, -14, 0), robot.transform.position);
    }

    [Fact]
    public void WalkingIntoAPropTheRobotClimbsAndStandsOnIt()
    {
        Play.Start();
        Play.EnterFirstRoom();
        Character robot = Play.Hero();
        Play.Do("down d");
        // Walks right until x -50, where the pot plant stands, then lets go and gives the robot
        // forty frames to settle on top.
        while (robot.transform.position.x < -50)
        {
            Play.Do("wait 1");
        }
        Play.Do("up d", "wait 40");
        Assert.Equal(ActionType.Idle, robot.action);
        // The pot plant's top is at y -14, the robot's feet 8 below its middle.
        Assert.Equal(-6, robot.transform.position.y);
        // The climb leaves the plant where it started.
        Assert.Equal(new Vector3(-50, -18, 15), Play.At("PotPlant"));
    }

    [Fact]
    public void AJumpTimedBeforeTheSpikesClearsThem()
    {
        Play.Start();
        Play.EnterFirstRoom();
        Character robot = Play.Hero();
        Play.Do("down d");
        // The jump starts once the robot passes x -35, just before the spikes; it keeps walking
        // right through the jump and must come out alive beyond -18.
        while (robot.transform.position.x < -35)
        {
            Play.Do("wait 1");
        }
        Play.Do("down w", "up w", "wait 20", "up d", "wait 20");
        Assert.False(robot.dead);
        Assert.True(robot.transform.position.x > -18);
    }

    // --- Rooms ---

    [Fact]
    public void WalkingOffTheRightEdgeLeadsToRoomTwoAndWalkingBackFindsRoomOneAsLeft()
    {
        Play.Start();
        Play.EnterFirstRoom();
        // Robot1 and the pot plant are pushed on ahead first, with 100 frames each to move; the
        // checks after the return show that both stay where they ended.
        Play.Console("push Robot1");
        Play.Do("wait 100");
        Play.Console("push PotPlant");
        Play.Do("wait 100");
        // Out past the turret, hopping so that it cannot aim.
        Play.Console("swap Crate");
        // Swapping with the crate puts the robot at the crate's place, x 55, and the crate at the
        // robot's start, x -76, which is where the crate is found again later. Forty-five frames
        // of hopping right then cross the edge.
        Play.Do("down d", "down w", "wait 45", "up d", "up w");
        Assert.Equal(2, Application.loadedLevel);
        // Entering room two from the left puts the robot at x -76, and stepping back left puts it
        // at 76 in room one, at the edge it came through.
        Assert.Equal(-76, Play.Hero().transform.position.x);
        Play.Do("down a", "wait 10", "up a");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(new Vector3(76, -14, 0), Play.Hero().transform.position);
        Assert.True(Play.At("PotPlant").x > 0);
        Assert.Equal(-76, Play.At("Crate").x);
        // Knocked into the acid, it burnt out and is not rebuilt.
        Assert.Null(GameObject.Find("Robot1"));
    }

    [Fact]
    public void TheConsoleResetRebuildsTheRoomWithoutItsSavedState()
    {
        Play.Start();
        Play.EnterFirstRoom();
        Play.Console("push PotPlant");
        Play.Do("wait 50");
        // Put at x 79, three frames of walking right take the robot into room two, and the short
        // walk left brings it back to room one, where the pushed plant is kept away from -50.
        Play.Put("PlayerCharacter", 79, -14);
        Play.Do("down d", "wait 3", "up d");
        Assert.Equal(2, Application.loadedLevel);
        Play.Do("down a", "wait 10", "up a");
        Assert.Equal(1, Application.loadedLevel);
        Assert.NotEqual(-50, Play.At("PotPlant").x);
        // Reset throws that kept state away: the plant, the hero's start and a living Robot1 come
        // back as on first entry.
        Play.Console("reset");
        Play.Do("wait 2");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(new Vector3(-50, -18, 15), Play.At("PotPlant"));
        Assert.Equal(-76, Play.Hero().transform.position.x);
        Assert.False(Play.Get<Character>("Robot1").dead);
    }

    [Fact]
    public void WithNoRoomPastTheRightEdgeTheRobotStopsThere()
    {
        Play.Start();
        Play.EnterFirstRoom();
        // The first walk from 79 moves the robot into room two. There it is put at 74 and walked
        // right for 60 frames, and it stops at x 80 to 83 instead of changing level.
        Play.Put("PlayerCharacter", 79, -14);
        Play.Do("down d", "wait 3", "up d");
        Play.Put("PlayerCharacter", 74, -14);
        Play.Do("down d", "wait 60");
        Assert.Equal(2, Application.loadedLevel);
        Assert.InRange(Play.Hero().transform.position.x, 80, 83);
        Assert.Equal(-14, Play.Hero().transform.position.y);
        Play.Do("up d", "wait 30");
        Assert.Equal(ActionType.Idle, Play.Hero().action);
    }

    // --- Elevator ---

    [Fact]
    public void SpaceTakesTheElevatorOnlyInsideItsEntrance()
    {
        Play.Start();
        Play.EnterFirstRoom();
        // At the start, x -76, the robot is outside the entrance, so space leaves level 1 loaded.
        // Ten frames of walking plus coasting bring it into -68 to -60, and space then loads level
        // 3, the end screen.
        Play.Do("tap space", "wait 2");
        Assert.Equal(1, Application.loadedLevel);
        Play.Do("down d", "wait 10", "up d", "wait 20");
        Assert.InRange(Play.Hero().transform.position.x, -68, -60);
        Play.Do("tap space", "wait 1");
        Assert.Equal(3, Application.loadedLevel);
    }

    [Fact]
    public void BackInTheFirstRoomFromTheTitleSpaceAwayFromTheElevatorAndResetStayThere()
    {
        Play.Start();
        Play.EnterFirstRoom();
        // x -64 is inside the entrance: space goes to level 3, tilde goes from there to the title,
        // and the click at (512, 384) starts the game again into level 1.
        Play.Put("PlayerCharacter", -64, -14);
        Play.Do("wait 1", "tap space", "wait 1", "tap backquote", "wait 1");
        Play.Do("mouse 512 384", "click", "wait 2");
        Assert.Equal(1, Application.loadedLevel);
        // After this re-entry from the title, neither space away from the elevator nor the console
        // reset changes the level.
        Play.Do("tap space", "wait 1");
        Assert.Equal(1, Application.loadedLevel);
        Play.Console("reset");
        Play.Do("wait 1");
        Assert.Equal(1, Application.loadedLevel);
    }

    // --- Failing ---

    [Fact]
    public void DyingOnTheSpikesShowsTheFailScreenTwoSecondsAfterAndTildeRebuildsTheRoom()
    {
        Play.Start();
        Play.EnterFirstRoom();
        Character robot = Play.Hero();
        // Walks right until the spikes kill the robot, then releases d so that no key stays held.
        Play.Do("down d");
        while (!robot.dead)
        {
            Play.Do("wait 1");
        }
        Play.Do("up d");
        Assert.Equal(ActionType.Die, robot.action);
        // The fail screen is timed from the frame in which the dead robot's object goes inactive.
        while (robot.gameObject.active)
        {
            Play.Do("wait 1");
        }
        int frames = 0;
        while (!FailShown() && frames < 200)
        {
            Play.Do("wait 1");
            frames++;
        }
        // 99 to 102 frames is about two seconds at the 50 frames a second that room two's InfoText
        // reports.
        Assert.InRange(frames, 99, 102);
        // On the fail screen tilde rebuilds the room instead of opening the console: no input is
        // drawn focused, time runs at 1, and a new living robot stands at x -76.
        Play.Do("tap backquote", "wait 2");
        Assert.False(FailShown());
        Assert.DoesNotContain(Play.Drawn, d => d.Contains("(focused)"));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Play.Hero().dead);
        Assert.Equal(-76, Play.Hero().transform.position.x);
    }

    // --- HUD ---

    [Fact]
    public void TheExitButtonPutsTheScoreUnderTheNameIntoTheTitleTable()
    {
        Play.Start();
        Play.EnterFirstRoom();
        // Tapping l brings the score to 1000. The exit button at (50, 20) then loads the title,
        // which stores that score in the first slot under the player's name and draws it lit.
        Play.Do("tap l", "mouse 50 20", "click", "wait 2");
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal("1000", Play.Prefs()["Score0"]);
        Assert.Equal("Ada", Play.Prefs()["Name0"]);
        Assert.Contains(Play.Drawn, d => d.StartsWith("text styleScoreHilight") && d.EndsWith("\"1000\""));
    }

    [Fact]
    public void ThePauseButtonSlowsTimeToATenthAndBackWithThePitch()
    {
        Play.Start();
        Play.EnterFirstRoom();
        Play.Do("mouse 1004 20", "click");
        Assert.Equal(0.1f, Time.timeScale);
        // Pitch follows the square root of the time scale: at 0.1 it is sqrt(0.1), about 0.3162,
        // on all three channels, compared to four decimal places.
        Assert.All(Pitches(), p => Assert.Equal(Mathf.Sqrt(0.1f), p, 4));
        Play.Do("click");
        Assert.Equal(1f, Time.timeScale);
        Assert.All(Pitches(), p => Assert.Equal(1f, p));
    }

    [Fact]
    public void KeypadPlusAndMinusDoubleAndHalveTimeWithinBounds()
    {
        Play.Start();
        Play.EnterFirstRoom();
        // Three doublings take the scale from 1 to 4, giving pitch sqrt(4) = 2. Eight halvings
        // would reach 4 / 256 = 0.015625, but the scale stops at 0.0625, with pitch 0.25.
        Play.Do("tap keypadplus", "tap keypadplus", "tap keypadplus");
        Assert.Equal(4f, Time.timeScale);
        Assert.All(Pitches(), p => Assert.Equal(2f, p));
        for (int i = 0; i < 8; i++)
        {
            Play.Do("tap keypadminus");
        }
        Assert.Equal(0.0625f, Time.timeScale);
        Assert.All(Pitches(), p => Assert.Equal(0.25f, p));
    }

    [Fact]
    public void ShipButtonsAreEnabledByScoreAndTheirTooltipIsColouredSo()
    {
        Play.Start();
        Play.EnterFirstRoom();
        GUIText tooltip = Play.Get<GUIText>("Tooltip");
        // Hovering over a ship button shows its name and price. Red (0.8, 0, 0) marks a ship the
        // score cannot pay for, and yellow (0.8, 1, 0) one it can. Before any tap of l the 100
        // fighter is red; after one tap (1000) the 300 gunship is yellow and the 1500 battleship
        // still red.
        Play.Do("mouse 332 40");
        Assert.Equal("Warp In Fighter (100)", tooltip.text);
        Assert.Equal(new Color(0.8f, 0, 0), tooltip.material.color);
        Play.Do("tap l", "mouse 452 40");
        Assert.Equal("Warp In Gunship (300)", tooltip.text);
        Assert.Equal(new Color(0.8f, 1, 0), tooltip.material.color);
        Assert.True(Play.Get<Button>("ButtonMissileShip").isEnabled);
        Assert.False(Play.Get<Button>("ButtonGodShip").isEnabled);
        Play.Do("mouse 692 40");
        Assert.Equal("Warp In Battleship (1500)", tooltip.text);
        Assert.Equal(new Color(0.8f, 0, 0), tooltip.material.color);
        Play.Do("mouse 512 300");
        Assert.Equal("", tooltip.text);
        // A second tap of l raises the score past what ButtonGodShip needs.
        Play.Do("tap l");
        Assert.True(Play.Get<Button>("ButtonGodShip").isEnabled);
    }

    [Fact]
    public void ClickingAnEnabledShipButtonWarpsTheShipInAndTakesItsPrice()
    {
        Play.Start();
        Play.EnterFirstRoom();
        // The button at (572, 40) buys the bomber for 500; before l is tapped, clicking it warps
        // nothing in.
        Play.Do("mouse 572 40", "click");
        Assert.Null(GameObject.Find("PrefabShipAlliedBomber(Clone)"));
        Play.Do("tap l", "click");
        GameObject ship = GameObject.Find("PrefabShipAlliedBomber(Clone)");
        // The bomber appears at (0, -15, 0) on layer 15 with a burst of 20 warp particles. The
        // clone has no receiver for the Setup message sent to it, so the host logs that error.
        Assert.Equal(new Vector3(0, -15, 0), ship.transform.position);
        Assert.Equal(15, ship.layer);
        Assert.Equal(20, Play.Get<ParticleEmitter>("ParticlesWarp").particleCount);
        Assert.Contains("Error: SendMessage Setup has no receiver!", Play.Output);
        // 1000 less 500 still buys a bomber, not a battleship; a second one leaves nothing.
        Assert.True(Play.Get<Button>("ButtonMissileShip").isEnabled);
        // The second bomber spends the rest of the score, and with 0 left ButtonBasicShip is
        // turned off.
        Play.Do("click");
        Assert.Equal(2, Engine.SceneObjects().Count(go => go.name == "PrefabShipAlliedBomber(Clone)"));
        Assert.False(Play.Get<Button>("ButtonBasicShip").isEnabled);
    }

    [Fact]
    public void DraggingAShipDrawsTheLineAndReleasingSendsItWithSparksAndABeep()
    {
        Play.Start();
        Play.EnterFirstRoom();
        Play.Do("tap l", "mouse 332 40", "click");
        // The ship warped in at (0, -15) is at screen (512, 294).
        Play.Do("mouse 512 294", "mousedown", "mouse 572 354");
        // The drag line runs from the ship to the pointer. Moving 60 pixels right and 60 up from
        // (512, 294) is 10 units each way at 6 pixels a unit, which gives (10, -5, 0).
        LineRenderer line = Play.Get<LineRenderer>("Player");
        Assert.True(line.enabled);
        Assert.Equal(new Vector3(0, -15, 0), line.positions[0]);
        Assert.Equal(new Vector3(10, -5, 0), line.positions[1]);
        int printed = Play.Output.Count;
        // Releasing hides the line and marks the destination with 7 sparks and a beep at volume
        // 0.3. SetDestination finds no receiver, as Setup did. Only output printed after the
        // release is searched.
        Play.Do("mouseup");
        Assert.False(line.enabled);
        ParticleEmitter sparks = Play.Get<ParticleEmitter>("ParticlesWarpSparks");
        Assert.Equal(7, sparks.particleCount);
        Assert.Equal(new Vector3(10, -5, 0), sparks.transform.position);
        Assert.Contains(Play.Output.Skip(printed), l => l.StartsWith("sound effectBeep") && l.EndsWith(" 0.3"));
        Assert.Contains("Error: SendMessage SetDestination has no receiver!", Play.Output.Skip(printed));
    }

    // --- End screen ---

    [Fact]
    public void TildeOnTheEndScreenGoesOnToTheTitle()
    {
        Play.Start();
        Play.EnterFirstRoom();
        // x -64 is inside the elevator entrance, so space goes straight to level 3.
        Play.Put("PlayerCharacter", -64, -14);
        Play.Do("wait 1", "tap space", "wait 1");
        Assert.Equal(3, Application.loadedLevel);
        // The end screen does not move on by itself within five frames; tilde leaves it for the
        // title, which draws the player's name in its name field.
        Play.Do("wait 5");
        Assert.Equal(3, Application.loadedLevel);
        Play.Do("tap backquote", "wait 1");
        Assert.Equal(0, Application.loadedLevel);
        Assert.Contains(Play.Drawn, d => d.StartsWith("text styleNameText") && d.EndsWith("\"Ada\""));
    }
}
