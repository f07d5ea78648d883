/*
 * Checks single rules behind the jobs. Each fact runs the game through Play and then reaches into
 * it directly: it sets PlayerData fields, car upgrades, task radii or crane angles, and calls
 * methods such as SetMission, IncrementItem, Popup, UpgradeBreaks or ReleaseSmoothAll without the
 * host's input. The facts are grouped into menu and saves, missions, free ride and the race,
 * driving aids, cranes, towing and trees, and car bodies. Each begins with a new run; only a
 * reused save folder carries anything over.
 */
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on, grouped by the part they belong to.
/// </summary>
public class RuleTests
{
    // Menu, garage and saved progress.

    [Fact]
    public void StartWaitsForARegimeAndACarNotBoughtCannotBeChosen()
    {
        // With no regime chosen, Start leaves the menu scene as it is. Car2, index 1 and not
        // bought, leaves the current car null.
        Play.NewRun();
        Play.Do("click Car2", "click Start");
        Assert.Equal("menu", Engine.sceneName);
        Assert.Null(PlayerData.instance.GetCurrentCar());
    }

    [Fact]
    public void GarageInMissionsShowsTheMenuCarAndTurnsTheTopLevelOff()
    {
        Play.NewRun();
        // The first car starts at engine level 11 and brake level 10 with 8000 gold. The garage is
        // opened from Missions, so the mission start button shows instead of the free ride one.
        PlayerData.instance.playerCars[0].engineUpgrade = 11;
        PlayerData.instance.playerCars[0].brakeUpgrade = 10;
        PlayerData.Gold = 8000;
        Play.Do("click Missions", "click GarageOpen");
        Assert.True(Play.Active("MissionStart") && !Play.Active("FreeRideStart"));
        // At level 11 the engine still shows a price of 10000, but its button is off.
        Assert.Equal(("LEVEL 11", "10000"), (Play.Text("EngineLevel"), Play.Text("EnginePrice")));
        Assert.False(Play.Get<Button>("UpgradeEngine").interactable);

        // Brakes from 10 to 11 cost 8000 − 1000 = 7000, and then that button turns off too.
        Play.Do("click UpgradeBrakes");
        Assert.Equal(("LEVEL 11", "1000"), (Play.Text("BrakeLevel"), Play.Text("GarageGold")));
        Assert.False(Play.Get<Button>("UpgradeBrakes").interactable);
        // Past the top level nothing is bought, even with the gold for it.
        PlayerData.Gold = 10000;
        // UpgradeBreaks is called directly, past the disabled button, and leaves level 11 and all
        // 10000 gold.
        Play.Get<UpgradeController>("Garage").UpgradeBreaks();
        Assert.Equal(("LEVEL 11", 10000), (Play.Text("BrakeLevel"), PlayerData.Gold));
    }

    [Fact]
    public void SavedGoldWithoutASaveFileStartsTheDefaultGarageAndWritesTheFile()
    {
        // Gold 700 is saved in PlayerPrefs during the first run. The second run on that folder
        // takes its gold from there and builds the default nine-car garage.
        Play.NewRun();
        PlayerPrefs.SetInt("GoldCurrent", 700);
        PlayerPrefs.Save();
        Play.NewRun(Play.Folder);
        Assert.Equal(700, PlayerData.Gold);
        Assert.Equal(9, PlayerData.instance.playerCars.Length);
        // The save file has a fixed name, playerDatav0_1.dat, in the persistent data folder.
        Assert.True(File.Exists(Path.Combine(Play.Folder, "playerDatav0_1.dat")));
    }

    [Fact]
    public void SaveFileHoldingAnUnexpectedTypeIsRefused()
    {
        Play.NewRun();
        // The game saves first, then the file is overwritten with a serialized ArrayList. LoadData
        // refuses it with a SerializationException instead of reading it.
        PlayerData.instance.SaveData();
        using (var file = File.Create(Path.Combine(Play.Folder, "playerDatav0_1.dat")))
            new BinaryFormatter().Serialize(file, new ArrayList { 1 });
        Assert.Throws<SerializationException>(() => PlayerData.instance.LoadData());
    }

    // Missions.

    [Fact]
    public void MissionDescriptionWaitsForTheTutorialOnMissionOne()
    {
        // On mission 1 with the tutorials not done, the description panel stays hidden until
        // TutorialDone is clicked.
        Play.Missions(1, tutorialsDone: false);
        Assert.False(Play.Active("TextPanel"));
        Play.Do("click TutorialDone");
        Assert.True(Play.Active("TextPanel"));
        Assert.StartsWith("Mission 1\n", Play.Text("TextPanelText"));
    }

    [Fact]
    public void MissionCompletesOnlyByTheCounterItsTaskAsksFor()
    {
        Play.Missions(0);
        var tasks = GameManager.instance.taskController;
        // Mission 0 counts logs in the cart. An evacuated car and a chopped tree leave it unwon;
        // one log wins it.
        tasks.IncrementItem(ItemType.CarEvacuated);
        tasks.IncrementItem(ItemType.TreeChoped);
        Assert.False(Play.Active("WinMenu"));
        tasks.IncrementItem(ItemType.LogInCart);
        Assert.True(Play.Active("WinMenu"));
    }

    [Fact]
    public void MissionZoneHidesTheArrowInsideAndATaskWithoutRadiusHasNoZone()
    {
        Play.Missions(0);
        var tasks = GameManager.instance.taskController;
        // Entering the zone marks it correct and hides the arrow; leaving undoes both.
        Play.Do("enter TaskZone");
        Assert.True(tasks.correct_zone);
        Assert.False(Play.Active("Arrow"));
        Play.Do("exit TaskZone");
        Assert.False(tasks.correct_zone);
        Assert.True(Play.Active("Arrow"));

        // A task with radius 0 has no zone. SetMission disables the sphere collider and counts the
        // player as already in the zone, so the arrow stays hidden.
        tasks.tasks[4].radius = 0;
        tasks.SetMission(4);
        Assert.False(tasks.GetComponent<SphereCollider>().enabled);
        Assert.True(tasks.correct_zone);
        Assert.False(Play.Active("Arrow"));
    }

    [Fact]
    public void CargoRidesInTheLogTriggerAndLeavingTheTruckLosesTwoSecondsLater()
    {
        Play.Missions(1);
        // A log inside the log trigger is parented to it so it rides along. Leaving returns it to
        // the scene root.
        Play.Do("enter LogTrigger LoggingLog1");
        Assert.Same(Play.Find("LogTrigger").transform, Play.Find("LoggingLog1").transform.parent);
        Play.Do("exit LogTrigger LoggingLog1");
        Assert.Null(Play.Find("LoggingLog1").transform.parent);

        // A log leaving the cargo zone loses the mission 2 s later: not at 1.9 s, but by 2.1 s.
        Play.Do("exit CargoZone LoggingLog1", "wait 1.9");
        Assert.False(Play.Active("LoseScreen"));
        Play.Do("wait 0.2");
        Assert.True(Play.Active("LoseScreen"));
    }

    [Fact]
    public void LogTouchingTheTerrainLosesAndHidesTheRopeLines()
    {
        Play.FreeRide();
        // Engine.Collide feeds the collision in directly with zero relative velocity. A log
        // touching the terrain loses at once, shows the lost-log message and turns the rope line
        // off.
        Engine.Collide(Play.Get<Collider>("LoggingLog1"), Play.Get<Collider>("Terrain"), Vector3.zero);
        Assert.True(Play.Active("LoseScreen") && Play.Active("LostLogMessage"));
        Assert.False(Play.Get<LineRenderer>("RopeLine").enabled);
    }

    // Free ride and the time race.

    [Fact]
    public void FreeRideTakesOneTaskAtATimeAndDismissDropsIt()
    {
        Play.FreeRide();
        var freeRide = GameManager.instance.freeRideTaskController;
        // While the race giver's task is open, entering the evacuation giver does not replace it.
        Play.Do("enter GiverRace", "enter GiverEvacuation");
        Assert.Same(Play.Get<TaskGiver>("GiverRace"), freeRide.CurrentTaskGiver);

        // Dismiss drops the task, restores timeScale 1, hides the task mark and blocks the race
        // giver. Entering the evacuation giver then takes that task.
        Play.Do("click Dismiss", "wait 0.1");
        Assert.Null(freeRide.CurrentTask);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Play.Active("TaskMark"));
        Assert.True(Play.Get<TaskGiver>("GiverRace").BlockMission);
        Play.Do("enter GiverEvacuation");
        Assert.Same(Play.Get<TaskGiver>("GiverEvacuation"), freeRide.CurrentTaskGiver);
    }

    [Fact]
    public void GiverThatDrawsANewTaskPutsBackThatTasksProps()
    {
        Play.FreeRide();
        var giver = Play.Get<TaskGiver>("GiverRace");
        // The race giver now draws from a container holding only the evacuation task, so its
        // second visit, after the 300 s wait, offers that task.
        giver.chooseRandomly = true;
        giver.randomMissionContainer = new[] { Play.Get<TaskGiver>("GiverEvacuation").task };
        var broken = Play.Find("LoggingTruckBroken").transform;
        var start = broken.position;
        Play.Do("enter GiverRace", "click Accept", "enter RaceFinish", "click Continue", "wait 301");
        // The broken truck shown by the drawn task is moved away, and dismissing the task puts it
        // back where it started.
        Play.Do("enter GiverRace", "move LoggingTruckBroken 50 0 50", "click Dismiss", "wait 0.1");
        Assert.Equal(start, broken.position);
    }

    [Fact]
    public void HitsUnderSevenCostNothingAndThePenaltyStopsAtZero()
    {
        Play.FreeRide();
        Play.Do("enter GiverRace", "click Accept");
        var timer = GameManager.instance.timer;
        // A hit at 6.9 is under 7 and costs nothing, so 90 s remain. With 20 s left, a hit at 8
        // takes the 30 but stops at 0 rather than −10.
        Play.Do("hit TowTruck Terrain 6.9");
        Assert.Equal(90f, timer.residualTime);
        timer.residualTime = 20;
        Play.Do("hit TowTruck Terrain 8");
        Assert.Equal(0f, timer.residualTime);
    }

    [Fact]
    public void SecondTimeRaceRunningOutLosesTheTaskOnce()
    {
        Play.FreeRide();
        Play.Do("enter GiverRace", "click Accept", "enter RaceFinish", "click Continue", "wait 301");
        Play.Do("enter GiverRace", "click Accept");
        // Sounds are cleared so the count below sees only this race. After 90.5 s the task is lost
        // once, with one fail sound, and the common GUI is hidden.
        Engine.soundsStarted.Clear();
        Play.Do("wait 90.5");
        Assert.True(Play.Active("LoseFreeRideTask"));
        Assert.False(Play.Active("CommonGUI"));
        Assert.Equal(1, Play.Sounds("fail"));
    }

    [Fact]
    public void PopupPoolGrowsWhenEmptyAndReusesReturnedPopups()
    {
        Play.FreeRide();
        var pool = Play.Find("Pool/Popup").transform;
        // Two popups at once grow the pool to three children. After 1.1 s both are inactive, and a
        // third popup reuses child 1 without growing the pool.
        GameManager.instance.Popup("a");
        GameManager.instance.Popup("b");
        Assert.Equal(3, pool.childCount);
        Play.Do("wait 1.1");
        Assert.False(pool.GetChild(1).gameObject.activeSelf || pool.GetChild(2).gameObject.activeSelf);
        GameManager.instance.Popup("c");
        Assert.Equal(3, pool.childCount);
        Assert.Equal("c", pool.GetChild(1).GetComponent<Text>().text);
    }

    // Driving aids.

    [Fact]
    public void SteeringTypesSetTheController()
    {
        Play.FreeRide();
        // Steer1 uses the wheel, Steer2 the accelerometer and Steer3 neither. Each choice is also
        // stored in PlayerData.steeringType.
        var expected = new[] { (true, false), (false, true), (false, false) };
        for (int type = 1; type <= 3; type++)
        {
            Play.Do("click Steer" + type);
            Assert.Equal(expected[type - 1], (Play.Rcc.steeringWheelControl, Play.Rcc.useAccelerometerForSteer));
            Assert.Equal(type, PlayerData.steeringType);
        }
    }

    [Fact]
    public void DiffLockTogglesAndTheTowGearReversesOnlyBelowSecondGear()
    {
        Play.FreeRide();
        // Locking the differential turns automatic gears off and shows the on icon; unlocking
        // restores both.
        Play.Do("click DiffLock");
        Assert.True(Play.Rcc.diffLock && !Play.Rcc.automaticGear && Play.Active("DiffLockOn"));
        Play.Do("click DiffLock");
        Assert.True(!Play.Rcc.diffLock && Play.Rcc.automaticGear && Play.Active("DiffLockOff"));

        // In gear 1 the Gear button engages reverse and sets the gear box scrollbar to 1, and a
        // second click releases it. With currentGear 2, a click does not reverse.
        Play.Do("click Gear");
        Assert.True(Play.Rcc.reverseGear && Play.Rcc.currentGear == 1 && Play.Get<Scrollbar>("GearBox").value == 1);
        Play.Do("click Gear");
        Assert.False(Play.Rcc.reverseGear);
        Play.Rcc.currentGear = 2;
        Play.Do("click Gear");
        Assert.False(Play.Rcc.reverseGear);
    }

    // Cranes.

    [Fact]
    public void TimberTurntableIgnoresSmallInputAndKeepsWithin120Degrees()
    {
        Play.Missions(0);
        var turntable = Play.Find("TimberTurntable").transform;
        // Half stick is ignored. Full stick for 8 s, about 160° at the 20° a second shown below,
        // stops at 120. Full reverse for 15 s stops at −120, which reads 240.
        Play.Do("stick RotationStickHor2 0.5", "wait 1");
        Assert.Equal(0f, turntable.localEulerAngles.y);
        Play.Do("stick RotationStickHor2 1", "wait 8");
        Assert.Equal(120f, turntable.localEulerAngles.y, 1);
        Play.Do("stick RotationStickHor2 -1", "wait 15", "stick RotationStickHor2 0");
        Assert.Equal(240f, turntable.localEulerAngles.y, 1);
        // The crane GUI is not shown, so the turning made no hydraulic sound.
        Assert.DoesNotContain("hydraulic", Engine.soundsStarted);

        // Released there, the limits are measured from 240: idle stays, input turns it on from there.
        Play.Do("click TimberToCrane", "click TimberReleaseAll", "wait 0.5");
        Assert.Equal(240f, turntable.localEulerAngles.y, 1);
        // One second of reverse stick turns 20° further, from 240 to 220, since the new limits
        // count from 240.
        Play.Do("stick RotationStickHor2 -1", "wait 1", "stick RotationStickHor2 0");
        Assert.Equal(220f, turntable.localEulerAngles.y, 0);
    }

    [Fact]
    public void CraneJointMovesAtMostAStepOf012Degrees()
    {
        Play.Missions(0);
        var boom = Play.Find("TimberBoomUnit").transform;
        Play.Do("click TimberToCrane", "press TimberBoom", "slide TimberBoom 0");
        // localEulerAngles wrap into [0, 360), so a start at 0 is taken as 360 to measure a
        // decrease that reads just under 360. The move in 0.1 s must fall between 0.5° and 0.73°.
        float before = boom.localEulerAngles.x;
        Play.Do("wait 0.1", "release TimberBoom");
        float moved = (before == 0 ? 360 : before) - boom.localEulerAngles.x;
        Assert.InRange(moved, 0.5f, 0.73f);
    }

    [Fact]
    public void CraneSmoothReleaseTurnsEachJointBackTheShortWayAndKeepsItsTilt()
    {
        Play.Missions(0);
        var turntable = Play.Find("TimberTurntable").transform;
        var boom = Play.Find("TimberBoomUnit").transform;
        // The turntable starts at 350 and the boom at y 10, so the short way back is +10° and
        // −10°. DeltaAngle accepts a reading on either side of 0, and the boom's 30° x tilt stays.
        turntable.localEulerAngles = new Vector3(0, 350, 0);
        boom.localEulerAngles = new Vector3(30, 10, 0);
        Play.Get<TimberTruckManipulator>("TimberTruck").ReleaseSmoothAll();
        Play.Do("wait 6");
        Assert.InRange(Mathf.DeltaAngle(turntable.localEulerAngles.y, 0), -1, 1);
        Assert.InRange(Mathf.DeltaAngle(boom.localEulerAngles.y, 0), -1, 1);
        Assert.Equal(30f, boom.localEulerAngles.x, 2);
    }

    [Fact]
    public void LoggingCraneTurnsOnAnyStickInputWithItsOwnSound()
    {
        Play.Missions(3);
        // The hydraulic sound is the logging truck's own AudioSource, and it plays only while the
        // stick is off centre. Unlike the timber crane, a 0.1 input already turns the turntable
        // 25–35° in 1 s.
        var hydraulic = Play.Get<AudioSource>("LoggingTruck");
        Play.Do("stick RotationStickHor3 0.1", "wait 1");
        Assert.InRange(Play.Find("LoggingTurntable").transform.localEulerAngles.y, 25, 35);
        Assert.True(hydraulic.isPlaying);
        Play.Do("stick RotationStickHor3 0");
        Assert.False(hydraulic.isPlaying);
    }

    [Fact]
    public void TowCraneKeepsWithinItsLimitsAndTheHooksFollowTheRopeEnds()
    {
        Play.FreeRide();
        // Holding each control at 0 long enough reaches its limit: boom x 345–350, hand z about 1,
        // rope scale y about 16. The left hook then sits within 1 mm of the left rope end.
        Play.Do("click TowToCrane", "press TowBoom", "slide TowBoom 0", "wait 5", "release TowBoom");
        Assert.InRange(Play.Find("TowCrane").transform.localEulerAngles.x, 345, 350);
        Play.Do("press TowHand", "slide TowHand 0", "wait 5", "release TowHand");
        Assert.InRange(Play.Find("TowCraneHand").transform.localPosition.z, 1, 1.01f);
        Play.Do("press TowRope", "slide TowRope 0", "wait 20", "release TowRope");
        Assert.InRange(Play.Find("TowRopeUnit").transform.localScale.y, 16, 16.05f);
        Assert.Contains("hydraulic", Engine.soundsStarted);
        var distance = Vector3.Distance(Play.Find("LeftRopeEnd").transform.position, Play.Find("LeftHook").transform.position);
        Assert.True(distance < 1e-3);
    }

    // Towing, logs and trees.

    [Fact]
    public void TowedTrucksLogsGetRigidbodiesThreeSecondsAfterItStandsUncoupled()
    {
        Play.FreeRide();
        // The broken truck's logs get rigidbodies 3 s after the task is accepted: none at 2.9 s,
        // present by 3.1 s.
        Play.Do("enter GiverEvacuation", "click Accept", "wait 2.9");
        Assert.Null(Play.Get<Rigidbody>("BrokenLog1"));
        Play.Do("wait 0.2");
        Assert.NotNull(Play.Get<Rigidbody>("BrokenLog1"));

        // While coupled, the truck's collider is off by 1.5 s. Uncoupling turns it back on within
        // 0.05 s and removes the logs' rigidbodies again.
        Play.Couple("LoggingTruckBroken");
        Play.Do("wait 1.5");
        Assert.False(Play.Get<Collider>("LoggingTruckBroken").enabled);
        Play.Do("click TowOnOff", "wait 0.05");
        Assert.True(Play.Get<Collider>("LoggingTruckBroken").enabled);
        Assert.Null(Play.Get<Rigidbody>("BrokenLog1"));
    }

    [Fact]
    public void CraneHandHidesATreeAndTheCartCountsALogOnce()
    {
        Play.Missions(3);
        // The logging crane hand entering a tree hides the tree's renderer.
        Play.Do("enter Trees/Tree1 logging_crane_hand");
        Assert.False(Play.Get<MeshRenderer>("Trees/Tree1").enabled);
        var tasks = GameManager.instance.taskController;
        // The same log entering the cart twice counts once; leaving takes it off.
        Play.Do("enter Cart Trees/Tree1/TreeLog(Clone)", "enter Cart Trees/Tree1/TreeLog(Clone)");
        Assert.Equal(1, tasks.CurrentLogInCar);
        Play.Do("exit Cart Trees/Tree1/TreeLog(Clone)");
        Assert.Equal(0, tasks.CurrentLogInCar);
    }

    // Car bodies.

    [Theory]
    [InlineData(1.3f, 1.3f)]
    [InlineData(1.7f, 0.9f)]
    [InlineData(2.2f, 0.81f)]
    public void KostilBodyDampsAVelocityJumpByItsSize(float jumpedTo, float expected)
    {
        Play.FreeRide();
        var body = Play.Player.GetComponent<KostilBody>();
        // The old velocity is 1 along z and the body jumps to the case's value. After 0.05 s, 1.3
        // is kept, 1.7 gives 0.9 and 2.2 gives 0.81.
        body.oldVelosVector3 = new Vector3(0, 0, 1);
        body.curentVelosVector3 = body.SelfRigidbody.velocity = new Vector3(0, 0, jumpedTo);
        Play.Do("wait 0.05");
        Assert.Equal(expected, body.SelfRigidbody.velocity.z, 3);
    }

    [Fact]
    public void KostilBodyCapsSpinAndHoldsTheTrailerOfAStoppedTractor()
    {
        Play.FreeRide();
        var car = Play.Player.GetComponent<Rigidbody>();
        var trailer = Play.Get<Rigidbody>("KirovetsTrailer1");
        // A spin of 0.5 about y is capped to 0.1. The tractor's trailer has its rotation frozen
        // while the tractor stands, and freed once it moves at 0.3.
        car.angularVelocity = new Vector3(0, 0.5f, 0);
        Play.Do("wait 0.05");
        Assert.Equal(0.1f, car.angularVelocity.y, 3);
        Assert.True(trailer.freezeRotation);
        Play.Get<Rigidbody>("Kirovets").velocity = new Vector3(0, 0, 0.3f);
        Play.Do("wait 0.05");
        Assert.False(trailer.freezeRotation);
    }
}
