/*
 * Holds a player car object set on the component; its enable handler is empty.
 */
using UnityEngine;

public class DriveMode : MonoBehaviour {

	public GameObject playerCarGO;
	void OnEnable()
	{
		
	}
}
