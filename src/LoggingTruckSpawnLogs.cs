/*
 * Puts a logging truck's trailer and log pieces back into their starting local poses whenever a
 * free-ride task starts or completes, showing the logs at the start and hiding them at completion.
 * Start caches the poses once, then subscribes to the FreeRideTaskController's TaskStarted and
 * TaskCompleted events.
 */
using UnityEngine;

public class LoggingTruckSpawnLogs : MonoBehaviour
{
    public Transform trailer;
    public Transform[] loggingTruckLogs;

    private Vector3 initialTrailerPosition;
    private Quaternion initialTrailerRotation;
    private Vector3[] initilaLogsPos;
    private Quaternion[] initialLogsRot;

    void Start()
    {
        // Outside free ride nothing is cached or subscribed, so the logs keep whatever state the
        // scene gives them.
        if (PlayerData.GameRegime != GameRegime.Free) return;
        CashInitialValues();
        GameManager.instance.freeRideTaskController.TaskStarted += FreeRideTaskController_TurnOnLogs;
        GameManager.instance.freeRideTaskController.TaskCompleted += FreeRideTaskController_TurnOffLogs;
    }

    /// <summary>
    /// Both arrays are index-aligned with loggingTruckLogs, and SetInitialTransforms depends on
    /// that pairing, so that array must not change length after Start.
    /// </summary>
    void CashInitialValues()
    {
        initialTrailerPosition = trailer.localPosition;
        initialTrailerRotation = trailer.localRotation;
        initilaLogsPos = new Vector3[loggingTruckLogs.Length];
        initialLogsRot = new Quaternion[loggingTruckLogs.Length];
        for (int i = 0; i < loggingTruckLogs.Length; i++)
        {
            initilaLogsPos[i] = loggingTruckLogs[i].localPosition;
            initialLogsRot[i] = loggingTruckLogs[i].localRotation;
            
        }
    }

    /// <summary>
    /// Lost or dismissed tasks do not raise TaskCompleted, so in those cases the logs stay active
    /// and unmoved.
    /// </summary>
    void FreeRideTaskController_TurnOffLogs()
    {
        SetInitialTransforms();
        foreach (var log in loggingTruckLogs)
        {
            log.gameObject.SetActive(false);
        }
    }

    void FreeRideTaskController_TurnOnLogs()
    {
        SetInitialTransforms();
        foreach (var log in loggingTruckLogs)
        {
            log.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Local space is used, so the reset is relative to each parent and holds wherever the truck
    /// has driven.
    /// </summary>
    void SetInitialTransforms()
    {
        trailer.localPosition = initialTrailerPosition;
        trailer.localRotation = initialTrailerRotation;
        for (int i = 0; i < loggingTruckLogs.Length; i++)
        {
            loggingTruckLogs[i].localPosition = initilaLogsPos[i];
            loggingTruckLogs[i].localRotation = initialLogsRot[i];
        } 
    }
}   
