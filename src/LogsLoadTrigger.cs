/*
 * Counts Tree-tagged objects inside this trigger for the task controller: a new entry plays a
 * sound and adds one LogInCart item, and the exit of a counted object takes one away.
 */
using UnityEngine;
using System.Collections.Generic;

public class LogsLoadTrigger : MonoBehaviour
{

	public AudioClip fallSound;
	List<GameObject> logsInCart;

	AudioSource source;

	void Start () {
		source = gameObject.AddComponent<AudioSource>();
		logsInCart = new List<GameObject>();
	}

	void OnTriggerEnter (Collider other){
		// The list check keeps an object that enters again while counted from being added twice.
		if (other.tag == "Tree" && !logsInCart.Contains(other.gameObject)) {
			source.PlayOneShot(fallSound, 0.1f);
			logsInCart.Add (other.gameObject);
			GameManager.instance.taskController.IncrementItem (ItemType.LogInCart, 1);
		}
	}

	void OnTriggerExit (Collider other){
		if (other.tag == "Tree" && logsInCart.Contains(other.gameObject)) {
			logsInCart.Remove (other.gameObject);
			GameManager.instance.taskController.IncrementItem (ItemType.LogInCart, -1);
		}
	}

	/// <summary>
	/// Disabling the trigger destroys every object still counted in it.
	/// </summary>
	void OnDisable(){
		foreach(GameObject go in logsInCart)
		{
		 	Destroy(go);
		}
	}
}
