/*
 * Acts as the scene-wide hub reached through the static instance: Awake sets that instance,
 * initialises the pool and both task controllers, picks and places the player's car, then starts
 * the bots. Start subscribes the win handler that matches PlayerData.GameRegime, loads saved data,
 * binds the gold label and starts the map marker. Every win and lose path pauses by setting
 * Time.timeScale to 0, shows a result panel and calls MIBEVO_Show.Instance.ShowNow after two real
 * seconds. Restart, Menu and NextLevel call Play before loading a scene. The remaining public
 * methods back UI buttons that change the player car's RCCCarControllerV2 settings, headlights and
 * position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; DirtTrigger, EvacuationZone and GameOver reach the manager through it, so they
    /// rely on Awake having run first.
    /// </summary>
    public static GameManager instance;
    public BotController botController;
    public MonoPull pull;

    [Tooltip("Mission regime win menu")]
    public WinScreen winMenu;
    [Tooltip("FreeRide regime win menu")]
    public WinScreen taskCompletionMenu;

    public TaskController taskController;
    public FreeRideTaskController freeRideTaskController;

    /// <summary>
    /// Raised by GameOver and ExplodeCar after the lose screen is shown; it is null when nothing
    /// subscribed, hence the null checks before each call.
    /// </summary>
    public event Action YouLose;

    public Text moneyText;

    public GameObject lose_screen;
    public GameObject lostLogMessage;
    public GameObject loseFreeRideTask;

    public TextManager textManager;
    public Timer timer;

    [Header("Tutorials")]
    public GameObject tutorialObject;
    public GameObject tutorialLogging;
    public GameObject tutorialTow;

    [Header("GUIs")]
    [Tooltip("Shared between all cars GUI")]
    public GameObject commonGUI;
    [Tooltip("Shared between all cars car GUI")]
    public GameObject commonCarGUI;

    [Tooltip("Timber Truck GUI")]
    public GameObject timberTruckCraneGUI;
    public GameObject timberTruckCarGUI;

    [Tooltip("Tow truck GUI")]
    public GameObject towGUI;
    public GameObject towCarGUI;

    [Tooltip("Logging truck GUI")]
    public GameObject loggingTruckGUI;
    public GameObject loggingTruckCarGUI;
    public Button loggingTruckSwitchButton;

    public Transform playerTransform;

    [Header("Player Car Settings")]
    public bool inDirt;

    public Image DirtImage;
    public AudioSource MudAudioSource;
    public AudioSource SplashAudioSource;

    public CarView[] cars;
    public CarView playerCar;

    public Transform[] resPoints;
    public GameObject playerMark;

    public GameObject lightOff;

    public GameObject lightNear;

    public GameObject lightFar;

    HeadLights playerHeadLights;

    public GameObject lowOnButton;
    public GameObject lowOffButton;
    /// <summary>
    /// True while LowGear has doubled torque and halved max speed; DiffLock reads it to decide
    /// whether the automatic gearbox may come back.
    /// </summary>
    bool lowGear = false;

    public GameObject diffLockOnButton;
    public GameObject diffLockOffButton;
    bool diffLock = false;

    public bool rain;
    /// <summary>
    /// Kept in step with the headlight state by ShowSprite: true for NEAR and FAR, false for OFF.
    /// </summary>
    public bool lightOn = false;

    void Awake()
    {
        // Must come before ChooseCar, which writes instance.inDirt and instance.playerTransform.
        instance = this;

        pull.Init();
        taskController.Init();
        freeRideTaskController.Init();

        // ChooseCar reads taskController.currentTask, so it runs after the controllers' Init
        // calls.
        ChooseCar();
        botController.Init();
    }

    void Start()
    {
        MIBEVO_Show.Instance.ShowNow();

        // Only one completion handler is hooked: ShowWinMenu in Missions, ShowTaskCompletionMenu
        // in Free.
        if (taskController != null && PlayerData.GameRegime == GameRegime.Missions)
        {
            taskController.MissionCompleted += ShowWinMenu;
        }
        else if (taskController != null && freeRideTaskController != null && PlayerData.GameRegime == GameRegime.Free)
        {
            freeRideTaskController.TaskCompleted += ShowTaskCompletionMenu;
        }

        PlayerData.instance.LoadData();

        moneyText.text = PlayerData.Gold + "";

        // The null check guards against the label being destroyed while PlayerData still holds
        // this handler.
        PlayerData.GoldChanged += () =>
        {
            if (moneyText != null)
            {
                moneyText.text = PlayerData.Gold + "";
            }
        };

        // Relies on playerTransform, which ChooseCar set during Awake.
        SetStereringType(PlayerData.steeringType);

        CheckTutorialComplition();

        // The timer-driven display is turned on only when missionLevel is 0.
        MIBEVO_Show.Instance.show_on_timer = PlayerData.missionLevel == 0;

        StartCoroutine(MovePlayerMark());
    }

    IEnumerator MovePlayerMark() {
        // One cached wait object is reused on every loop pass.
        WaitForSeconds wfs = new WaitForSeconds(1);

        while (true) {
            // The marker sits 50 units above the car and copies its rotation once per second;
            // WaitForSeconds uses scaled time, so the marker stops moving while the game is
            // paused.
            playerMark.transform.position = playerTransform.position + Vector3.up * 50;
            playerMark.transform.rotation = playerTransform.rotation;

            yield return wfs;
        }
    }

    /// <summary>
    /// Hides the crane and drive GUIs of all three truck kinds; ChooseCar then turns back on the
    /// one that fits the player car.
    /// </summary>
    public void TurnOffCarsGUI() {
        timberTruckCraneGUI.SetActive(false);
        timberTruckCarGUI.SetActive(false);

        towGUI.SetActive(false);
        towCarGUI.SetActive(false);

        loggingTruckCarGUI.SetActive(false);
        loggingTruckGUI.SetActive(false);
    }

    void ChooseCar()
    {
        TurnOffCarsGUI();

        // In Missions every car is hidden and the player car is the first whose type matches the
        // current task's carType; First throws if none matches.
        if (PlayerData.GameRegime == GameRegime.Missions)
        {
            foreach (var car in cars)
            {
                car.view.SetActive(false);
            }

            playerCar = cars.First(car => car.type == taskController.currentTask.carType);
        }
        else if (PlayerData.GameRegime == GameRegime.Free)
        {
            // In Free every car stays visible as a parked vehicle, with its controller disabled
            // and its particle objects turned off, before the chosen car is switched back on
            // below.
            playerCar = cars.First(car => car.type == PlayerData.instance.GetCurrentCar().type);

            foreach (var car in cars)
            {
                car.view.SetActive(true);
                
                car.view.GetComponent<RCCCarControllerV2>().enabled = false;

                var exhausts = car.view.GetComponentsInChildren<ParticleSystem>();
                foreach (var exhaust in exhausts)
                {
                    exhaust.gameObject.SetActive(false);
                }
            }
        }

        // Undoes the parked-car setup for the player car only: view and controller on, particle
        // objects on.
        playerCar.view.SetActive(true);
        playerCar.view.GetComponent<RCCCarControllerV2>().enabled = true;

        var pSystems = playerCar.view.GetComponentsInChildren<ParticleSystem>();
        foreach (var system in pSystems) {
            system.gameObject.SetActive(true);
        }

        var exTransform = playerCar.transform.FindChild("ExhaustParticles");
        for (int i = 0; i < exTransform.childCount; i++)
        {
            exTransform.GetChild(i).gameObject.SetActive(true);
        }

        var drTransform = playerCar.transform.FindChild("DirtParticles");
        for (int i = 0; i < drTransform.childCount - 1; i++)
        {
            drTransform.GetChild(i).gameObject.SetActive(true);
        }

        // Clears any dirt state carried over from before the car was chosen.
        instance.inDirt = false;        

        playerTransform = playerCar.transform;
        // Points the camera at the chosen car.
        FindObjectOfType<RCCCarCamera>().playerCar = playerTransform;
        playerHeadLights = playerCar.GetComponentInChildren<HeadLights>();

        // A car without HeadLights still plays, but ChangeLight relies on playerHeadLights.
        if (playerHeadLights == null)
        {
            Debug.LogWarning("There's no headlights on player's car");
        }

        commonGUI.SetActive(true);
        commonCarGUI.SetActive(true);

        SetActiveIndividualGUI();

        // The task's start pose is applied only in Missions and only when the task defines one.
        if (taskController.currentTask.startPosition != null && PlayerData.GameRegime == GameRegime.Missions)
        {
            instance.playerTransform.transform.position = taskController.currentTask.startPosition.position;
            instance.playerTransform.transform.rotation = taskController.currentTask.startPosition.rotation;
        }
    }

    /// <summary>
    /// Shows the drive GUI of the player's car by the crane it carries.
    /// </summary>
    public void SetActiveIndividualGUI()
    {
        // Checks run in order and only the first matching component's GUI is shown; a car with
        // none of the three gets no individual GUI.
        if (playerCar.GetComponent<TimberTruckManipulator>() != null)
            timberTruckCarGUI.SetActive(true);
        else if (playerCar.GetComponent<Manipulator>() != null)
            towCarGUI.SetActive(true);
        else if (playerCar.GetComponent<LoggingTruckManipulator>() != null)
            loggingTruckCarGUI.SetActive(true);
    }


    void CheckTutorialComplition()
    {
        // The main tutorial comes first; the logging tutorial is shown only once the main one is
        // marked complete.
        if (PlayerData.tutorialCompleted == 0)
        {
            tutorialObject.SetActive(true);
        }
        else
            if (PlayerData.tutorialCompletedLogging == 0)
        {
            tutorialLogging.SetActive(true);
        }
    }

    public void TutorialCompleted()
    {
        PlayerData.instance.TutorialCompleted();
        PlayerData.instance.SaveData();
    }

    public void TutorialCompletedLogging()
    {
        PlayerData.instance.TutorialCompletedLogging();
        PlayerData.instance.SaveData();
    }

    public void TutorialCompletedTow()
    {
        PlayerData.instance.TutorialCompletedTow();
        PlayerData.instance.SaveData();
    }

    void ShowWinMenu()
    {
        TurnOffCarsGUI();

        AudioManager.instance.PlaySound("win");
        StartCoroutine(InvokeAdOnLevelEnded());

        Pause();
        // Unlocks the next level only when the player just finished the highest unlocked level and
        // it is below 30; for example missionLevel 5 with highestLevel 5 gives 6, while replaying
        // level 3 leaves 5.
        if (PlayerData.missionLevel == PlayerData.highestLevel && PlayerData.missionLevel < 30)
        {
            PlayerData.highestLevel++;
        }

        // The reward is added before saving so the new gold and any raised highestLevel are stored
        // together.
        taskController.AddGold(taskController.currentTask.reward);
        PlayerData.instance.SaveData();

        taskController.gameGUI.SetActive(false);
        winMenu.Show(taskController.currentTask.reward);
        towGUI.SetActive(false);
        towCarGUI.SetActive(false);
        instance.commonGUI.SetActive(false);

        PlayerData.instance.SaveData();
    }

    void ShowTaskCompletionMenu()
    {
        AudioManager.instance.PlaySound("win");

        StartCoroutine(InvokeAdOnLevelEnded());

        Pause();

        // Free-ride rewards go through taskController.AddGold as well, using the free-ride task's
        // reward.
        taskController.AddGold(freeRideTaskController.CurrentTask.reward);
        PlayerData.instance.SaveData();

        taskCompletionMenu.Show(freeRideTaskController.CurrentTask.reward);
    }

    public void GameOver()
    {
        Pause();

        taskController.gameGUI.SetActive(false);
        towGUI.SetActive(false);
        instance.commonGUI.SetActive(false);
        lose_screen.SetActive(true);

        TurnOffCarsGUI();

        // Subscribers are told only after the lose screen is up and the GUI is off.
        if (YouLose != null)
        {
            YouLose();
        }

        AudioManager.instance.PlaySound("fail");
        StartCoroutine(InvokeAdOnLevelEnded());
    }

    IEnumerator ExplodeCar()
    {
        Pause();

        yield return new WaitForSeconds(0.5f);

        taskController.gameGUI.SetActive(false);
        towGUI.SetActive(false);
        instance.commonGUI.SetActive(false);
        lose_screen.SetActive(true);

        TurnOffCarsGUI();

        if (YouLose != null)
        {
            YouLose();
        }

        AudioManager.instance.PlaySound("fail");

        StartCoroutine(InvokeAdOnLevelEnded());
    }

    /// <summary>
    /// Marks the free-ride task lost first, then shows the free-ride lose panel instead of
    /// lose_screen.
    /// </summary>
    public void FreeRideTaskLose()
    {
        freeRideTaskController.LoseTask();

        Pause();

        taskController.gameGUI.SetActive(false);
        towGUI.SetActive(false);
        instance.commonGUI.SetActive(false);
        loseFreeRideTask.SetActive(true);

        AudioManager.instance.PlaySound("fail");

        StartCoroutine(InvokeAdOnLevelEnded());
    }

    IEnumerator InvokeAdOnLevelEnded()
    {
        float timeElapsed = 0;

        // Counts unscaled time because every caller has already set timeScale to 0, so scaled time
        // would not advance; at 60 frames per second this loop runs about 120 frames.
        while (timeElapsed < 2)
        {
            timeElapsed += Time.unscaledDeltaTime;
            yield return null;
        }

        MIBEVO_Show.Instance.ShowNow();
    }

    public void Pause()
    {
        // Stops physics and scaled timers and silences the player car's engine sound.
        Time.timeScale = 0;
        if (playerCar != null)
        {
            playerCar.gameObject.GetComponent<RCCCarControllerV2>().stopSound();
        }
    }

    public void Play()
    {
        // Time.timeScale outlives scene loads, so the scene methods below call this first to avoid
        // a frozen new scene.
        Time.timeScale = 1;
        if (playerCar != null)
        {
            playerCar.gameObject.GetComponent<RCCCarControllerV2>().startSound();
        }
    }

    public void Restart()
    {
        Play();
        SceneManager.LoadScene("game");
    }

    public void Menu()
    {
        Play();
        SceneManager.LoadScene("menu");
    }

    public void NextLevel()
    {
        Play();
        // The level goes up and is saved before the reload so the new scene reads the next task.
        PlayerData.missionLevel++;
        PlayerData.instance.SaveData();
        SceneManager.LoadScene("game");
    }

    /// <summary>
    /// Callable from the inspector context menu; it jumps to the highest unlocked level without
    /// saving.
    /// </summary>
    [ContextMenu("LoadHigest")]
    public void LoadLast()
    {
        PlayerData.missionLevel = PlayerData.highestLevel;
        SceneManager.LoadScene("game");
    }

    /// <summary>
    /// Stores the choice and maps it onto the controller: 1 uses the steering wheel, 2 the
    /// accelerometer, 3 neither. Other values are stored but leave the controller as it was.
    /// </summary>
    public void SetStereringType(int i)
    {
        PlayerData.steeringType = i;
        var bcc = instance.playerTransform.GetComponent<RCCCarControllerV2>();
        if (PlayerData.steeringType == 1)
        {
            bcc.steeringWheelControl = true;
            bcc.useAccelerometerForSteer = false;
        }
        if (PlayerData.steeringType == 2)
        {
            bcc.steeringWheelControl = false;
            bcc.useAccelerometerForSteer = true;
        }
        if (PlayerData.steeringType == 3)
        {
            bcc.useAccelerometerForSteer = false;
            bcc.steeringWheelControl = false;
        }
        // A failed save is logged and swallowed, so the new steering mode still applies for this
        // session.
        try
        {
            PlayerData.instance.SaveData();
        }
        catch (Exception)
        {
            Debug.Log("SaveException");
        }
    }

    public void Popup(string message)
    {
        // Takes a pooled object under the "Popup" key, shows the white message at the car, then
        // lifts it 0.2 units along the car's own up axis.
        InGamePopup ip = pull.Pop("Popup").GetComponent<InGamePopup>();
        ip.Show(playerTransform.position, Color.white, message, 0f);
        ip.transform.Translate(0f, 0.2f, 0f, playerTransform);
    }

    public void RescueButton()
    {
        Transform point = GetClosestResetPoint();
        playerTransform.position = point.position;
        playerTransform.rotation = point.rotation;        
    }

    /// <summary>
    /// Linear scan over resPoints; a strict less-than keeps the first point on ties, and an empty
    /// array returns null.
    /// </summary>
    Transform GetClosestResetPoint() {
        Transform closest = null;
        float minDist = float.PositiveInfinity;
        Vector3 playerPos = playerTransform.position;

        foreach (Transform point in instance.resPoints) {
            float dist = Vector3.Distance(point.position, playerPos);
            if (dist < minDist) {
                closest = point;
                minDist = dist;
            }
        }

        return closest;
    }

    public void ChangeLight()
    {
        // The headlights choose the next state; this method only mirrors it in the icons and in
        // lightOn.
        LightStates ls = playerHeadLights.ChangeLight();
        ShowSprite(ls);
    }

    void ShowSprite(LightStates ls)
    {
        // All three icons are hidden first so exactly one stays visible for the three known
        // states.
        lightOff.SetActive(false);
        lightNear.SetActive(false);
        lightFar.SetActive(false);
        switch (ls)
        {
            case LightStates.OFF:
                lightOff.SetActive(true);
                lightOn = false;
                break;
            case LightStates.NEAR:
                lightNear.SetActive(true);
                lightOn = true;
                break;
            case LightStates.FAR:
                lightFar.SetActive(true);
                lightOn = true;
                break;
        }
    }

    public void LowGear()
    {
        // The icons show the new state, so they are set from the value before the toggle.
        if (instance.lowGear)
        {
            lowOnButton.SetActive(false);
            lowOffButton.SetActive(true);
        }
        else
        {
            lowOnButton.SetActive(true);
            lowOffButton.SetActive(false);
        }
        var bcc = instance.playerTransform.GetComponent<RCCCarControllerV2>();
        // Turning low gear off undoes the change below; for example torque 600 and max speed 50 go
        // back to 300 and 100.
        if (lowGear)
        {
            bcc.automaticGear = true;
            bcc.engineTorque /= 2;
            bcc.maxspeed *= 2;
            lowGear = false;
        }
        else
        {
            // Turning it on drops to gear 0 unless reversing, takes manual control, and for
            // example turns torque 300 and max speed 100 into 600 and 50.
            if (!bcc.reverseGear)
                bcc.currentGear = 0;
            bcc.automaticGear = false;
            bcc.engineTorque *= 2;
            bcc.maxspeed /= 2;
            lowGear = true;
        }

    }

    public void DiffLock()
    {
        // As in LowGear, the icons follow the state the toggle is about to switch to.
        if (instance.diffLock)
        {
            diffLockOnButton.SetActive(false);
            diffLockOffButton.SetActive(true);
        }
        else
        {
            diffLockOnButton.SetActive(true);
            diffLockOffButton.SetActive(false);
        }
        var bcc = instance.playerTransform.GetComponent<RCCCarControllerV2>();
        // Unlocking gives the automatic gearbox back unless low gear is still on.
        if (diffLock) {
            bcc.automaticGear = !lowGear;
            bcc.diffLock = false;
            diffLock = false;
        }
        else {
            // Locking always forces the manual gearbox.
            bcc.automaticGear = false;
            bcc.diffLock = true;
            diffLock = true;
        }
    }
}
