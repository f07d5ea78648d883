/*
 * Cargo-tagged objects are parented to this object while inside its trigger and moved to the
 * player's parent on exit.
 */
using UnityEngine;

public class LogTrigger : MonoBehaviour {

	public LogTrigger () {}

	void OnTriggerEnter (Collider other){
		if (other.tag == "Cargo") {
			other.transform.parent = this.transform;
		}
	}

	void OnTriggerExit (Collider other){
		if(other.tag == "Cargo") {
			other.transform.parent = GameManager.instance.playerTransform.parent;
		}
	}
}
