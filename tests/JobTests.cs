/*
 * Drives the game from start to finish through Play. Each fact starts a new run, types host lines
 * such as clicks, trigger enters, moves, stick inputs and waits, and then checks scene objects,
 * PlayerData statics, PlayerPrefs, the sounds Engine recorded and the lines the host printed.
 * Play.Missions and Play.FreeRide reach a running game scene, with the mission tutorials marked
 * done. Runs share the game's statics and Engine, so the tests rely on Play.NewRun resetting them
 * and on parallel runs being turned off.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One short test for each job in the jobs list, played through the host's scenes and typed input.
/// </summary>
public class JobTests
{
    [Fact]
    public void ChooseAndStartSavesTheChoiceAndLoadsTheGame()
    {
        Play.NewRun();
        PlayerData.instance.playerCars[2].bought = true;
        // The Car buttons count from one. Car2 picks index 1, which is not bought and cannot be
        // chosen. Car3 picks index 2, marked bought just above, and that is the choice the asserts
        // read back.
        Play.Do("click FreeRide", "click Car2", "click Car3", "click Start");

        Assert.Equal("game", Engine.sceneName);
        Assert.Equal(GameRegime.Free, PlayerData.GameRegime);
        // GameManager.Start has read the save file again, so these come from it.
        Assert.Equal(CarType.UAZPatriotStock_3, PlayerData.instance.GetCurrentCar().type);
        Assert.Equal(2, PlayerData.currentCar);
        // With car index 2 the player is the logging truck and the logs giver is on. The
        // evacuation giver, active in FreeRide with the default car, is off.
        Assert.Same(Play.Find("LoggingTruck").transform, Play.Player);
        Assert.True(Play.Active("GiverLogs"));
        Assert.False(Play.Active("GiverEvacuation"));
    }

    [Fact]
    public void GarageUpgradeCostsTheShownPriceAndIsAppliedInTheGame()
    {
        Play.NewRun();
        Play.Do("click FreeRide", "click Car1", "click GarageOpen");
        Assert.Equal(("1500", "1000", "LEVEL 1"), (Play.Text("GarageGold"), Play.Text("EnginePrice"), Play.Text("EngineLevel")));

        // One upgrade takes 1500 − 1000, leaving 500, and the next level costs 1500. The second
        // click finds 500 short of 1500, so gold and level stay, and PlayerPrefs holds the 500
        // left.
        Play.Do("click UpgradeEngine");
        Assert.Equal(("500", "1500", "LEVEL 2"), (Play.Text("GarageGold"), Play.Text("EnginePrice"), Play.Text("EngineLevel")));
        Play.Do("click UpgradeEngine");
        Assert.Equal(("500", "LEVEL 2"), (Play.Text("GarageGold"), Play.Text("EngineLevel")));
        Assert.Equal(500, PlayerPrefs.GetInt("GoldCurrent"));

        Play.Do("click FreeRideStart");
        // Engine level 2 adds 2 x 5% of the base torque of 400.
        Assert.Equal(440f, Play.Rcc.engineTorque, 3);
    }

    [Fact]
    public void MissionStartSetsTheTaskCarCameraAndGui()
    {
        Play.NewRun();
        // NewRun resets missionLevel to 0, so this is mission 0. The asserts cover what a mission
        // start sets up: the zone on the cart, the arrow, the description, the player at
        // TimberStart with the other trucks off, the camera target, the timber GUI, the gold and
        // one printed ad line.
        Play.Do("click Missions", "click Start");

        var zone = Play.Find("TaskZone").transform;
        Assert.Equal(Play.Find("Cart").transform.position, zone.position);
        Assert.Equal(5f, zone.GetComponent<SphereCollider>().radius);
        var arrow = Play.Find("Arrow").transform;
        Assert.True(arrow.gameObject.activeSelf);
        Assert.Equal(60f, arrow.eulerAngles.x, 2);
        Assert.Equal(33.69f, arrow.eulerAngles.y, 1);
        Assert.Equal("Mission 0\nLoad a log into the cart with the timber truck crane", Play.Text("TextPanelText"));
        Assert.Equal(Play.Find("TimberStart").transform.position, Play.Player.position);
        Assert.Equal("TimberTruck", Play.Player.name);
        Assert.False(Play.Active("TowTruck") || Play.Active("LoggingTruck"));
        Assert.Same(Play.Player, Play.Get<RCCCarCamera>("Camera").playerCar);
        Assert.True(Play.Active("TimberCarGUI") && !Play.Active("TowCarGUI") && !Play.Active("LoggingCarGUI"));
        Assert.Equal("1500", Play.Text("Gold"));
        Assert.True(Play.Active("Tutorial"));
        // Count scans every line the host printed, so exactly one ad line has appeared by the time
        // the mission starts.
        Assert.Equal(1, Play.Count("[ad shown]"));

        // Within 1.1 s the player mark follows the truck's new x and z but stays at height 50.
        Play.Do("move TimberTruck 5 0 5", "wait 1.1");
        Assert.Equal(new Vector3(5, 50, 5), Play.Find("PlayerMark").transform.position);
    }

    [Fact]
    public void MissionIsWonWhenTheCounterReachesTheQuantity()
    {
        // Mission 3 with highest level 3, so a win raises highestLevel to 4. The second log in the
        // cart wins it, not the first.
        Play.Missions(3, highest: 3);
        Play.Do("enter Cart Trees/Tree1/TreeLog(Clone)");
        Assert.False(Play.Active("WinMenu"));
        Play.Do("enter Cart Trees/Tree2/TreeLog(Clone)");

        Assert.True(Play.Active("WinMenu"));
        Assert.Equal(0f, Time.timeScale);
        // The reward of 250 is added at once: 1500 + 250 = 1750 in PlayerData and in PlayerPrefs,
        // while WinMoney is still counting up.
        Assert.Equal((1750, 4), (PlayerData.Gold, PlayerData.highestLevel));
        Assert.Equal(1750, PlayerPrefs.GetInt("GoldCurrent"));
        Assert.Contains("win", Engine.soundsStarted);
        // timeScale is 0, yet WinMoney climbs from 90–160 after 0.5 s to the full 250 after 1.5 s,
        // so the count-up runs while the game is paused. The second ad line follows about 2.1 s
        // after the win.
        Play.Do("wait 0.5");
        Assert.InRange(int.Parse(Play.Text("WinMoney")), 90, 160);
        Play.Do("wait 1");
        Assert.Equal("250", Play.Text("WinMoney"));
        Assert.Equal(1, Play.Count("[ad shown]"));
        Play.Do("wait 0.6");
        Assert.Equal(2, Play.Count("[ad shown]"));

        // NextLevel reloads the game scene with missionLevel 3 + 1 = 4, and the new scene again
        // spawns the timber truck.
        Play.Do("click NextLevel");
        Assert.Equal(("game", 4), (Engine.sceneName, PlayerData.missionLevel));
        Assert.Equal("TimberTruck", Play.Player.name);
    }

    [Fact]
    public void DeliveryMissionIsWonAtTheFinishAfterTheCheckpoints()
    {
        // In mission 1 the LoggingToCrane button is off, and the task zone moves from checkpoint
        // to checkpoint.
        Play.Missions(1);
        Assert.False(Play.Get<Button>("LoggingToCrane").interactable);

        Play.Do("enter Route/Checkpoint1");
        // A reached checkpoint is turned off and the task zone moves onto the next one.
        Assert.Equal(Play.Find("Route/Checkpoint2").transform.position, Play.Find("TaskZone").transform.position);
        Assert.True(Play.Active("Route/Checkpoint2") && !Play.Active("Route/Checkpoint1"));
        Play.Do("enter Route/Checkpoint2");
        // Past the last checkpoint the arrow is already hidden, before the finish is entered.
        Assert.False(Play.Active("Arrow"));

        Play.Do("enter Route/Finish");
        Assert.True(Play.Active("WinMenu"));
        // The reward here is 1650 − 1500 = 150.
        Assert.Equal(1650, PlayerData.Gold);
    }

    [Theory]
    [InlineData("LoseTrigger")]
    [InlineData("GameOverTrigger")]
    public void LoseTriggerEndsTheMission(string trigger)
    {
        // Both trigger names end mission 0 the same way. The lose screen comes up, the driving
        // GUIs go off, time stops and the fail sound starts exactly once. A second ad line appears
        // 2.1 s later, and LoseMenu returns to the menu scene.
        Play.Missions(0);
        Play.Do("enter " + trigger);

        Assert.True(Play.Active("LoseScreen"));
        Assert.False(Play.Active("CommonGUI") || Play.Active("GameGUI") || Play.Active("TimberCarGUI"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(1, Play.Sounds("fail"));
        Play.Do("wait 2.1");
        Assert.Equal(2, Play.Count("[ad shown]"));
        Play.Do("click LoseMenu");
        Assert.Equal("menu", Engine.sceneName);
    }

    [Fact]
    public void FreeRideTaskIsGivenAcceptedAndCompletedByItsCounter()
    {
        Play.FreeRide();
        // With the default car, free ride offers the evacuation and race givers but not the logs
        // giver, which needs car index 2 as in the first test.
        Assert.True(Play.Active("GiverEvacuation") && Play.Active("GiverRace") && !Play.Active("GiverLogs"));

        Play.Do("enter GiverEvacuation");
        // Entering a giver pauses the game while its description is shown.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Evacuate the broken logging truck\nto the evacuation zone", Play.Text("TextPanelText"));
        Play.Do("click Accept");
        // Accepting spawns the broken truck at the free ride zone, marks it and hides the other
        // giver until the task ends.
        Assert.True(Play.Active("LoggingTruckBroken") && Play.Active("TaskMark") && Play.Active("Arrow"));
        Assert.False(Play.Active("GiverRace"));
        Assert.Equal(Play.Find("LoggingTruckBroken").transform.position, Play.Find("FreeRideZone").transform.position);

        // The broken truck is coupled, then TowOnOff turns towing off. One stay in the evacuation
        // zone completes the task for 2000 − 1500 = 500.
        Play.Couple("LoggingTruckBroken");
        Play.Do("click TowOnOff", "stay EvacuationZone LoggingTruckBroken");
        Assert.True(Play.Active("TaskCompletionMenu"));
        Assert.Equal(2000, PlayerData.Gold);
        Assert.Equal(2000, PlayerPrefs.GetInt("GoldCurrent"));

        // After Continue the race giver returns. After 0.1 s the broken truck and the evacuation
        // marker are gone, and the marker comes back only after 300 s.
        Play.Do("click Continue", "wait 0.1");
        Assert.True(Play.Active("GiverRace") && Play.Active("GiverRaceMarker"));
        Assert.False(Play.Active("LoggingTruckBroken") || Play.Active("GiverEvacuationMarker"));
        Play.Do("wait 300");
        Assert.True(Play.Active("GiverEvacuationMarker"));
    }

    [Fact]
    public void TimeRaceCountsDownLosesTimeOnHitsAndStopsAtTheFinish()
    {
        Play.FreeRide();
        Play.Do("enter GiverRace", "click Accept");
        var timer = GameManager.instance.timer;
        // The race starts at 90 s, shown as 01:30, and reads 01:29 after 1.05 s.
        Assert.Equal("01:30", Play.Text("TimerText"));
        Play.Do("wait 1.05");
        Assert.Equal("01:29", Play.Text("TimerText"));
        // Three seconds of pause do not count, so 89 s remain.
        Play.Do("click Pause", "wait 3", "click Play");
        Assert.Equal(89f, timer.residualTime);

        // A hit at speed 7 costs 30 s, taking 89 to 59, and its text shows on child 1 of the popup
        // pool.
        Play.Do("hit TowTruck Terrain 7");
        Assert.Equal(59f, timer.residualTime);
        var popup = Play.Find("Pool/Popup").transform.GetChild(1);
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal("-30 sec", popup.GetComponent<Text>().text);
        // The 4 s waited leave 55. The hit at 20 takes nothing more, and the range allows for one
        // tick.
        Play.Do("wait 4", "hit TowTruck Terrain 20");
        Assert.InRange(timer.residualTime, 55, 56);

        // The finish is entered with one second left, which stops the timer.
        timer.residualTime = 1;
        Play.Do("enter RaceFinish");
        Assert.False(timer.timerActive);
        Assert.True(Play.Active("TaskCompletionMenu"));
        // Finished in the last second: the stopped countdown does not run out after it.
        Play.Do("click Continue", "wait 1.1");
        Assert.False(Play.Active("LoseFreeRideTask"));

        // Started again within a second of a stop, one countdown runs.
        timer.StartTimer(90);
        timer.StopTimer();
        timer.StartTimer(90);
        // Two whole ticks in 2.05 s leave 88; two countdowns running together would leave 86.
        Play.Do("wait 2.05");
        Assert.Equal(88f, timer.residualTime);
    }

    [Fact]
    public void ProgressIsKeptForTheNextRun()
    {
        Play.NewRun();
        var cars = PlayerData.instance.playerCars;
        // A first run starts with 1500 gold, highest level 1 and nine cars, with only the first
        // bought.
        Assert.Equal((1500, 1, 9), (PlayerData.Gold, PlayerData.highestLevel, cars.Length));
        Assert.True(cars[0].bought);
        Assert.DoesNotContain(cars.Skip(1), car => car.bought);

        // The run picks the first car, upgrades its steering, sets steering type 2 and wins
        // mission 0 after the tutorial. Engine.Quit ends the run before the second NewRun loads
        // the same folder.
        Play.Do("click Missions", "click Car1", "click GarageOpen", "click UpgradeSteer", "click Start");
        Play.Do("click TutorialDone", "click Steer2", "enter Cart Trees/Tree1/TreeLog(Clone)", "click NextLevel");
        Engine.Quit();

        Play.NewRun(Play.Folder);
        // Every value read back comes from that folder. Gold is 600 after the upgrade and the
        // mission reward, with mission level 1, tutorial done, steering type 2, steer upgrade 2
        // and the first car.
        Assert.Equal((600, 1, 1, 2), (PlayerData.Gold, PlayerData.missionLevel, PlayerData.tutorialCompleted, PlayerData.steeringType));
        Assert.Equal(2, PlayerData.instance.playerCars[0].steerUpgrade);
        Assert.Equal(CarType.UAZKozelStock_1, PlayerData.instance.GetCurrentCar().type);
    }

    [Fact]
    public void DrivingAidsAct()
    {
        Play.FreeRide();
        string[] icons = { "LightOff", "LightNear", "LightFar" };
        // Each Lights click steps from off to near to far and wraps back to off, showing exactly
        // one icon at a time. After the full cycle the car's light is disabled.
        foreach (var expected in new[] { "LightNear", "LightFar", "LightOff" })
        {
            Play.Do("click Lights");
            Assert.Equal(new[] { expected }, icons.Where(Play.Active));
        }
        Assert.False(Play.Player.GetComponentInChildren<Light>().enabled);

        // Normal torque is 420, which is 400 plus 5% for engine level 1, as in the garage test.
        // Low gear doubles it to 840 and halves top speed from 120 to 60, and a second click
        // restores both.
        Play.Do("click LowGear");
        Assert.Equal((840f, 60f), (Play.Rcc.engineTorque, Play.Rcc.maxspeed));
        Play.Do("click LowGear");
        Assert.Equal((420f, 120f), (Play.Rcc.engineTorque, Play.Rcc.maxspeed));

        // After the move to (90, 0, 80), Rescue puts the car on ResetPoint2.
        Play.Do("move TowTruck 90 0 80", "click Rescue");
        Assert.Equal(Play.Find("ResetPoint2").transform.position, Play.Player.position);

        var horn = Play.Get<AudioSource>("Horn");
        // The horn plays only while held.
        Play.Do("press Horn");
        Assert.True(horn.isPlaying);
        Play.Do("release Horn");
        Assert.False(horn.isPlaying);

        // Pause stops the car's engine AudioSource and Play starts it again.
        Play.Do("click Pause");
        var engine = Play.Player.gameObject.GetComponents<AudioSource>().Single(source => source.clip.name == "engine");
        Assert.False(engine.isPlaying);
        Play.Do("click Play");
        Assert.True(engine.isPlaying);
    }

    [Fact]
    public void TimberCraneTurnsMovesAndReleases()
    {
        Play.Missions(0);
        // Full stick for 1 s turns the turntable 15–25°. The hydraulic sound is heard because the
        // crane GUI is open.
        Play.Do("click TimberToCrane", "stick RotationStickHor2 1", "wait 1", "stick RotationStickHor2 0");
        Assert.InRange(Play.Find("TimberTurntable").transform.localEulerAngles.y, 15, 25);
        Assert.Contains("hydraulic", Engine.soundsStarted);

        // Sliding the boom to 0 for 0.5 s turns its x angle a few degrees below 0, which reads
        // 350–359.
        Play.Do("press TimberBoom", "slide TimberBoom 0", "wait 0.5", "release TimberBoom");
        Assert.InRange(Play.Find("TimberBoomUnit").transform.localEulerAngles.x, 350, 359);

        // ReleaseUp returns the turntable to 0 within 0.1 s and leaves crane_hand at 20.9° about
        // x.
        Play.Do("click TimberReleaseUp", "wait 0.1");
        Assert.Equal(0f, Play.Find("TimberTurntable").transform.localEulerAngles.y);
        Assert.Equal(20.9f, Play.Find("crane_hand").transform.localEulerAngles.x, 2);
    }

    [Fact]
    public void TowTruckCouplesTheCarAndTheZoneCountsItOnceDecoupled()
    {
        Play.Missions(2, highest: 2);
        // ATTACH is offered once both tow tips touch the car.
        Play.Do("click TowOnOff", "enter TowTipLeft FuelTruckKamaz", "enter TowTipRight FuelTruckKamaz");
        Assert.Equal("ATTACH", Play.Text("AttachText"));
        Assert.True(Play.Get<Button>("Attach").interactable);

        Play.Do("click Attach", "wait 0.1");
        var joint = Play.Get<ConfigurableJoint>("CarHand");
        // The joint on CarHand holds the fuel truck at anchor (0, 2.5, 6.8). The truck's hook sits
        // at the left hook, and the task zone has moved to the evacuation zone.
        Assert.Same(Play.Get<Rigidbody>("FuelTruckKamaz"), joint.connectedBody);
        Assert.Equal(new Vector3(0, 2.5f, 6.8f), joint.connectedAnchor);
        Assert.Equal("DETACH", Play.Text("AttachText"));
        Assert.Equal(Play.Find("FuelTruckKamazHook").transform.position, Play.Find("LeftHook").transform.position);
        Assert.Equal(Play.Find("EvacuationZone").transform.position, Play.Find("TaskZone").transform.position);
        // The rope line follows the hook, and hides once it is more than 5 m long.
        Assert.False(Play.Get<LineRenderer>("RopeLine").enabled);

        // Turning towing off decouples the car: its state becomes Decoupled and the joint
        // component is removed.
        Play.Do("click TowOnOff");
        Assert.Equal(EvacuationState.Decoupled, Play.Get<CarEvacuation>("FuelTruckKamaz").State);
        Assert.Null(Play.Get<ConfigurableJoint>("CarHand"));
        var tasks = GameManager.instance.taskController;
        // Two stays count the car once, which wins the mission; leaving the zone takes it off the
        // counter.
        Play.Do("stay EvacuationZone FuelTruckKamaz", "stay EvacuationZone FuelTruckKamaz");
        Assert.Equal(1, tasks.CurrentCarsEvacuated);
        Assert.True(Play.Active("WinMenu"));
        Play.Do("exit EvacuationZone FuelTruckKamaz");
        Assert.Equal(0, tasks.CurrentCarsEvacuated);
    }

    [Fact]
    public void TreesGetLogsAndFreeRideTasksResetTheTrucksLogs()
    {
        Play.FreeRide();
        // Free ride spawns a TreeLog clone under each of the three trees.
        Assert.All(new[] { 1, 2, 3 }, i => Assert.NotNull(Play.Find($"Trees/Tree{i}/TreeLog(Clone)")));

        // Logs moved 9 up are put back at local (0, 2, 0) when a task is accepted. Finishing the
        // race then hides those truck logs.
        Play.Do("move KirovetsLog4 0 9 0", "move LoggingLog2 0 9 0", "enter GiverRace", "click Accept");
        Assert.Equal(new Vector3(0, 2, 0), Play.Find("KirovetsLog4").transform.localPosition);
        Assert.Equal(new Vector3(0, 2, 0), Play.Find("LoggingLog2").transform.localPosition);

        Play.Do("enter RaceFinish");
        Assert.False(Play.Active("KirovetsLog4") || Play.Active("KirovetsLog1") || Play.Active("LoggingLog1"));
    }

    [Fact]
    public void SceneryReactsToTheCar()
    {
        Play.Missions(1);
        // In mission 1 the route is shown and the road block is not.
        Assert.True(Play.Active("Route") && !Play.Active("RoadBlock"));
        Play.Do("enter Mud");
        // Mud and snow both count as dirt. Leaving mud while entering snow keeps inDirt true, and
        // it clears only when the car is out of both.
        Assert.True(GameManager.instance.inDirt);
        Play.Do("exit Mud", "enter Snow");
        Assert.True(GameManager.instance.inDirt);
        Play.Do("exit Snow");
        Assert.False(GameManager.instance.inDirt);
        // The target's renderer is hidden while the car is inside it.
        Play.Do("enter Target");
        Assert.False(Play.Get<MeshRenderer>("Target").enabled);
        Play.Do("exit Target");
        Assert.True(Play.Get<MeshRenderer>("Target").enabled);

        // Within 1.1 s the parked fuel truck is frozen, its controller is off and it is marked a
        // bot. The player's body stays free and is not a bot.
        Play.Do("wait 1.1");
        Assert.Equal(RigidbodyConstraints.FreezeAll, Play.Get<Rigidbody>("FuelTruckKamaz").constraints);
        Assert.False(Play.Get<RCCCarControllerV2>("FuelTruckKamaz").enabled);
        Assert.Equal(RigidbodyConstraints.None, Play.Player.GetComponent<Rigidbody>().constraints);
        Assert.True(Play.Get<KostilBody>("FuelTruckKamaz").isBot);
        Assert.False(Play.Player.GetComponent<KostilBody>().isBot);
    }
}
