/*
 * Counts decoupled cars tagged CarToEvacuate inside this trigger toward the CarEvacuated task
 * item, and shows a detach hint while such a car is inside.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EvacuationZone : MonoBehaviour {

	/// <summary>
	/// Cars already counted, so a car that stays inside for many frames adds to the count only
	/// once.
	/// </summary>
	List<GameObject> evacuatedCars = new List<GameObject>();

    public GameObject detachMessage;

	void Start () {
		// On free-ride task completion the hint hides at once, and the list empties one second
		// later so the same cars can count toward the next task.
		GameManager.instance.freeRideTaskController.TaskCompleted += () => {
			StartCoroutine(ClearListOnTaskCompleted());

            detachMessage.SetActive(false);
        };
	}

	IEnumerator ClearListOnTaskCompleted() {
		yield return new WaitForSeconds(1);

		evacuatedCars.Clear();
        detachMessage.SetActive(false);
	}

	void OnTriggerStay (Collider other)
	{
	    if (other.tag == "CarToEvacuate" && !detachMessage.activeSelf)
	    {
	        detachMessage.SetActive(true);
        }

		// A car adds 1 only once its CarEvacuation state is Decoupled and it is not already
		// listed.
		if (other.tag == "CarToEvacuate" && !evacuatedCars.Contains (other.gameObject) && other.GetComponent<CarEvacuation>().State == EvacuationState.Decoupled)
        {
			GetComponent<AudioSource>().Play();
			evacuatedCars.Add (other.gameObject);
			GameManager.instance.taskController.IncrementItem (ItemType.CarEvacuated, 1);
		}
	}

	void OnTriggerExit (Collider other)
	{
		if (other.tag == "CarToEvacuate") {
            detachMessage.SetActive(false);

            // Only counted cars subtract 1, so cars that leave without having been counted leave
            // the total unchanged.
            if (evacuatedCars.Contains (other.gameObject)) {
				evacuatedCars.Remove (other.gameObject);
				GameManager.instance.taskController.IncrementItem (ItemType.CarEvacuated, -1);
			}
		}
	}

    private void OnDisable()
    {
        detachMessage.SetActive(false);
    }
}
