using UnityEngine;

/// <summary>
/// Lowers the sleep threshold so slow logs keep simulating instead of freezing.
/// </summary>
public class LoggingTruckLog : MonoBehaviour {

	private Rigidbody rigid;

	void Start () {
		rigid = GetComponent<Rigidbody>();
		rigid.sleepThreshold = 0.1f;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
