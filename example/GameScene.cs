/*
 * Builds the game scene in code: a GameManager with its HUD panels and buttons, three player cars
 * with their crane rigs and GUIs, the cars and logs that missions use, trigger zones, and the
 * mission and free-ride tasks. Build is the single entry point; Car, CarToEvacuate, Crane,
 * CraneGUI, WinMenu and Giver each make a repeated piece, and Build wires the result into
 * GameManager, TaskController or a crane component. Most panels start inactive and are shown by
 * paired Switch buttons, each of which hides one panel and shows its partner. Each level i takes
 * its mission kind and its route objects from i % 4.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using static Build;

/// <summary>
/// Scene "game" as Unity would load it: the three crane cars, the cars to evacuate, triggers, trees,
/// the 31 mission tasks, the free-ride givers and the HUD, blank where art would be.
/// </summary>
static class GameScene
{
    /// <summary>
    /// Sizes the per-level active and inactive object arrays and the task array; they must match so
    /// that every level index has an entry in each of them.
    /// </summary>
    const int Levels = 31;

    /// <summary>
    /// A player car carries a collider, a KostilBody wired to its own Rigidbody, a controller, and
    /// a CarView that records its type with the car itself as its view, plus exhaust and dirt
    /// particles and two headlights.
    /// </summary>
    static GameObject Car(string name, CarType type, float x)
    {
        var car = Obj(name, null, x, 0, 0);
        car.tag = "Player";
        car.Add<Collider>();
        var body = car.Add<KostilBody>();
        body.SelfRigidbody = car.Add<Rigidbody>();
        car.Add<RCCCarControllerV2>();
        var view = car.Add<CarView>();
        view.type = type;
        view.view = car;
        // The exhaust system sits two levels down, under ExhaustParticles, while the dirt systems
        // share a DirtParticles container.
        Obj("Exhaust", Obj("ExhaustParticles", car.transform).transform).Add<ParticleSystem>();
        var dirt = Obj("DirtParticles", car.transform).transform;
        Obj("DirtLeft", dirt).Add<ParticleSystem>();
        Obj("DirtRight", dirt).Add<ParticleSystem>();
        var headLights = Obj("HeadLights", car.transform, 0, 1, 2).Add<HeadLights>();
        headLights.lights = new Light[2];
        // i = 0 places LightLeft at x = -0.5 and i = 1 places LightRight at x = 0.5, both relative
        // to HeadLights at (0, 1, 2); each Light is stored at the same index in headLights.lights.
        for (int i = 0; i < 2; i++)
        {
            var lamp = Obj(i == 0 ? "LightLeft" : "LightRight", headLights.transform, i - 0.5f);
            lamp.Add<LensFlare>();
            headLights.lights[i] = lamp.Add<Light>();
        }
        return car;
    }

    /// <summary>
    /// Has the same body as a player car but is tagged CarToEvacuate and has no CarView or lights.
    /// Its CarEvacuation hook point sits 1 up and 3 forward. The active flag lets the free-ride
    /// truck start hidden.
    /// </summary>
    static GameObject CarToEvacuate(string name, float x, float z, bool active)
    {
        var car = Obj(name, null, x, 0, z, active);
        car.tag = "CarToEvacuate";
        car.Add<Collider>();
        var body = car.Add<KostilBody>();
        body.SelfRigidbody = car.Add<Rigidbody>();
        car.Add<RCCCarControllerV2>();
        car.Add<CarEvacuation>().hookPos = Obj(name + "Hook", car.transform, 0, 1, 3).transform;
        return car;
    }

    /// <summary>A crane of turntable, boom, arm, hand and two jaws; the hand's name holds "hand" for the trees.</summary>
    static Transform[] Crane(string prefix, Transform truck, string handName)
    {
        // Each part is parented to the one before it, so turning the turntable carries the boom,
        // arm and hand with it, and the offsets add up: the hand sits 3 + 3 = 6 forward of the
        // boom.
        var turntable = Obj(prefix + "Turntable", truck, 0, 1.5f, -2).transform;
        var boom = Obj(prefix + "BoomUnit", turntable, 0, 0.5f, 0).transform;
        var arm = Obj(prefix + "ArmUnit", boom, 0, 0, 3).transform;
        var hand = Obj(handName, arm, 0, 0, 3);
        hand.Add<Collider>();
        // The array order is turntable, boom, arm, hand, top jaw, bottom jaw; Build unpacks it by
        // index into rotTransform, unit1 to unit3, unit4_top and unit4_bottom, so that order must
        // stay.
        return new[] { turntable, boom, arm, hand.transform, Obj(prefix + "JawTop", hand.transform).transform, Obj(prefix + "JawBottom", hand.transform).transform };
    }

    /// <summary>A crane's sliders for boom, arm, rotator and jaws, and its two release buttons.</summary>
    static (LoggingTruckManipulatorScrollbar, LoggingTruckManipulatorScrollbar, LoggingTruckManipulatorScrollbar, LoggingTruckManipulatorScrollbar) CraneGUI(string prefix, Transform gui, System.Action releaseAll, System.Action releaseUp)
    {
        // The tuple order is boom, arm, rotator, jaws; Build assigns it to unit1Scroll through
        // unit4Scroll in that order.
        var sliders = (Slider(prefix + "Boom", gui), Slider(prefix + "Arm", gui), Slider(prefix + "Rotator", gui), Slider(prefix + "Jaws", gui));
        Button(prefix + "ReleaseAll", gui, releaseAll);
        Button(prefix + "ReleaseUp", gui, releaseUp);
        return sliders;
    }

    /// <summary>
    /// The zone is used as both position and finalPosition; the free-ride evacuation task replaces
    /// finalPosition afterwards. Each of the four object sets starts empty, so a task made here
    /// switches no objects until a caller fills one in.
    /// </summary>
    static Task NewTask(CarType car, ItemType action, int quantity, int reward, Transform zone, float radius, string description, Transform start = null)
    {
        return new Task
        {
            carType = car, actionRequired = action, quantityActionRequired = quantity, reward = reward,
            position = zone, radius = radius, description = description, startPosition = start, finalPosition = zone,
            setObjectsActiveForTask = Objects(), setObjectsInactiveForTask = Objects(),
            setObjectsActiveAfterTask = Objects(), setObjectsInactiveAfterTask = Objects()
        };
    }

    /// <summary>
    /// Objects are made before the code that uses them: the GameManager comes first so the HUD
    /// buttons can bind its methods, and the text manager, GameGUI, win menu and lose screen exist
    /// before they are handed to TaskController.
    /// </summary>
    public static void Build()
    {
        var manager = Obj("GameManager");
        var game = manager.Add<GameManager>();
        game.botController = manager.Add<BotController>();
        var audio = Obj("AudioManager").Add<AudioManager>();
        audio.clips = new[] { new AudioClip("win"), new AudioClip("fail"), new AudioClip("hydraulic") };
        Obj("Camera").Add<RCCCarCamera>();
        var canvas = Obj("Canvas").transform;

        // The popup pool: the template is the first child of "Popup".
        var pool = Obj("Pool", canvas);
        game.pull = pool.Add<MonoPull>();
        var template = Obj("PopupTemplate", Obj("Popup", pool.transform).transform, active: false);
        // The template's Text sits on the same inactive object and is handed to its InGamePopup.
        template.Add<InGamePopup>().text = template.Add<Text>();

        // The HUD.
        var gameGUI = Obj("GameGUI", canvas);
        // Pause and Play are bound to the manager's methods; the HUD object itself is later given
        // to TaskController as gameGUI.
        game.moneyText = Label("Gold", gameGUI.transform);
        Button("Pause", gameGUI.transform, game.Pause);
        Button("Play", gameGUI.transform, game.Play);
        var common = Obj("CommonGUI", canvas, active: false);
        game.commonGUI = common;
        Button("Lights", common.transform, game.ChangeLight);
        game.lightOff = Obj("LightOff", common.transform, active: false);
        game.lightNear = Obj("LightNear", common.transform, active: false);
        game.lightFar = Obj("LightFar", common.transform, active: false);
        Button("Rescue", common.transform, game.RescueButton);
        for (int i = 1; i <= 3; i++)
        {
            // i is copied into type on each pass because a C# for variable is shared across
            // iterations; without the copy, all three lambdas would see 4 after the loop ends and
            // not 1, 2 and 3.
            int type = i;
            Button("Steer" + i, common.transform, () => game.SetStereringType(type));
        }
        var commonCar = Obj("CommonCarGUI", canvas, active: false);
        game.commonCarGUI = commonCar;
        Button("LowGear", commonCar.transform, game.LowGear);
        // Low gear and diff lock each have an on and an off indicator; at the start the off one is
        // shown and the on one is hidden.
        game.lowOnButton = Obj("LowOn", commonCar.transform, active: false);
        game.lowOffButton = Obj("LowOff", commonCar.transform);
        Button("DiffLock", commonCar.transform, game.DiffLock);
        game.diffLockOnButton = Obj("DiffLockOn", commonCar.transform, active: false);
        game.diffLockOffButton = Obj("DiffLockOff", commonCar.transform);
        var horn = Obj("Horn", commonCar.transform);
        Sound(horn, "horn");
        horn.Add<HornButton>();
        game.DirtImage = Obj("DirtImage", canvas).Add<Image>();
        // Both sources are added to the manager object itself, which therefore carries two
        // AudioSources that are told apart only by these fields.
        game.MudAudioSource = Sound(manager, "mud");
        game.SplashAudioSource = Sound(manager, "splash");

        // The cars: tow truck, timber truck and logging truck.
        var towTruck = Car("TowTruck", CarType.UAZKozelStock_1, 0);
        // The cars stand 20 apart on x, at 0, 20 and 40.
        var timberTruck = Car("TimberTruck", CarType.UAZBuhankaStock_2, 20);
        var loggingTruck = Car("LoggingTruck", CarType.UAZPatriotStock_3, 40);
        // game.cars holds them as tow, timber, logging, the same order as the _1, _2, _3 suffixes
        // of their CarTypes.
        game.cars = new[] { towTruck.GetComponent<CarView>(), timberTruck.GetComponent<CarView>(), loggingTruck.GetComponent<CarView>() };

        // Tow truck: its drive GUI, crane GUI, crane and tow.
        game.towCarGUI = Obj("TowCarGUI", canvas, active: false);
        game.towGUI = Obj("TowGUI", canvas, active: false);
        var tow = towTruck.Add<TowController>();
        var towButton = Obj("TowOnOff", game.towCarGUI.transform);
        // The TowOnOff button forwards its click to the dashboard button's OnClicked, and the same
        // object is later set as the tow's towObject.
        var dashboard = towButton.Add<RCCUIDashboardButton>();
        towButton.Add<Button>().onClick.AddListener(dashboard.OnClicked);
        // The Attach button is kept as attachCar, with an ATTACH label as its child.
        tow.attachCar = Button("Attach", game.towCarGUI.transform, tow.ClickedAttach);
        Label("AttachText", tow.attachCar.transform, "ATTACH");
        var gear = game.towCarGUI.Add<TowGear>();
        gear.gearBoxButton = Button("Gear", game.towCarGUI.transform);
        gear.gearBoxScrollbar = Obj("GearBox", game.towCarGUI.transform).Add<Scrollbar>();
        // The two switches form a pair: TowToCrane lives in the drive GUI and shows the crane GUI,
        // and TowToDrive lives in the crane GUI and returns. Both panels start hidden.
        Switch("TowToCrane", game.towCarGUI.transform, game.towCarGUI, game.towGUI);
        Switch("TowToDrive", game.towGUI.transform, game.towGUI, game.towCarGUI);
        tow.standartOffset = new Vector3(0, 0, -3);
        tow.carHand = Obj("CarHand", towTruck.transform, 0, 0, -4);
        // The two tow tips sit 1 apart on x at the rear, at the same z = -4 as CarHand.
        tow.towTipLeft = Trigger("TowTipLeft", towTruck.transform, -0.5f, 0.5f, -4).gameObject.Add<Tow>();
        tow.towTipRight = Trigger("TowTipRight", towTruck.transform, 0.5f, 0.5f, -4).gameObject.Add<Tow>();
        // These two fields are written by name through reflection; towCollider is the truck's own
        // body collider.
        Set(tow, "towCollider", towTruck.GetComponent<Collider>());
        Set(tow, "towObject", towButton);
        var crane = towTruck.Add<Manipulator>();
        // The boom moves at sensitivity 1 and the hand at 0.3 of that.
        crane.sensitivity = 1;
        crane.handSensitivity = 0.3f;
        crane.craneScollbar = Slider("TowBoom", game.towGUI.transform);
        crane.handScrollbar = Slider("TowHand", game.towGUI.transform);
        crane.ropeScrollbar = Slider("TowRope", game.towGUI.transform);
        // The tow crane is a chain: the crane unit at (0, 2, -2) on the truck, the hand under it,
        // and the rope unit 1 forward of the hand with ropes at x = ±0.3.
        crane.craneUnit = Obj("TowCrane", towTruck.transform, 0, 2, -2).transform;
        crane.handUnit = Obj("TowCraneHand", crane.craneUnit).transform;
        crane.ropeUnit = Obj("TowRopeUnit", crane.handUnit, 0, 0, 1).transform;
        crane.leftRope = Obj("LeftRope", crane.ropeUnit, -0.3f).transform;
        crane.rightRope = Obj("RightRope", crane.ropeUnit, 0.3f).transform;
        // Each rope gets a renderer, a ConfigurableJoint and an end point 1 below it named after
        // the rope, such as LeftRopeEnd.
        foreach (var rope in new[] { crane.leftRope, crane.rightRope })
        {
            rope.gameObject.Add<MeshRenderer>();
            rope.gameObject.Add<ConfigurableJoint>();
            Obj(rope.name + "End", rope, 0, -1, 0);
        }
        // The hooks are children of the truck and not of the crane, so moving the crane does not
        // move them.
        crane.leftCrook = Obj("LeftHook", towTruck.transform).transform;
        crane.rightCrook = Obj("RightHook", towTruck.transform).transform;
        // The drawn rope runs only from the left rope to the left hook.
        var ropeLine = Obj("RopeLine", towTruck.transform).Add<Rope>();
        ropeLine.startPosition = crane.leftRope;
        ropeLine.endPosition = crane.leftCrook;
        towTruck.Add<TowTruckModification>();

        // Timber truck.
        game.timberTruckCarGUI = Obj("TimberCarGUI", canvas, active: false);
        game.timberTruckCraneGUI = Obj("TimberCraneGUI", canvas, active: false);
        Switch("TimberToCrane", game.timberTruckCarGUI.transform, game.timberTruckCarGUI, game.timberTruckCraneGUI);
        Switch("TimberToDrive", game.timberTruckCraneGUI.transform, game.timberTruckCraneGUI, game.timberTruckCarGUI);
        var timber = timberTruck.Add<TimberTruckManipulator>();
        timber.sensitivity = 1;
        // The hydraulic sound sits on the truck itself, next to its other components.
        timber.hydSound = Sound(timberTruck, "hydraulic");
        (timber.unit1Scroll, timber.unit2Scroll, timber.unit3Scroll, timber.unit4Scroll) = CraneGUI("Timber", game.timberTruckCraneGUI.transform, timber.ReleaseAll, timber.ReleaseUp);
        // The hand is named crane_hand, and the returned array is unpacked by position on the next
        // line.
        var parts = Crane("Timber", timberTruck.transform, "crane_hand");
        (timber.rotTransform, timber.unit1, timber.unit2, timber.unit3, timber.unit4_top, timber.unit4_bottom) = (parts[0], parts[1], parts[2], parts[3], parts[4], parts[5]);
        timberTruck.Add<TimberTruckModification>();

        // Logging truck, with its trailer of logs, cargo trigger and log trigger.
        game.loggingTruckCarGUI = Obj("LoggingCarGUI", canvas, active: false);
        game.loggingTruckGUI = Obj("LoggingCraneGUI", canvas, active: false);
        // Only the logging truck's switch to its crane is kept on the manager, as
        // loggingTruckSwitchButton.
        game.loggingTruckSwitchButton = Switch("LoggingToCrane", game.loggingTruckCarGUI.transform, game.loggingTruckCarGUI, game.loggingTruckGUI);
        Switch("LoggingToDrive", game.loggingTruckGUI.transform, game.loggingTruckGUI, game.loggingTruckCarGUI);
        var logging = loggingTruck.Add<LoggingTruckManipulator>();
        logging.sensitivity = 1;
        logging.hydSound = Sound(loggingTruck, "logging_hydraulic");
        // Besides the four sliders, the logging crane has a joystick in its crane GUI.
        logging.rotateJoystick = Obj("LoggingStick", game.loggingTruckGUI.transform).Add<Joystick>();
        (logging.unit1Scroll, logging.unit2Scroll, logging.unit3Scroll, logging.unit4Scroll) = CraneGUI("Logging", game.loggingTruckGUI.transform, logging.ReleaseAll, logging.ReleaseUp);
        // parts is reused; the timber crane's transforms were already copied out.
        parts = Crane("Logging", loggingTruck.transform, "logging_crane_hand");
        (logging.rotTransform, logging.unit1, logging.unit2, logging.unit3, logging.unit4_top, logging.unit4_bottom) = (parts[0], parts[1], parts[2], parts[3], parts[4], parts[5]);
        loggingTruck.Add<LoggingTruckModification>();
        var spawnLogs = loggingTruck.Add<LoggingTruckSpawnLogs>();
        // The trailer sits 6 behind the truck as its child, so its logs and triggers move with the
        // truck.
        spawnLogs.trailer = Obj("LoggingTrailer", loggingTruck.transform, 0, 0, -6).transform;
        spawnLogs.loggingTruckLogs = new Transform[2];
        // Gives LoggingLog1 at height 1 and LoggingLog2 at height 2, each tagged Cargo, with a
        // collider, a Rigidbody, a Log and a LoggingTruckLog, stored in spawnLogs.loggingTruckLogs
        // in that order.
        for (int i = 0; i < 2; i++)
        {
            var log = Obj("LoggingLog" + (i + 1), spawnLogs.trailer, 0, 1 + i, 0);
            log.tag = "Cargo";
            log.Add<Collider>();
            log.Add<Rigidbody>();
            log.Add<Log>();
            log.Add<LoggingTruckLog>();
            spawnLogs.loggingTruckLogs[i] = log.transform;
        }
        // Both triggers are children of the trailer, at its origin.
        Trigger("LogTrigger", spawnLogs.trailer).gameObject.Add<LogTrigger>();
        Trigger("CargoZone", spawnLogs.trailer).gameObject.Add<CargoCollider>();

        // Cars to evacuate: the missions' fuel truck, and free ride's broken logging truck with its logs.
        var kamaz = CarToEvacuate("FuelTruckKamaz", 0, 50, true);
        var broken = CarToEvacuate("LoggingTruckBroken", 30, 60, false);
        var brokenLogs = broken.Add<LogKostil>();
        // The broken truck's two logs sit 4 behind it, at heights 2 and 3.
        brokenLogs.logGameobjects = new[] { Obj("BrokenLog1", broken.transform, 0, 2, -4), Obj("BrokenLog2", broken.transform, 0, 3, -4) };
        broken.Add<LoggingTruckFlyKostil>();

        // Kirovets tractor with two trailers of logs.
        var kirovets = Obj("Kirovets", null, 80);
        var kirovetsBody = kirovets.Add<Rigidbody>();
        kirovets.Add<KostilBody>().SelfRigidbody = kirovetsBody;
        kirovets.Add<RCCCarControllerV2>();
        var kirovetsLogs = kirovets.Add<KirovetsSpawnLogs>();
        var trailers = new Transform[2];
        var trailerLogs = new Transform[2][];
        // Trailer t sits 8 × (t + 1) behind the tractor, so t = 0 is at z = -8 and t = 1 at z =
        // -16. Both are children of the tractor and not chained to each other. Logs 2t + 1 and 2t
        // + 2 give KirovetsLog1 to KirovetsLog4.
        for (int t = 0; t < 2; t++)
        {
            var trailer = Obj("KirovetsTrailer" + (t + 1), kirovets.transform, 0, 0, -8 * (t + 1));
            trailer.Add<RCCTruckTrailer>();
            var trailerBody = trailer.Add<KostilBody>();
            trailerBody.SelfRigidbody = trailer.Add<Rigidbody>();
            // Each trailer is marked as a trailer and is given the tractor's Rigidbody as
            // carRigidbody.
            trailerBody.isTrailer = true;
            trailerBody.carRigidbody = kirovetsBody;
            trailers[t] = trailer.transform;
            trailerLogs[t] = new[] { Obj("KirovetsLog" + (2 * t + 1), trailer.transform, 0, 1, 0).transform, Obj("KirovetsLog" + (2 * t + 2), trailer.transform, 0, 2, 0).transform };
        }
        (kirovetsLogs.trailer, kirovetsLogs.trailer2, kirovetsLogs.loggingTruckLogs, kirovetsLogs.loggingTruckLogs2) = (trailers[0], trailers[1], trailerLogs[0], trailerLogs[1]);

        // Trees, each given a log by TreesKostil; the container's last child is its ground.
        var prefabs = Obj("Prefabs", active: false);
        var treeLog = Obj("TreeLog", prefabs.transform);
        treeLog.tag = "Tree";
        treeLog.Add<Collider>();
        treeLog.Add<Rigidbody>();
        var trees = Obj("Trees", null, 30, 0, 30);
        var treesKostil = trees.Add<TreesKostil>();
        (treesKostil.treesContainer, treesKostil.log) = (trees.transform, treeLog);
        // Tree i sits at x = 3i inside the container, so at 3, 6 and 9.
        for (int i = 1; i <= 3; i++)
        {
            var tree = Trigger("Tree" + i, trees.transform, 3 * i).gameObject;
            tree.Add<MeshRenderer>();
            tree.Add<HighlightTree>();
        }
        // The ground is added after the trees so that it ends up as the container's last child.
        Obj("TreesGround", trees.transform);
        var cart = Trigger("Cart", null, 20, 0, 30).gameObject;
        // The cart trigger's LogsLoadTrigger gets a fall sound clip; the cart is the zone for the
        // log-loading tasks.
        cart.Add<LogsLoadTrigger>().fallSound = new AudioClip("log_fall");

        // Zones and triggers.
        var evacuation = Trigger("EvacuationZone", null, -50).gameObject;
        Sound(evacuation, "evacuated");
        evacuation.Add<EvacuationZone>().detachMessage = Obj("DetachMessage", canvas, active: false);
        // DropZoneTarget's newTarget points at the evacuation zone.
        Set(Obj("DropZoneTarget").Add<SetNewTarget>(), "newTarget", evacuation.transform);
        // The lose trigger sits 10 below the origin and the game-over trigger at x = 200.
        Trigger("LoseTrigger", null, 0, -10).gameObject.Add<LoseTrigger>();
        Trigger("GameOverTrigger", null, 200).gameObject.Add<GameOver>();
        Trigger("Mud", null, 10, 0, 10).gameObject.Add<DirtTrigger>();
        Trigger("Snow", null, -10, 0, 10).gameObject.Add<SnowTrigger>();
        Trigger("Terrain", null, 0, -1);
        var target = Trigger("Target", null, 15, 0, 15).gameObject;
        target.Add<MeshRenderer>();
        target.Add<PlayerCloseToTarget>();
        // The two reset points are given to the manager in this order.
        game.resPoints = new[] { Obj("ResetPoint1", null, 0, 0, 10).transform, Obj("ResetPoint2", null, 100, 0, 100).transform };
        game.playerMark = Obj("PlayerMark");

        // The delivery route, shown on delivery levels, where the road block goes.
        var route = Obj("Route", active: false);
        // Checkpoint2 is made first and starts inactive, so that Checkpoint1 can be given it as
        // newTarget.
        var checkpoint2 = Trigger("Checkpoint2", route.transform, 60, 0, 100, false).gameObject.Add<Checkpoint>();
        var checkpoint1 = Trigger("Checkpoint1", route.transform, 60, 0, 50).gameObject.Add<Checkpoint>();
        Set(checkpoint1, "newTarget", checkpoint2.transform);
        Trigger("Finish", route.transform, 60, 0, 150).gameObject.Add<FinishMission>();
        var roadBlock = Obj("RoadBlock", null, 60, 0, 40);
        var levelObjects = Obj("LevelObjects").Add<SetObjActiveOnLevel>();
        levelObjects.setActiveObj = new GameObject[Levels];
        levelObjects.setInactiveObj = new SetObjActiveOnLevel.InactiveObjects[Levels];
        // Level i gets the route and the road block only when i % 4 == 1, the delivery kind, that
        // is levels 1, 5, 9 up to 29. The other levels get null and an empty array, not a null
        // array.
        for (int i = 0; i < Levels; i++)
        {
            levelObjects.setActiveObj[i] = i % 4 == 1 ? route : null;
            levelObjects.setInactiveObj[i] = new SetObjActiveOnLevel.InactiveObjects { objects = i % 4 == 1 ? new[] { roadBlock } : new GameObject[0] };
        }

        // Task panel, timer, win, lose and tutorial screens.
        var panel = Obj("TextPanel", canvas, active: false);
        // The panel reaches the text manager's textObject through reflection; its label is made
        // inside the panel below.
        var textManager = Obj("TextManager").Add<TextManager>();
        Set(textManager, "textObject", panel);
        game.textManager = textManager;
        Label("TextPanelText", panel.transform);
        // The timer panel starts active, and the timer text is a direct child of the canvas, not
        // of the panel.
        var timer = Obj("Timer").Add<Timer>();
        timer.timerObj = Obj("TimerPanel", canvas);
        timer.timerText = Label("TimerText", canvas);
        game.timer = timer;
        // The same timer is given to both the manager and the tow.
        Set(tow, "timer", timer);
        // WinMenu builds two screens of the same shape, the win menu and the task-completion menu,
        // each with its own money label.
        game.winMenu = WinMenu("WinMenu", "WinMoney", canvas);
        Button("NextLevel", game.winMenu.transform, game.NextLevel);
        Button("Restart", game.winMenu.transform, game.Restart);
        Button("Menu", game.winMenu.transform, game.Menu);
        game.taskCompletionMenu = WinMenu("TaskCompletionMenu", "CompletionMoney", canvas);
        // Continue hides the completion menu and then calls Play, in that order.
        Button("Continue", game.taskCompletionMenu.transform, () => game.taskCompletionMenu.gameObject.SetActive(false), game.Play);
        game.lose_screen = Obj("LoseScreen", canvas, active: false);
        Button("LoseRestart", game.lose_screen.transform, game.Restart);
        Button("LoseMenu", game.lose_screen.transform, game.Menu);
        // The message label starts hidden and already holds its text.
        game.lostLogMessage = Label("LostLogMessage", canvas, "The log is lost", false).gameObject;
        game.loseFreeRideTask = Obj("LoseFreeRideTask", canvas, active: false);
        Button("LoseTaskRestart", game.loseFreeRideTask.transform, game.Restart);
        Button("LoseTaskMenu", game.loseFreeRideTask.transform, game.Menu);
        game.tutorialObject = Obj("Tutorial", canvas, active: false);
        // Each tutorial's done button first reports completion and then hides its tutorial.
        Button("TutorialDone", game.tutorialObject.transform, game.TutorialCompleted, () => game.tutorialObject.SetActive(false));
        game.tutorialLogging = Obj("TutorialLogging", canvas, active: false);
        Button("TutorialLoggingDone", game.tutorialLogging.transform, game.TutorialCompletedLogging, () => game.tutorialLogging.SetActive(false));
        game.tutorialTow = Obj("TutorialTow", canvas, active: false);
        Button("TutorialTowDone", game.tutorialTow.transform, game.TutorialCompletedTow, () => game.tutorialTow.SetActive(false));

        // Missions: the zone, arrow and one task a level; kinds repeat every four levels.
        var zone = Obj("TaskZone");
        var tasks = zone.Add<TaskController>();
        game.taskController = tasks;
        (tasks.textManager, tasks.gameGUI, tasks.win_screen, tasks.lose_screen) = (textManager, gameGUI, game.winMenu, game.lose_screen);
        tasks.arrow = Obj("Arrow", null, 0, 2, 0).transform;
        // Unity loads a serializable field as an instance, never null.
        tasks.currentTask = new Task();
        // The start points are in the order timber, delivery, tow, logging, which is the index
        // used by switch arms 0 to 3 below.
        var starts = new[] { Obj("TimberStart", null, 20, 0, 20).transform, Obj("DeliveryStart", null, 60, 0, 20).transform, Obj("TowStart", null, 0, 0, 20).transform, Obj("LoggingStart", null, 40, 0, 20).transform };
        tasks.tasks = new Task[Levels];
        for (int i = 0; i < Levels; i++)
        {
            // Reward rises by 50 per level: level 0 pays 100 and level 30 pays 100 + 1500 = 1600.
            int reward = 100 + 50 * i;
            string title = "Mission " + i + "\\n";
            // The kind comes from i % 4: 0 is one log into the cart with the timber truck, 1 is a
            // delivery through checkpoint1 with quantity 0, 2 is the fuel-truck evacuation with
            // radius 10, and 3 is two logs with the logging truck. For example, level 6 gives 6 %
            // 4 = 2, an evacuation paying 400.
            tasks.tasks[i] = (i % 4) switch
            {
                0 => NewTask(CarType.UAZBuhankaStock_2, ItemType.LogInCart, 1, reward, cart.transform, 5, title + "Load a log into the cart with the timber truck crane", starts[0]),
                1 => NewTask(CarType.UAZPatriotStock_3, ItemType.LogDelivery, 0, reward, checkpoint1.transform, 5, title + "Deliver the logs through the checkpoints to the finish", starts[1]),
                2 => NewTask(CarType.UAZKozelStock_1, ItemType.Default, 1, reward, kamaz.transform, 10, title + "Evacuate the fuel truck to the evacuation zone", starts[2]),
                _ => NewTask(CarType.UAZPatriotStock_3, ItemType.LogInCart, 2, reward, cart.transform, 5, title + "Load two logs into the cart with the logging truck crane", starts[3]),
            };
        }

        // Free ride: the zone, its mark and the task givers.
        var freeRide = Obj("FreeRideZone").Add<FreeRideTaskController>();
        // The task mark starts hidden at the origin.
        freeRide.mark = Obj("TaskMark", null, 0, 0, 0, false);
        game.freeRideTaskController = freeRide;
        // The race finish starts inactive; the race task shows it for the task and hides it
        // afterwards.
        var raceFinish = Trigger("RaceFinish", null, 0, 0, 200, false).gameObject;
        raceFinish.Add<FinishMission>();
        // The task starts at the broken truck but ends at the evacuation zone. The truck is shown
        // while the task runs and hidden after it.
        var evacuationTask = NewTask(CarType.UAZKozelStock_1, ItemType.CarEvacuated, 1, 500, broken.transform, 10, "Evacuate the broken logging truck\\nto the evacuation zone");
        evacuationTask.finalPosition = evacuation.transform;
        evacuationTask.setObjectsActiveForTask = Objects(broken);
        evacuationTask.setObjectsInactiveAfterTask = Objects(broken);
        var raceTask = NewTask(CarType.UAZKozelStock_1, ItemType.TimeRace, 0, 300, raceFinish.transform, 5, "Reach the finish before the time runs out");
        // The race gives 90 for time.
        raceTask.time = 90;
        raceTask.setObjectsActiveForTask = Objects(raceFinish);
        raceTask.setObjectsInactiveAfterTask = Objects(raceFinish);
        // The givers stand at z = 5, at x = 5, -5 and 45; the log task has no start point.
        Giver("GiverEvacuation", 5, evacuationTask);
        Giver("GiverRace", -5, raceTask);
        Giver("GiverLogs", 45, NewTask(CarType.UAZPatriotStock_3, ItemType.LogInCart, 2, 400, cart.transform, 5, "Load two logs into the cart"));
        Button("Ok", panel.transform, () => panel.SetActive(false));
        // Accept and Dismiss each run the free-ride controller first, then Play, then hide the
        // panel.
        Button("Accept", panel.transform, freeRide.AcceptTask, game.Play, () => panel.SetActive(false));
        Button("Dismiss", panel.transform, freeRide.DismisTask, game.Play, () => panel.SetActive(false));
    }

    /// <summary>
    /// Builds a hidden screen with a WinScreen, its Animator and a money label.
    /// </summary>
    static WinScreen WinMenu(string name, string moneyName, Transform canvas)
    {
        var menu = Obj(name, canvas, active: false);
        var screen = menu.Add<WinScreen>();
        screen.anim = menu.Add<Animator>();
        screen.money = Label(moneyName, menu.transform);
        return screen;
    }

    /// <summary>
    /// A giver is a trigger at (x, 0, 5) holding its task, with a marker object as its child.
    /// </summary>
    static void Giver(string name, float x, Task task)
    {
        var giver = Trigger(name, null, x, 0, 5).gameObject.Add<TaskGiver>();
        giver.task = task;
        giver.activeMarker = Obj(name + "Marker", giver.transform);
    }
}
