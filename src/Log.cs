/*
 * When the log hits the collider named Terrain, ends the game, shows the lost-log message and
 * hides every Rope's line renderer.
 */
using UnityEngine;

public class Log : MonoBehaviour
{
	private void OnCollisionEnter(Collision collision)
	{
		if (collision.collider.name == "Terrain")
		{
			GameManager.instance.GameOver();
			GameManager.instance.lostLogMessage.SetActive(true);
			Rope[] ropes = FindObjectsOfType<Rope>();
			foreach (var rope in ropes)
			{
				rope.lr.enabled = false;
			}
		}
	}
}
