/*
 * Plays end-to-end race tests through the game's own menu and input commands. The static Race
 * helper starts free or career races, then steers the player's car from the waypoint list. Each
 * test uses Race and the imported Play members to set up a race, drive it, and check game state,
 * HUD text, saved data and log lines. Race re-reads the cars from the scene on every access, so
 * helpers stay valid after a scene change or a new race in the same test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>Starts races from the menu and drives the player's car as a player would.</summary>
static class Race
{
    /// <summary>
    /// Free presses the race-type arrow this many times, so these values follow the menu's order of
    /// race types.
    /// </summary>
    public const int RaceType = 0, Knockout = 1, TimeTrial = 2, Drift = 3;

    /// <summary>
    /// A fresh scene search on every read, so a loaded scene's new car is picked up; First throws
    /// if no player car is present.
    /// </summary>
    public static Car Player => UnityEngine.Object.FindObjectsOfType<Car>().First(c => c.CarType == Car.type.player);
    public static List<Car> Opponents => UnityEngine.Object.FindObjectsOfType<Car>().Where(c => c.CarType == Car.type.target).ToList();
    public static GameManager Manager => GameManager.Instance;

    /// <summary>A free race of the given type from the menu, up to the moment the cars are let go.</summary>
    public static void Free(int type, int laps = 1)
    {
        // The loops below count presses from the menu's starting choice: Drift with laps 2 presses
        // RightRaceType three times and RightLaps once.
        Start();
        Do("click FreeModeButton");
        for (int i = 0; i < type; i++)
            Do("call FreeMode RightRaceType");
        for (int i = 1; i < laps; i++)
            Do("call FreeMode RightLaps");
        // The two waits bring the race to the point where the cars are let go; tests that start
        // driving at once depend on them.
        Do("call FreeMode StartLevel", "wait 5.1", "wait 16.1");
    }

    /// <summary>A career level from the menu; prepare runs on the loaded save first.</summary>
    public static void Career(int level, Action prepare = null)
    {
        Start();
        // Runs after Start has loaded the save and before the level is entered, so edits to Data
        // shape the race that follows.
        prepare?.Invoke();
        EnterLevel(level);
    }

    /// <summary>From the menu, a career level up to the moment the cars are let go.</summary>
    public static void EnterLevel(int level)
    {
        // The chapter slot is the remainder of level by MenuScene.LevelsPerChapter; level 0 gives
        // slot 0.
        Do("call LevelSelection SelectLevel " + level, "call LevelSelection SelecChapterLevel " + level % MenuScene.LevelsPerChapter,
            "click CareerButton", "call LevelSelection StartLevel", "wait 5.1", "wait 16.1");
    }

    /// <summary>
    /// Holds the stick toward the waypoints ahead and the throttle at about the cruise speed,
    /// until done or the time is up.
    /// </summary>
    public static void Drive(Func<bool> done, float cruise = 40, float seconds = 60)
    {
        // Aims two waypoints past the car's current one, with modulo wrap-around, so the car does
        // not steer at a point it is already passing.
        var waypoints = Find<WaypointGroup>().waypointList;
        // t advances by the 0.1 s waited each step, so seconds limits game time, not real time;
        // done is checked before each step.
        for (float t = 0; t < seconds && !done(); t += 0.1f)
        {
            var car = Player;
            var target = waypoints[(car.currentWayPoint + 2) % waypoints.Count] - car.transform.position;
            var local = car.transform.InverseTransformDirection(target);
            // Atan2(x, z) of the local direction is the signed angle off the nose in radians;
            // doubling and clamping gives full lock from about 0.5 rad. A target 0.25 rad to the
            // right gives steer 0.5.
            float steer = Mathf.Clamp(Mathf.Atan2(local.x, local.z) * 2, -1, 1);
            // Invariant culture keeps the decimal point as a dot (for example "-0.5") whatever the
            // machine's locale. Throttle is all or nothing around cruise.
            Do("hold Horizontal " + steer.ToString(CultureInfo.InvariantCulture), "hold Vertical " + (car.movement.speed < cruise ? 1 : 0), "wait 0.1");
        }
    }

    /// <summary>Fires the NOS off the line, to lead from the start.</summary>
    public static void Getaway()
    {
        // A 0.05 s tap on Jump fires NOS, as the tests that check onNOS show; the throttle stays
        // held after return.
        Do("hold Vertical 1", "hold Jump 1", "wait 0.05", "hold Jump 0", "wait 1");
    }

    public static void DriveLaps(int laps, float cruise = 40)
    {
        // Stops once currentLap reaches laps, or after Drive's default 60 s.
        Drive(() => Player.currentLap >= laps, cruise);
    }

    public static void DriveToTheEnd(float cruise = 40)
    {
        // Runs until the manager reports game over, with a longer 120 s limit for a whole race.
        Drive(() => Manager.gameover, cruise, 120);
    }
}

/// <summary>
/// xUnit runs tests in one collection one after another, so these tests never share the engine at
/// the same time.
/// </summary>
[Collection("Engine")]
public class RaceTests
{
    [Fact]
    public void RaceStartsWithThePlayersCarOnTheGridAndTheHudAfterTheCountdown()
    {
        Race.Career(0);
        var player = Race.Player;
        var grid = Find<StartPoints>().points;
        // The player starts on the last grid point; the x positions must match to one decimal
        // place.
        Assert.Equal(grid[grid.Length - 1].position.x, player.transform.position.x, 1);
        Assert.Equal(Data.carData[0].carSpeed, player.movement.terminalVelocity);
        Assert.Equal(Data.playerName, player.riderName);
        Assert.Equal(Prefabs.OpponentCount, Race.Opponents.Count);
        Assert.All(Race.Manager.cars, c => Assert.True(c.isActive));
        Assert.NotNull(GameObject.Find("Tutorial(Clone)"));
        Assert.Null(GameObject.Find("Traffic"));
        Assert.True(Find<SoundManager>().BGM.isPlaying);
        Assert.Equal("InGame", Find<SoundManager>().inGameSnapShot.audioMixer.CurrentSnapshot.name);

        // The clock text is read before a one-second wait, so the next check shows that the clock
        // is running.
        string clock = Shown("RaceClock");
        Do("wait 1");
        Assert.Equal(1, PlayerCanvas.Instance.gameUICanvasGroup.alpha);
        Assert.NotEqual(clock, Shown("RaceClock"));
        Assert.StartsWith("POS", Shown("PositionHud"));
    }

    [Fact]
    public void TheCarHoversAcceleratesTurnsBrakesAndFiresNos()
    {
        Race.Free(Race.TimeTrial);
        var car = Race.Player;
        var movement = car.movement;
        Do("hold Vertical 1", "wait 2");
        Assert.True(movement.isOnGround);
        // The car is hovering: on the ground flag set, yet its height lies between 0.5 and 2.5.
        Assert.InRange(car.transform.position.y, 0.5f, 2.5f);
        Assert.True(movement.speed > 10);

        Do("hold Jump 1", "wait 0.05", "hold Jump 0");
        Assert.True(movement.onNOS);
        // NOS level is sampled after firing; half a second later it must have dropped.
        float nos = movement.nosAmount;
        Do("wait 0.5");
        Assert.True(movement.nosAmount < nos);

        var heading = car.transform.forward;
        Do("hold Horizontal -1", "wait 0.5", "hold Horizontal 0");
        Assert.True(Vector3.Angle(heading, car.transform.forward) > 10);

        float speed = movement.speed;
        // Releasing throttle and braking sets the drifting flag within 0.1 s and halves the speed
        // within 0.5 s in all.
        Do("hold Vertical 0", "hold Brake 1", "wait 0.1");
        Assert.True(movement.drifting);
        Do("wait 0.4");
        Assert.True(movement.speed < speed / 2);
    }

    [Fact]
    public void OnAPhoneThrottleIsFullTiltSteersAndTouchesBrakeOrFireNos()
    {
        Race.Free(Race.TimeTrial);
        var input = Race.Player.movement.playerInput;
        // On this platform the throttle is held full without any input.
        Do("platform Android", "wait 1");
        Assert.Equal(1, input.thruster);
        Do("touch 1800 500 Ended");
        Assert.True(Race.Player.movement.onNOS);
        Do("tilt -0.4", "wait 0.5");
        // The rudder is twice the tilt: -0.4 gives -0.8, checked to three decimal places.
        Assert.Equal(-0.8f, input.rudder, 3);
        Do("touch 100 500 Began");
        Assert.True(input.braking);
    }

    [Fact]
    public void OpponentsDriveRoundTheWaypoints()
    {
        Race.Free(Race.RaceType);
        Do("wait 10");
        // The message names the opponent and its distance, so a failure shows which car stalled.
        Assert.All(Race.Opponents, o => Assert.True(o.myTotalDistance > 100, o.name + " at " + o.myTotalDistance));
    }

    [Fact]
    public void WaypointZeroClosesALapAndTheHudShowsPositionLapsAndProgress()
    {
        // Two laps, so finishing one lap shows the final-lap notice instead of ending the race.
        Race.Free(Race.RaceType, laps: 2);
        Race.Getaway();
        Race.DriveLaps(1);
        Assert.Equal(1, Race.Player.currentLap);
        Assert.Equal("FinalLap", Shown("MainNotification"));
        Assert.InRange(Race.Player.totalLapTime, 5, 20);
        // A tunnel entered while still at waypoint 0 closes no lap.
        var tunnel = GameObject.Find("Tunnel").transform;
        tunnel.rotation = Race.Player.transform.rotation;
        // The tunnel is moved onto the player, facing the same way, while the car is still at
        // waypoint 0.
        tunnel.position = Race.Player.transform.position;
        Do("wait 0.1");
        Assert.Equal("Laps 1/2", Shown("LapsHud"));
        Assert.Equal("POS\t\t1/5", Shown("PositionHud"));
        // After one lap of two, the progress text, trimmed of its percent sign, lies between 40
        // and 60.
        Assert.InRange(int.Parse(Shown("Progress").TrimEnd('%')), 40, 60);

        // A free drift keeps the laps chosen in the menu.
        Race.Free(Race.Drift, laps: 2);
        Race.Getaway();
        Race.DriveLaps(1);
        Assert.Equal("FinalLap", Shown("MainNotification"));
    }

    [Fact]
    public void WrongWayIsFlaggedAndWreckedOpponentsComeBack()
    {
        Race.Free(Race.RaceType);
        // Half throttle and full left lock for three seconds turn the car to face back along the
        // track.
        Do("hold Vertical 0.5", "hold Horizontal -1", "wait 3");
        Assert.True(Race.Player.wrongWay);
        Assert.True(IsOpen("WrongWay"));

        var opponent = Race.Opponents[0];
        int waypoint = opponent.currentWayPoint;
        opponent.DestroyCarReturn();
        Assert.False(opponent.gameObject.activeSelf);
        // Polls at most 40 times 0.05 s, which is 2 s, until the wrecked opponent is active again.
        for (int i = 0; i < 40 && !opponent.gameObject.activeSelf; i++)
            Do("wait 0.05");
        Assert.False(opponent.destroyed);
        // The car comes back within 5 units of the waypoint it had reached before it was wrecked.
        Assert.True(Vector3.Distance(Find<WaypointGroup>().waypointList[waypoint], opponent.transform.position) < 5);
    }

    [Fact]
    public void WinningACareerRacePaysSavesMarksTheLevelAndFillsTheEndPanel()
    {
        Race.Career(0);
        int balance = Data.balance;
        Race.Getaway();
        Race.DriveToTheEnd();
        Assert.Equal(1, Race.Manager.playerPosition);
        // The payout is the position reward 50 plus the level reward 100, matching the end panel's
        // total of 150.
        Assert.Equal(balance + 50 + 100, Saved.balance);
        Assert.Equal(50, Saved.playerXp);
        Assert.Equal(1, Saved.levelsCompleted[0]);
        Assert.Equal(1, Saved.chapters[0].completeLevels[0]);
        Assert.True(Logged("Level Completed0"));
        Assert.True(IsOpen("EndLevelPanel"));
        // After the finish a ShipAI sits on the player's car and the car stays active.
        Assert.NotNull(Race.Player.GetComponent<ShipAI>());
        Assert.True(Race.Player.isActive);

        Assert.Equal("1", Shown("EndPosition"));
        Assert.Equal("100", Shown("LevelReward"));
        Assert.Equal("50", Shown("PositionReward"));
        Assert.Equal("0x 20", Shown("TakeDowns"));
        Assert.Equal("150", Shown("Total"));

        Do("call PlayerCanvas ShowLeaderboard");
        var rows = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Image>().Where(i => i.name == "LeaderboardRow(Clone)").ToList();
        // One leaderboard row per opponent plus one for the player; the player's row is the green
        // one.
        Assert.Equal(Prefabs.OpponentCount + 1, rows.Count);
        Assert.Equal(Color.green, rows.Single(r => r.GetComponentsInChildren<TMPro.TextMeshProUGUI>()[1].text == "Player").color);
        Assert.Equal("1", rows[0].GetComponentsInChildren<TMPro.TextMeshProUGUI>()[0].text);
    }

    [Fact]
    public void OtherPlacesPayLessAndTheThirdLevelOfAChapterUnlocksTheNext()
    {
        Race.Free(Race.RaceType);
        // No getaway and a six-second head start for the opponents, so the player finishes behind
        // at least one of them.
        Do("wait 6");
        int balance = Data.balance;
        Race.DriveToTheEnd();
        Assert.True(Race.Manager.playerPosition > 1);
        // A lower place pays 10 plus 20 and no experience.
        Assert.Equal(balance + 10 + 20, Saved.balance);
        Assert.Equal(0, Saved.playerXp);
        Assert.True(IsOpen("DetailPanel"));

        // Levels 0 and 1 of chapter 0 are marked done, so finishing level 2 completes the chapter.
        Race.Career(2, () => Data.chapters[0].completeLevels = new[] { 1, 1, 0 });
        Race.DriveToTheEnd();
        Assert.True(Saved.chapters[1].unlocked);
        Assert.True(Saved.carData[1].unlocked);
        // Both rewards are queued, the car before the chapter.
        Assert.Equal(new[] { "CarReward", "ChapterReward" }, RuntimeData.Instance.rewardQueue.Select(r => r.rewardType));
    }

    [Fact]
    public void KnockoutRemovesTheLastCarEachLapAndTheLeaderWins()
    {
        Race.Free(Race.Knockout, laps: 4);
        int balance = Data.balance;
        Race.Getaway();
        Race.DriveLaps(1);
        // After one lap manager.cars holds one car fewer than the player plus the opponents, and
        // exactly one opponent is inactive.
        Assert.Equal(Prefabs.OpponentCount, Race.Manager.cars.Count);
        Assert.Equal(1, Race.Opponents.Count(o => !o.isActive));
        Race.DriveToTheEnd();
        Assert.Equal(1, Race.Manager.playerPosition);
        Assert.Equal(balance + 50 + 100, Saved.balance);
        Assert.True(Logged("Level Complete9") && !Logged("Level Failed9"));

        // Knocked out: the end panel pays once.
        Race.Free(Race.Knockout);
        balance = Data.balance;
        // An eight-second late start at cruise 25 leaves the player last on the lap, so the player
        // is knocked out.
        Do("wait 8");
        Race.DriveLaps(1, cruise: 25);
        Assert.True(Race.Manager.gameover);
        Assert.True(Logged("Level Failed9"));
        // Only the lower-place payout of 10 plus 20 is added, once.
        Assert.Equal(balance + 10 + 20, Saved.balance);
    }

    [Fact]
    public void TimeTrialChargesAWallHitWhichPushesTheCarOffAndEndsWithTheClock()
    {
        Race.Free(Race.TimeTrial);
        var trial = (TimeTrailManager)Race.Manager;
        // The clock waits for the countdown: 100 s are left when the cars are let go.
        Assert.Equal("1:39", Shown("Timer"));
        Do("hold Vertical 1", "wait 2.5");
        float before = trial.timeFoRace;
        Do("wait 1");
        // The one second of driving is joined by a two-second charge for the wall hit, checked to
        // one decimal place.
        Assert.Equal(before - 1 - 2, trial.timeFoRace, 1);

        // Another collision within a second of the penalty is free; after that it costs again.
        var collided = (Delegate)typeof(VehicleVFX).GetField("OnCollided", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        before = trial.timeFoRace;
        collided.DynamicInvoke();
        Assert.Equal(before, trial.timeFoRace);
        float x = Race.Player.transform.position.x;
        Do("wait 1");
        // Within the following second the car has been pushed more than 3 units along x.
        Assert.True(Race.Player.transform.position.x > x + 3);
        before = trial.timeFoRace;
        collided.DynamicInvoke();
        Assert.Equal(before - 2, trial.timeFoRace);

        // With the throttle released, 95 s runs the clock out, so the trial ends as a failure.
        Do("hold Vertical 0", "wait 95");
        Assert.True(trial.gameover);
        Assert.True(IsOpen("EndLevelPanel"));
        Assert.True(Logged("Level Failed9"));
    }

    [Fact]
    public void DriftingFillsTheObjectiveAndRunningOutOfTimeFails()
    {
        Race.Free(Race.Drift);
        int balance = Data.balance;
        Do("hold Vertical 1", "hold Brake 1", "wait 5");
        // The HUD reads score/target: five seconds of throttle with brake gives 90 to 101 out of
        // 500.
        Assert.InRange(float.Parse(Shown("LapsHud").Split('/')[0]), 90, 101);
        Assert.Equal("500", Shown("LapsHud").Split('/')[1]);
        Do("wait 22");
        Assert.True(Race.Manager.gameover);
        Assert.Equal(balance + 50 + 100, Saved.balance);
        AssertTheAiDrivesThePlayersCar();

        // The next race in the same run pays only its own record: the failed reward.
        Race.Free(Race.Drift);
        balance = Data.balance;
        var drift = (DriftManager)Race.Manager;
        Do("hold Vertical 1", "wait 2.5");
        float before = drift.timeFoRace;
        Do("wait 1");
        // In drift mode a wall hit costs five seconds on top of the one that passed.
        Assert.Equal(before - 1 - 5, drift.timeFoRace, 1);
        Do("hold Vertical 0", "wait 95");
        Assert.True(drift.gameover);
        Assert.True(Logged("Level Failed9"));
        // Only 20 is added, so the earlier race's payout is not added a second time.
        Assert.Equal(balance + 20, Saved.balance);
        AssertTheAiDrivesThePlayersCar();
    }

    static void AssertTheAiDrivesThePlayersCar()
    {
        // With all inputs released, the player's car must still exceed speed 10 after 3 s, so the
        // attached ShipAI is driving.
        Assert.NotNull(Race.Player.GetComponent<ShipAI>());
        Do("hold Vertical 0", "hold Brake 0", "wait 3");
        Assert.True(Race.Player.movement.speed > 10);
    }

    [Fact]
    public void RammingOnNosTakesACarDownAndAPickupRefillsNos()
    {
        // An upgraded car (three acceleration upgrades) cuts across its neighbour off the line.
        Race.Career(0, () => Data.carData[0].carAccel = 23);
        // Full left lock for 0.3 s, then NOS for 1.5 s, drives the car into its neighbour.
        Do("hold Vertical 1", "hold Horizontal -1", "wait 0.3", "hold Jump 1", "wait 0.05", "hold Jump 0", "wait 1.5");
        Assert.Equal(1, PlayerRunTimeData.Instance.takeDowns);
        Assert.Equal("Racer TakeDown", Shown("MainNotification"));
        Assert.Equal(1, Race.Manager.enemyCars.Count(o => o.destroyed));
        // A take-down slows time below normal speed.
        Assert.True(Time.timeScale < 1);

        var movement = Race.Player.movement;
        movement.nosAmount = 1.8f;
        // Starting from 1.8, one pickup fills NOS to exactly maxNos.
        movement.IncreamentNos();
        Assert.Equal(movement.maxNos, movement.nosAmount);

        // Back to the menu and into the next race: its end panel counts none of the last race's take-downs.
        Do("wait 41", "call PlayerCanvas ChangeScene Menu", "wait 5.1");
        Race.EnterLevel(1);
        Do("wait 8");
        Race.DriveLaps(1, cruise: 25);
        // The new race's panel shows no take-downs, although one was scored before the scene
        // change.
        Assert.Equal("0x 20", Shown("TakeDowns"));
    }

    [Fact]
    public void PauseAdsAnalyticsAndBackToTheMenu()
    {
        Race.Free(Race.TimeTrial);
        Do("call PlayerCanvas Pause");
        // Pausing sets the time scale to 0.01, not zero; a second call restores 1.
        Assert.Equal(0.01f, Time.timeScale, 3);
        Do("call PlayerCanvas Pause");
        Assert.Equal(1, Time.timeScale);

        Do("call PlayerCanvas AddCalling Finish");
        Assert.True(Logged("Ad would show"));
        Assert.True(Logged("Finish"));
        // The log is cleared so the next checks see only the calls made with ads removed.
        EngineHost.Log.Clear();
        Data.removeAds = true;
        Do("call PlayerCanvas AddCalling Finish", "call PlayerCanvas ReleaseMemory");
        // With removeAds set, no ad is logged, but the Finish event still is.
        Assert.False(Logged("Ad would show"));
        Assert.True(Logged("Finish"));

        Do("call PlayerCanvas ChangeScene Menu", "wait 2.1");
        // After the scene change, loading is shown at 2.1 s; three seconds later the menu's
        // vehicle selection exists and no error was logged.
        Assert.True(IsOpen("Loading"));
        Do("wait 3");
        Assert.NotNull(Find<VehicleSelection>());
        Assert.False(Logged("Error"));
    }

    [Fact]
    public void CameraEffectsFollowSpeed()
    {
        Race.Free(Race.TimeTrial);
        var lens = Find<Cinemachine.CinemachineVirtualCamera>();
        Do("hold Vertical 1", "hold Horizontal -1", "wait 2");
        Assert.True(Find<RadialBlur>().intensity > 0);
        Assert.True(Find<Cinemachine.CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain > 0);
        // A left turn at speed tilts the lens to a negative Dutch angle.
        Assert.True(lens.m_Lens.Dutch < 0);
        Do("hold Jump 1", "wait 0.02");
        Assert.True(Find<ChromaticAbriation>().intensity > 0.01f);
        Do("hold Jump 0", "wait 2");
        // Chromatic aberration rises within 0.02 s of NOS and falls below 0.01 within 2 s of
        // letting go.
        Assert.True(Find<ChromaticAbriation>().intensity < 0.01f);
    }

    [Fact]
    public void OnlyThePlayerInTheTunnelSwitchesTheMixAndTheWeather()
    {
        Race.Free(Race.RaceType);
        var mixer = Find<SoundManager>().inGameSnapShot.audioMixer;
        var weather = GameObject.Find("Weather").GetComponent<ParticleSystem>();
        Do("wait 9");
        // Some opponent has passed half the waypoints, yet the mix is still InGame, so opponents
        // do not switch it.
        Assert.Contains(Race.Opponents, o => o.currentWayPoint > TrackScene.Waypoints / 2);
        Assert.Equal("InGame", mixer.CurrentSnapshot.name);

        // Drives until the player's tunnel entry switches the snapshot, then on until it switches
        // back, checking the weather each time.
        Race.Drive(() => mixer.CurrentSnapshot.name == "Tunnel", seconds: 20);
        Assert.False(weather.isPlaying);
        Race.Drive(() => mixer.CurrentSnapshot.name == "Outside", seconds: 10);
        Assert.True(weather.isPlaying);
    }

    [Fact]
    public void TheTrackVisualiserFollowsTheLowBand()
    {
        Race.Free(Race.TimeTrial);
        Assert.True(GameObject.Find("TrackVisualizer").GetComponent<MeshRenderer>().material.GetFloat("_DispAmount") > 0);
    }

    [Fact]
    public void WaypointCollidersAreBuiltOncePerWaypointFacingTheNext()
    {
        Race.Free(Race.TimeTrial);
        // Calling the builder again must not add children: the count stays one per waypoint.
        Do("call WaypointGroup AddWaypointColliders");
        var group = Find<WaypointGroup>();
        Assert.Equal(TrackScene.Waypoints, group.transform.childCount);
        for (int i = 0; i < group.transform.childCount; i++)
        {
            var point = group.transform.GetChild(i);
            Assert.Equal(i.ToString(), point.name);
            Assert.True(point.CompareTag("WayPoint"));
            Assert.Equal(LayerMask.NameToLayer("WayPoint"), point.gameObject.layer);
            // The last waypoint wraps to waypoint 0, so every collider faces the next point within
            // one degree.
            var next = group.waypointList[(i + 1) % group.waypointList.Count];
            Assert.True(Vector3.Angle(point.forward, next - point.position) < 1);
        }
    }

    [Fact]
    public void TheFogDrawsTheCameraImageThroughItsMaterial()
    {
        Race.Free(Race.TimeTrial);
        var camera = Camera.main;
        // The other two image effects are turned off, so the fog is the only effect drawing into
        // the 8 by 8 target.
        camera.GetComponent<RadialBlur>().enabled = false;
        camera.GetComponent<ChromaticAbriation>().enabled = false;
        camera.targetTexture = new RenderTexture(8, 8, 0);
        Do("wait 0.02");
        Assert.Same(camera.GetComponent<MultiColorFog>().material, camera.targetTexture.BlitMaterial);
    }

    [Fact]
    public void TheHoverControllerHoldsTheHeightAndClampsItsOutput()
    {
        Race.Free(Race.TimeTrial);
        float height = Race.Player.transform.position.y;
        Do("wait 2");
        // The hover height stays within 0.05 of its start over two seconds.
        Assert.InRange(Race.Player.transform.position.y, height - 0.05f, height + 0.05f);
        Assert.True(Race.Player.movement.isOnGround);

        var pid = new PIDController();
        // Large positive and negative errors give 1 and -1, so the controller's output is clamped
        // to that range.
        Assert.Equal(1, pid.Seek(100, 0));
        Assert.Equal(-1, pid.Seek(-100, 0));
    }
}
