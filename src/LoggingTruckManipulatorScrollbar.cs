/*
 * Wraps a UI Scrollbar as a self-centring control: value follows the scrollbar only while a
 * pointer is down, and Awake, enable, disable and release all put both back at 0.5.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LoggingTruckManipulatorScrollbar : MonoBehaviour, IPointerUpHandler, IEventSystemHandler, IPointerDownHandler {

	public bool pressed;
	public float value = .5f;

	void Awake() {
		GetComponent<UnityEngine.UI.Scrollbar>().value = 0.5f;
		value = 0.5f;
		pressed = false;
	}
	
	void Update () {
		if(pressed){
			// Reading only while pressed means value stays at 0.5 between drags, which the
			// manipulators treat as no movement.
			value = GetComponent<UnityEngine.UI.Scrollbar>().value;
		}
	}

	public void OnPointerDown(PointerEventData eventData) {
		pressed = true;
	}

	public void OnPointerUp(PointerEventData eventData) {
		pressed = false;
		GetComponent<UnityEngine.UI.Scrollbar>().value = 0.5f;
	}

	void OnEnable(){
		GetComponent<UnityEngine.UI.Scrollbar>().value = 0.5f;
		value = 0.5f;
		pressed = false;
	}

	void OnDisable(){
		GetComponent<UnityEngine.UI.Scrollbar>().value = 0.5f;
		value = 0.5f;
		pressed = false;
	}
}
