using UnityEngine;

/// <summary>
/// Has no behaviour; both callbacks are empty.
/// </summary>
public class AutoHide : MonoBehaviour
{
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
