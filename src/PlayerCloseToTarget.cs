/*
 * Hides this object's mesh while a Player-tagged collider is inside its trigger and shows it again
 * once that collider leaves.
 */
using UnityEngine;

public class PlayerCloseToTarget : MonoBehaviour
{
    MeshRenderer mesh;

    private void Start()
	{
        mesh = GetComponent<MeshRenderer>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            mesh.enabled = false;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            mesh.enabled = true;
        }
    }
}
