/*
 * On the first Player entry, hides the task arrow when no next target is set; otherwise it hands
 * that target to the task controller, shows it and hides itself.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
	[SerializeField]
	private Transform newTarget;

	private bool reached;

	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player" && !reached)
		{
			reached = true;

			if (newTarget == null)
			{
				 GameManager.instance.taskController.arrow.gameObject.SetActive(false);
				return;
			}
			GameManager.instance.taskController.SetNewTarget(newTarget);
			newTarget.gameObject.SetActive(true);
			gameObject.SetActive(false);		
		}
	}

}
