/*
 * In free-ride mode, caches the starting local position and rotation of two trailers and their two
 * log sets, then restores them and shows the logs when a free-ride task starts, and restores them
 * and hides the logs when it completes. The cached arrays match the log arrays index by index, so
 * the log arrays must keep the length they had at Start.
 */
using DG.Tweening;
using UnityEngine;

public class KirovetsSpawnLogs : MonoBehaviour
{
	public Transform trailer;

	public Transform trailer2;

	public Transform[] loggingTruckLogs;

	public Transform [] loggingTruckLogs2;

	Vector3 initialTrailerPosition;
	Vector3 initialTrailerPosition2;
	Quaternion initialTrailerRotation;
	Quaternion initialTrailerRotation2;
	
	Vector3 [] initilaLogsPos;
	Quaternion[] initialLogsRot;
	
	Vector3 [] initilaLogsPos2;
	Quaternion[] initialLogsRot2;
	void Start()
	{
		// Returning here skips both the caching and the event subscriptions, so in other regimes
		// the handlers never run.
		if (PlayerData.GameRegime != GameRegime.Free)
			return;
		
		CashInitialValues();
		GameManager.instance.freeRideTaskController.TaskStarted += FreeRideTaskController_TurnOnLogs;
		GameManager.instance.freeRideTaskController.TaskCompleted += FreeRideTaskController_TurnOffLogs;
	}

	/// <summary>
	/// Records local values, so a restore places each part relative to its parent as it was at
	/// Start.
	/// </summary>
	void CashInitialValues()
	{
		initialTrailerPosition = trailer.localPosition;
		initialTrailerRotation = trailer.localRotation;
		initialTrailerPosition2 = trailer2.localPosition;
		initialTrailerRotation2 = trailer2.localRotation;
		// Each cache array is sized from its log array, so entry i always belongs to log i.
		initilaLogsPos = new Vector3[loggingTruckLogs.Length];
		initialLogsRot = new Quaternion[loggingTruckLogs.Length];
		initilaLogsPos2 = new Vector3[loggingTruckLogs2.Length];
		initialLogsRot2 = new Quaternion[loggingTruckLogs2.Length];

		for(int i = 0; i < loggingTruckLogs.Length;i++)
		{
			initilaLogsPos[i] = loggingTruckLogs[i].localPosition;
			initialLogsRot[i] = loggingTruckLogs[i].localRotation;
		}
		for(int i = 0; i < loggingTruckLogs2.Length;i++)
		{
			initilaLogsPos2[i] = loggingTruckLogs2[i].localPosition;
			initialLogsRot2[i] = loggingTruckLogs2[i].localRotation;
		}
	}

	void FreeRideTaskController_TurnOffLogs()
	{
		// Logs are put back before being hidden, so the next task shows them at their starting
		// place even if they were moved.
		SetInitialTransforms();
		
		foreach (Transform log in loggingTruckLogs) {
			log.gameObject.SetActive (false);
		}
		foreach (Transform log in loggingTruckLogs2) {
			log.gameObject.SetActive (false);
		}
	}

	void FreeRideTaskController_TurnOnLogs()
	{
		// Resetting before activation means the logs appear at their cached place rather than
		// wherever they were left.
		SetInitialTransforms();
		
		foreach (Transform log in loggingTruckLogs) {
			log.gameObject.SetActive (true);
		}
		foreach (Transform log in loggingTruckLogs2) {
			log.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Writes back exactly the values stored by CashInitialValues, which must have run first.
	/// </summary>
	void SetInitialTransforms()
	{
		trailer.localPosition = initialTrailerPosition;
		trailer.localRotation = initialTrailerRotation;
		trailer2.localPosition = initialTrailerPosition2;
		trailer2.localRotation = initialTrailerRotation2;
		
		for(int i = 0; i < loggingTruckLogs.Length;i++)
		{
			loggingTruckLogs[i].localPosition = initilaLogsPos[i];
			loggingTruckLogs[i].localRotation = initialLogsRot[i];
		}
		
		for(int i = 0; i < loggingTruckLogs2.Length;i++)
		{
			loggingTruckLogs2[i].localPosition = initilaLogsPos2[i];
			loggingTruckLogs2[i].localRotation = initialLogsRot2[i];
		}
	}
}
