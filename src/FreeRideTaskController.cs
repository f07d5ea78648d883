/*
 * Runs the free-ride side tasks. Init subscribes StartTask to each TaskGiver found, so entering a
 * giver's trigger pauses the game and shows the task text. AcceptTask then arms the task: it
 * toggles scene objects, hides the other givers, places this object's sphere trigger and the map
 * mark, and wires a completion check onto the TaskController's item counter. Completion, loss,
 * dismissal and the GameManager's YouLose event all end in TurnOffTask, which a frame later
 * restores objects, resets the giver and re-enables the givers that match the current car. A
 * non-null CurrentTask acts as the lock that stops any other giver from starting a task.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class FreeRideTaskController : MonoBehaviour {
    /// <summary>
    /// Filled by Init and left null outside free ride, so the loops over it in TurnOffTask and
    /// AcceptTask rely on Init having run in free mode.
    /// </summary>
    private TaskGiver[] taskGivers = null;
    /// <summary>
    /// Pointer borrowed from the TaskController; it is shown while a radius-based task runs and the
    /// player is outside this object's trigger.
    /// </summary>
    private Transform arrow;
    private TaskController taskController;
    public GameObject mark;

    /// <summary>
    /// Scratch vector reused by CrUpdateArrow each frame to rewrite the arrow's pitch.
    /// </summary>
    private Vector3 eulerAngVector = new Vector3();

    /// <summary>
    /// Set together by StartTask and cleared together at the end of TurnOffTask.
    /// </summary>
    public TaskGiver CurrentTaskGiver { get; private set; }
    public Task CurrentTask { get; private set; }

    // события происходят когда выполнено задание и когда задание началось соответственно 
    public event System.Action TaskCompleted;
    public event System.Action TaskStarted;

    /// <summary>
    /// Each call adds another StartTask handler to every giver and another cleanup handler to
    /// TaskCompleted and YouLose. Outside free ride it returns at once and leaves every field
    /// unset.
    /// </summary>
    public void Init()
    {
        if (PlayerData.GameRegime != GameRegime.Free) return;

        // FindObjectsOfType returns only active objects, so givers already deactivated at this
        // point never get StartTask attached.
        taskGivers = FindObjectsOfType<TaskGiver>();
        taskController = FindObjectOfType<TaskController>();
        arrow = taskController.arrow;
        arrow.gameObject.SetActive(false);
        

        if (taskController == null)
        {
            Debug.LogError($"There is no \"TaskController\" in FreeRideTaskController Component");
        }

        if (taskGivers.Length == 0)
        {
            Debug.LogError("In free ride there is no one who gives tasks, add some \"TaskGiver\" components");
        }
            
        // для каждого SideTaskGiver добавляем событие, запускающее задание локально
        foreach (var tg in taskGivers)
        {
            // The giver passes itself, which StartTask stores as CurrentTaskGiver.
            tg.TaskCanBeStarted += StartTask;
        }
        
        // отмена всех дел локально если выполнено задание
        TaskCompleted += () => {           
            StartCoroutine(TurnOffTask());
            taskController.StopUseArrow();
            arrow.gameObject.SetActive(false);
        };

        // отмена всех дел локально если проиграли
        GameManager.instance.YouLose += () => {
            StartCoroutine(TurnOffTask());
            taskController.StopUseArrow();
            arrow.gameObject.SetActive(false);
        };
    }

    /// <summary>
    /// Raising TaskCompleted runs the cleanup handler from Init plus any outside subscribers; the
    /// mark is then hidden and the timer stopped even for untimed tasks.
    /// </summary>
    public void CompleteTask()
    {
        TaskCompleted();
        mark.SetActive(false);
        GameManager.instance.timer.StopTimer();
    }

    /// <summary>
    /// Same teardown as the TaskCompleted handler plus hiding the mark and stopping the timer, but
    /// TaskCompleted is not raised, so its other subscribers do not run.
    /// </summary>
    public void LoseTask()
    {
        StartCoroutine(TurnOffTask());
        taskController.StopUseArrow();
        arrow.gameObject.SetActive(false);
        mark.SetActive(false);
        GameManager.instance.timer.StopTimer();
    }

    /// <summary>
    /// Because it yields first, code later in the current frame still sees CurrentTask. With a
    /// giver and task present, the after-task objects are toggled, the giver starts its reset, and
    /// givers are re-enabled and re-marked. The two fields are cleared in every case, so StartTask
    /// accepts a new task afterwards.
    /// </summary>
    IEnumerator TurnOffTask()
    {
        yield return null;
        if (CurrentTaskGiver != null && CurrentTaskGiver.task != null)
        {
            SetInactiveAfterSubtask(CurrentTask);
            CurrentTaskGiver.ResetTask();

            CarType playerCartype = PlayerData.instance.GetCurrentCar().type;

            
            foreach (var tg in taskGivers)
            {
                // A giver whose task needs another car type is left in its current state, not
                // deactivated.
                if (tg.task.carType == playerCartype)
                {
                    tg.gameObject.SetActive(true);
                }

                // The current giver still has BlockMission set from StartTask and AcceptTask, so
                // its marker stays hidden here.
                if (tg.BlockMission == false)
                {
                    tg.activeMarker.SetActive(true);
                }
            }
        }

        CurrentTaskGiver = null;
        CurrentTask = null;
    }

    // запускает таску, когда игрок в таск-триггере, выводит текст задачи, ставит на паузу и блочит запуск такски с других тригеров
    void StartTask(TaskGiver taskGiver)
    {
        // A task that is running or waiting for acceptance cannot be replaced by entering another
        // trigger.
        if (CurrentTask != null)
        {
            return;
        }

        CurrentTask = taskGiver.task;
        CurrentTaskGiver = taskGiver;
        // Blocking the giver stops its own trigger from offering the task again while it is
        // pending.
        CurrentTaskGiver.BlockMission = true;
        GameManager.instance.Pause();
        // Escaped \n sequences typed into the description become real line breaks; for example
        // "Tow the car\\nto the garage" is shown on two lines.
        GameManager.instance.textManager.ShowText(CurrentTask.description.Replace("\\n", "\n"));
    }

    /// <summary>
    /// Expects StartTask to have set CurrentTask and CurrentTaskGiver beforehand.
    /// </summary>
    public void AcceptTask()
    {
        // Counters are reset before the handlers are rewired in SetTaskTarget, so progress from an
        // earlier task does not count toward this one.
        taskController.ResetTaskCounters();
        TaskStarted?.Invoke();

        // Only TimeRace tasks start the timer, using the task's time value.
        if (CurrentTask.actionRequired == ItemType.TimeRace)
        {
            GameManager.instance.timer.StartTimer(CurrentTask.time);
        }

        SetObjects(CurrentTask);

        CurrentTaskGiver.BlockMission = true;

        // A radius of 0 means no target zone; any other value turns on the TaskController's arrow
        // handling.
        if(CurrentTask.radius != 0)
        {
            taskController.UseArrow();
        }

        // отмена всех действий для остальных task-триггеров
        foreach (var item in taskGivers)
        {
            item.activeMarker.SetActive(false);
            if (item != CurrentTaskGiver)
            {
                item.gameObject.SetActive(false);
            }
        }

        // With no zone, the trigger is disabled so OnTriggerEnter and OnTriggerExit stop toggling
        // the arrow.
        if (CurrentTask.radius == 0)
        {
            GetComponent<SphereCollider>().enabled = false;
            if (arrow != null)
            {
                arrow.gameObject.SetActive(false);
            }
            
        }
        // задание должно взаимодействвовать с указателем в SideTask
        // если при старте такски указана точка на карте, ставим туда коллайдер
        else
        {
            GetComponent<SphereCollider>().enabled = true;
            arrow.gameObject.SetActive(true);
            // Without a task position, the trigger stays wherever it was last placed.
            if (CurrentTask.position != null)
            {
                transform.position = CurrentTask.position.position;
            }
            // The collider radius comes straight from the task, in the collider's local units;
            // reaching that sphere hides the arrow through OnTriggerEnter.
            GetComponent<SphereCollider>().radius = CurrentTask.radius;
            Debug.Log(CurrentTask.radius);
        }

        // Runs after the objects and trigger are set up, and replaces all item handlers so only
        // this task's check remains.
        SetTaskTarget();
        
        if (CurrentTask.finalPosition != null)
        {
            // The mark floats 10 world units above the task's final position.
            mark.transform.position = CurrentTask.finalPosition.position + Vector3.up * 10;
        }

        mark.SetActive(true);
    }

    /// <summary>
    /// Same teardown as LoseTask except that the timer is not stopped.
    /// </summary>
    public void DismisTask()
    {
        StartCoroutine(TurnOffTask());
        taskController.StopUseArrow();
        arrow.gameObject.SetActive(false);
        mark.SetActive(false);
    }

    void SetTaskTarget()
    {
        // Clearing the delegate drops the handlers of any earlier task, which would otherwise keep
        // calling CompleteTask on their own counters.
        taskController.ItemIncremented = null;

        switch (CurrentTask.actionRequired)
        {
            case ItemType.CarEvacuated:
                // Each handler ignores its argument and compares a running counter with the
                // required quantity; with quantityActionRequired 3, the third evacuation calls
                // CompleteTask. The CurrentTask check stops completion after TurnOffTask has
                // cleared the task.
                taskController.ItemIncremented += (c) => {
                    if (CurrentTask != null && taskController.CurrentCarsEvacuated >= CurrentTask.quantityActionRequired)
                    {
                        CompleteTask();
                    }
                };
                break;
            case ItemType.TreeChoped:
                taskController.ItemIncremented += (c) => {
                    if (CurrentTask != null && taskController.CurrentTreesChoped >= CurrentTask.quantityActionRequired)
                    {
                        CompleteTask();
                    }
                };
                break;
            case ItemType.TreeDelivered:
                taskController.ItemIncremented += (c) => {
                    if (CurrentTask != null && taskController.CurrentTreeDelivered >= CurrentTask.quantityActionRequired)
                    {
                        CompleteTask();
                    }
                   
                };
                break;
            case ItemType.LogInCart:
                taskController.ItemIncremented += (c) => {
                    if (CurrentTask != null && taskController.CurrentLogInCar >= CurrentTask.quantityActionRequired)
                    {
                        CompleteTask();
                    }
                    
                };
                break;
            // LogDelivery adds no counter handler; its only setup is the button change below.
            case ItemType.LogDelivery:
                break;
            default:
                break;
        }

        if (CurrentTask.actionRequired == ItemType.LogDelivery)
        {
            // Nothing in this class makes the switch button interactable again.
            GameManager.instance.loggingTruckSwitchButton.interactable = false;
        }
         
    }

    /// <summary>
    /// Each frame it points the arrow at this object, then forces the X angle to 60 degrees while
    /// keeping the yaw and roll from LookAt. The loop ends once the current task's radius is 0.
    /// </summary>
    IEnumerator CrUpdateArrow()
    {
        while (CurrentTask.radius != 0)
        {
            arrow.LookAt(transform);
            eulerAngVector = arrow.eulerAngles;
            eulerAngVector.x = 60;
            arrow.eulerAngles = eulerAngVector;
            yield return null;
        }         
    }

    /// <summary>
    /// The player entering the target zone hides the arrow.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        if (col.tag != "Player")
        {
            return;
        }

        arrow.gameObject.SetActive(false);
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.tag != "Player")
        {
            return;
        }

        // On leaving the zone, the arrow shows only while a task is running.
        if (GameManager.instance.freeRideTaskController.CurrentTask == null)
        {
            arrow.gameObject.SetActive(false);
        }

        if (GameManager.instance.freeRideTaskController.CurrentTask != null)
        {
            arrow.gameObject.SetActive(true);
        }

        Debug.Log("Exit side task trigger");
    }

    /// <summary>
    /// Draws the current target zone in the editor scene view.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (CurrentTask == null)
        {
            return;
        }

        Gizmos.color = new Color(0, 255, 0, 128);
        Gizmos.DrawSphere(transform.position, CurrentTask.radius);
    }

    /// <summary>
    /// The inactive list is processed before the active list, so an object named in both ends up
    /// active.
    /// </summary>
    void SetInactiveAfterSubtask(Task task)
    {
        if (task == null)
        {
            return;
        }

        if (task.setObjectsInactiveAfterTask != null)
        {
            foreach (var obj in task.setObjectsInactiveAfterTask.objects)
            {
                obj.SetActive(false);
            }
        }

        if (task.setObjectsActiveAfterTask != null)
        {
            foreach (var obj in task.setObjectsActiveAfterTask.objects)
            {
                obj.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The active list is processed before the inactive list, so an object named in both ends up
    /// inactive.
    /// </summary>
    void SetObjects(Task task)
    {
        if (task.setObjectsActiveForTask != null)
        {
            foreach (var obj in task.setObjectsActiveForTask.objects)
            {
                obj.SetActive(true);
            }
        }

        if (task.setObjectsInactiveForTask != null)
        {
            foreach (var obj in task.setObjectsInactiveForTask.objects)
            {
                obj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Moves the trigger zone to the given target, but places the mark from the task's final
    /// position rather than from target; a current task is required.
    /// </summary>
    public void SetNewTarget(Transform target)
    {
        transform.position = target.position;
        if (CurrentTask.finalPosition != null)
        {
            mark.transform.position = CurrentTask.finalPosition.position + Vector3.up * 10;
        }
    }

}
