/*
 * Destroys its own game object as soon as the component is disabled.
 */
using UnityEngine;

public class LogDestroy : MonoBehaviour {

	public LogDestroy(){
		
	}
	void OnDisable(){
		Destroy(this.gameObject);
	}
}
