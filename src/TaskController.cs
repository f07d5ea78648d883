/*
 * Drives the current mission. It loads a Task by index, places this object's trigger sphere at the
 * task's target zone, and keeps an arrow pointing at it. It also counts mission items and raises
 * MissionCompleted once the counter the task requires reaches its quantity. Counters change only
 * through the property setters, which IncrementItem and ResetTaskCounters use, so every change
 * notifies ItemIncremented listeners, including the completion handler that Init adds.
 * CompleteMission unlocks the next level and shows the win screen.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SphereCollider))]
public class TaskController : MonoBehaviour
{
    public WinScreen win_screen;
    public GameObject lose_screen;
    public TextManager textManager;
    public GameObject gameGUI;
    public Transform arrow;
    public bool correct_zone = false;
    public Task[] tasks;
    public Task currentTask;

    /// <summary>
    /// Raised by the completion handlers from Init and by CompleteMission.
    /// </summary>
    public Action MissionCompleted;
    /// <summary>
    /// Raised by every counter setter with the item type that changed, even when the new value
    /// equals the old one.
    /// </summary>
    public Action<ItemType> ItemIncremented;

    int ID;
    int currentCarsEvacuated = 0;
    int currentTreesChoped;
    int currentTreeDelivered;
    int currentLogInCar;

    private Vector3 tmpVect3 = new Vector3();
    private Coroutine arrowRoutine;

    public int CurrentCarsEvacuated
    {
        get { return currentCarsEvacuated; }
        set
        {
            currentCarsEvacuated = value;
            if (ItemIncremented != null)
                ItemIncremented(ItemType.CarEvacuated);
        }
    }
    public int CurrentTreesChoped
    {
        get { return currentTreesChoped; }
        set
        {
            currentTreesChoped = value;
            if (ItemIncremented != null)
                ItemIncremented(ItemType.TreeChoped);
        }
    }

    public int CurrentTreeDelivered
    {
        get { return currentTreeDelivered; }
        set
        {
            currentTreeDelivered = value;
            if (ItemIncremented != null)
                ItemIncremented(ItemType.TreeDelivered);
        }
    }

    public int CurrentLogInCar
    {
        get { return currentLogInCar; }
        set
        {
            currentLogInCar = value;
            if (ItemIncremented != null)
                ItemIncremented(ItemType.LogInCart);
        }
    }
    /// <summary>
    /// Free regime skips all mission setup. Each call adds one more completion handler to
    /// ItemIncremented, and none is removed here.
    /// </summary>
    public void Init()
    {
        if (PlayerData.GameRegime == GameRegime.Free)
            return;

        SetMission(PlayerData.missionLevel);

        #region COUNTERS
        // Checks the Transform with Unity's null test. A radius of 0 means the task has no target
        // zone, so the arrow loop would end at once anyway.
        if (currentTask.position != null && currentTask.radius != 0)
        {
            StartCoroutine(CrUpdateArrow());
        }

        #endregion

        #region MISSION_DEPENCIES
        //===========================================================   подписка на задачи и завершение уровня
        if (currentTask.actionRequired == ItemType.Default)
            ItemIncremented += (ItemType c) =>
            {
                // The Default task counts evacuated cars. Each handler ignores which item changed
                // and rechecks only its own counter, so once the count reaches the quantity (for
                // example 3 of 3), MissionCompleted fires again on every later increment of any
                // item.
                if (currentCarsEvacuated >= currentTask.quantityActionRequired)
                    if (MissionCompleted != null)
                        MissionCompleted();
            };
        else if (currentTask.actionRequired == ItemType.LogInCart)
            ItemIncremented += (ItemType c) =>
            {
                if (currentLogInCar >= currentTask.quantityActionRequired)
                    if (MissionCompleted != null)
                        MissionCompleted();
            };
        else if (currentTask.actionRequired == ItemType.TreeChoped)
            ItemIncremented += (ItemType c) =>
            {
                if (currentTreesChoped >= currentTask.quantityActionRequired)
                    if (MissionCompleted != null)
                        MissionCompleted();
            };
        else if (currentTask.actionRequired == ItemType.TreeDelivered)
            ItemIncremented += (ItemType c) =>
            {
                if (currentTreeDelivered >= currentTask.quantityActionRequired)
                    if (MissionCompleted != null)
                        MissionCompleted();
            };
        #endregion

        // Log delivery tasks lock the player out of switching to the logging truck.
        if (currentTask.actionRequired == ItemType.LogDelivery)
            GameManager.instance.loggingTruckSwitchButton.interactable = false;
    }

    /// <summary>
    /// Moves only this trigger zone; the current task and the collider radius stay as they are.
    /// </summary>
    public void SetNewTarget(Transform target)
    {
        transform.position = target.position;
    }

    /// <summary>
    /// Points the arrow at this zone every frame with its pitch held at 60 degrees, and ends only
    /// when the task radius becomes 0.
    /// </summary>
    IEnumerator CrUpdateArrow()
    {
        while (currentTask.radius != 0)
        {
            arrow.LookAt(transform);
            tmpVect3 = arrow.eulerAngles;
            tmpVect3.x = 60.0f;
            arrow.eulerAngles = tmpVect3;
            yield return null;
        }
    }

    /// <summary>
    /// Each call replaces the stored handle, so StopUseArrow can stop only the most recently
    /// started routine.
    /// </summary>
    public void UseArrow()
    {
        arrowRoutine = StartCoroutine(SetUpArrow());
    }

    public void StopUseArrow()
    {
        if (arrowRoutine != null)
            StopCoroutine(arrowRoutine);
    }

    IEnumerator SetUpArrow()
    {
        // Follows the free-ride task controller's target instead of this one. When that controller
        // has no task or its radius is 0, the loop ends and the arrow is hidden.
        while (GameManager.instance.freeRideTaskController.CurrentTask != null && GameManager.instance.freeRideTaskController.CurrentTask.radius != 0)
        {
            arrow.gameObject.SetActive(true);
            arrow.LookAt(GameManager.instance.freeRideTaskController.transform);
            tmpVect3 = arrow.eulerAngles;
            tmpVect3.x = 60.0f;
            arrow.eulerAngles = tmpVect3;
            yield return null;
        }
        arrow.gameObject.SetActive(false);
    }

    /// <summary>
    /// The id indexes tasks directly, so it must be within the array bounds.
    /// </summary>
    public void SetMission(int id)
    {
        currentTask = tasks[id];
        ID = id;

        // Without a zone, the player already counts as being in the right place and the trigger is
        // turned off; otherwise the sphere is moved to the task position and sized to its radius,
        // and the player starts outside it.
        if (currentTask.radius == 0)
        {
            GetComponent<SphereCollider>().enabled = false;
            correct_zone = true;
            if (arrow != null)
                arrow.gameObject.SetActive(false);
        }
        else
        {
            GetComponent<SphereCollider>().enabled = true;
            arrow.gameObject.SetActive(true);

            if (currentTask.position != null)
            {
                this.transform.position = currentTask.position.position;
                
            }
            GetComponent<SphereCollider>().radius = currentTask.radius;
            Debug.Log(currentTask.radius);
            correct_zone = false;
        }

        // Because && binds tighter than ||, this tests three pairs: level 1 with tutorialCompleted
        // 0, level 3 with tutorialCompletedLogging 0, and level 6 with tutorialCompletedTow 0. In
        // those cases the description is shown through GameManager's text manager only when the
        // tutorial event fires. The literal two characters \n in the description become real line
        // breaks.
        if (PlayerData.missionLevel == 1 && PlayerData.tutorialCompleted == 0 || PlayerData.missionLevel == 3 && PlayerData.tutorialCompletedLogging == 0 || PlayerData.missionLevel == 6 && PlayerData.tutorialCompletedTow == 0)
            PlayerData.TutorialComplitedEvent += () => { GameManager.instance.textManager.ShowText(currentTask.description.Replace("\\n", "\n")); };
        else
            textManager.ShowText(currentTask.description.Replace("\\n", "\n"));
    }

    public void AddGold(int reward)
    {
        PlayerData.Gold += reward;
    }

    /// <summary>
    /// Only colliders tagged Player change the zone state. Entering hides the arrow and leaving
    /// shows it again.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        if (col.tag != "Player")
            return;
        correct_zone = true;
        arrow.gameObject.SetActive(false);
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.tag != "Player")
            return;
        correct_zone = false;
        arrow.gameObject.SetActive(true);
    }

    /// <summary>
    /// Draws the current task's zone in the editor as a half-transparent red sphere.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = new Color(1f, 0f, 0f, 0.5f);
        Gizmos.DrawSphere(this.transform.position, currentTask.radius);
    }

    public void CompleteMission()
    {
        MissionCompleted();
        // Progress advances only when the player finishes the highest unlocked level, and it caps
        // at 30: finishing level 5 with highestLevel 5 sets it to 6 and saves, while replaying
        // level 3 changes nothing.
        if (PlayerData.missionLevel == PlayerData.highestLevel && PlayerData.missionLevel < 30)
        {
            PlayerData.highestLevel++;
            PlayerData.instance.SaveData();
        }
        AudioManager.instance.PlaySound("win");
        GameManager.instance.TurnOffCarsGUI();
        GameManager.instance.commonGUI.SetActive(false);
        win_screen.Show(currentTask.reward);
    }

    /// <summary>
    /// Each assignment goes through a setter and raises ItemIncremented, so four notifications
    /// fire. A task whose required quantity is 0 completes right here.
    /// </summary>
    public void ResetTaskCounters()
    {
        CurrentCarsEvacuated = 0;
        CurrentLogInCar = 0;
        CurrentTreeDelivered = 0;
        CurrentTreesChoped = 0;
    }

    /// <summary>
    /// Default, No, TimeRace and unknown types change no counter. A negative quantity lowers the
    /// counter and still raises ItemIncremented.
    /// </summary>
    public void IncrementItem(ItemType item, int quantity = 1)
    {
        switch (item)
        {
            case ItemType.CarEvacuated:
                CurrentCarsEvacuated += quantity;
                break;
            case ItemType.Default:
                break;
            case ItemType.No:
                break;
            case ItemType.TreeChoped:
                CurrentTreesChoped += quantity;
                break;
            case ItemType.TreeDelivered:
                CurrentTreeDelivered += quantity;
                break;
            case ItemType.LogInCart:
                CurrentLogInCar += quantity;
                break;
            case ItemType.TimeRace:
                break;
            default:
                break;
        }
    }
}
/// <summary>
/// Inspector-edited data for one mission: its target zone, reward, text, required item and
/// quantity, and the object sets tied to the task.
/// </summary>
[System.Serializable]
public class Task
{
    public Transform position;
    /// <summary>
    /// A value of 0 marks a task with no target zone; SetMission and the arrow loop both test it.
    /// </summary>
    public float radius;
    public int reward;
    public string special_name;
    public string description;

    public Transform startPosition;
    public Transform finalPosition;
    public CarType carType;
    public ItemType actionRequired;
    public int quantityActionRequired;

    public ObjectSet setObjectsActiveForTask;
    public ObjectSet setObjectsInactiveForTask;
    public ObjectSet setObjectsInactiveAfterTask;
    public ObjectSet setObjectsActiveAfterTask;
    public int time;
}

[System.Serializable]
public class ObjectSet
{
    public GameObject[] objects;
}
