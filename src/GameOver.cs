/*
 * Ends the game through GameManager.GameOver when a Player-tagged collider enters.
 */
using UnityEngine;

public class GameOver : MonoBehaviour {

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "Player")
		{
            GameManager.instance.GameOver();
        }
	}
}
