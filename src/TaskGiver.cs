using System.Collections;
using UnityEngine;

/// <summary>
/// A trigger point that offers one task, to be started by FreeRideTaskController.
/// </summary>
public class TaskGiver : MonoBehaviour {
	public Task task;
	public GameObject activeMarker;
	[Tooltip("Миссии будут рандомно выбираться из массива этого компонента")]
	public bool chooseRandomly;
	public Task[] randomMissionContainer;

	// переменная состояния компонента, дает понять, доступен ли запуск задачи с этого таск-триггера
	public bool BlockMission { get; set; }
	// событие срабатывающее когда игрок заходит в триггер задачи и мы можем запускать задачу с этой точки
	public event System.Action<TaskGiver> TaskCanBeStarted;
	private Vector3[] initialObjectPositions;
	private Quaternion[] initialObjectQuaternions;

	void Start()
    {
		GetRandomMissionIfNeeded();
		BlockMission = false;

		// Givers for another car type, or outside free ride, switch themselves off; their markers
		// are still turned on, but under an inactive object.
		if (PlayerData.GameRegime != GameRegime.Free || PlayerData.instance.GetCurrentCar().type != task.carType)
		{
			gameObject.SetActive(false);
		}

		else
		{
			// Stores where the task props start so ResetTask can put them back; this needs
			// setObjectsActiveForTask to be assigned.
			initialObjectPositions = new Vector3[task.setObjectsActiveForTask.objects.Length];
			initialObjectQuaternions = new Quaternion[task.setObjectsActiveForTask.objects.Length];

			if (initialObjectPositions != null && initialObjectPositions.Length != 0)
			{
				for (int i = 0; i < initialObjectPositions.Length; i++)
				{
					initialObjectPositions[i] = task.setObjectsActiveForTask.objects[i].transform.position;
					initialObjectQuaternions[i] = task.setObjectsActiveForTask.objects[i].transform.rotation;
				}
			}
		}

		activeMarker.SetActive(true);
	}

	void GetRandomMissionIfNeeded()
	{
		if (chooseRandomly)
		{
			// Upper bound is exclusive, so any index in the array can be picked; an empty array
			// throws.
			int i = Random.Range(0, randomMissionContainer.Length);
			task = randomMissionContainer[i];
		}
	}
    // в триггере задачи, есть задание в этой точке если блок не установлен
    private void OnTriggerEnter(Collider col) {
		// When the block is on, entering the trigger does nothing.
		if (col.tag == "Player" && !BlockMission) 
		{
			TaskCanBeStarted?.Invoke(this);
			activeMarker.SetActive(false);
		}
	}

	/// <summary>
	/// Restores the props now, but reopens the giver only 300 seconds later.
	/// </summary>
	public void ResetTask() {
		StartCoroutine(SetBlockOff());
		if (initialObjectPositions != null && initialObjectPositions.Length != 0)
		{
            for (int i = 0; i < task.setObjectsActiveForTask.objects.Length; i++)
            {
				task.setObjectsActiveForTask.objects[i].transform.position = initialObjectPositions[i];
				task.setObjectsActiveForTask.objects[i].transform.rotation = initialObjectQuaternions[i];
			}
		}
	}

	IEnumerator SetBlockOff()
    {
		// Cooldown of 300 seconds before the giver can offer a task again; Start then unblocks it,
		// may draw a new random task, caches its props for ResetTask and shows the marker.
		yield return new WaitForSeconds(300);
		Start();
	}
}
