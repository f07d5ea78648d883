/*
 * Holds two public vectors, a spawn position and a spawn rotation, set on the component.
 */
using UnityEngine;

public class LogsSpawnPoint : MonoBehaviour {

	public Vector3 spawnPos;
	public Vector3 spawnRot;
}
