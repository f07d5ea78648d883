/*
 * When a Cargo-tagged collider leaves this trigger during a log delivery task, the game ends two
 * seconds later.
 */
using UnityEngine;

public class CargoCollider : MonoBehaviour {

	void OnTriggerExit(Collider other)
	{
		if(other.tag == "Cargo" && GameManager.instance.taskController.currentTask.actionRequired == ItemType.LogDelivery)
			Invoke("GameOver", 2);
	}

	void GameOver()
	{
		GameManager.instance.GameOver();
	}
}
