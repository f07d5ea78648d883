/*
 * Plays the attached AudioSource while a pointer is held on this object: pointer down and up only
 * set a flag, and Update starts or stops the sound from it each frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HornButton : MonoBehaviour,IPointerUpHandler,IEventSystemHandler,IPointerDownHandler
{

	UnityEngine.UI.Button hornBtn;
	AudioSource hornSound;
	bool playSound;

	void OnEnable()
	{
		playSound = false;
		hornSound = GetComponent<AudioSource>();
	}

	public void OnPointerDown(PointerEventData eventData) {
		playSound = true;
	}

	public void OnPointerUp(PointerEventData eventData) {
		playSound = false;
	}

	void Update(){
		if(playSound){
			// Checking isPlaying keeps the clip from restarting every frame while held.
			if(!hornSound.isPlaying){
				hornSound.Play();
			}
		}else{
			hornSound.Stop();
		}
	}
}
