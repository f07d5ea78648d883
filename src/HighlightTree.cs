/*
 * Hides this object's mesh when any collider whose name contains "hand" enters its trigger; the
 * renderer is looked up on each enable.
 */
using UnityEngine;

public class HighlightTree : MonoBehaviour
{
    MeshRenderer mesh;

	// Use this for initialization
	void OnEnable ()
	{
        mesh = gameObject.GetComponent<MeshRenderer>();
	}

    void Start()
    {
        
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.name.Contains("hand"))
        {
            mesh.enabled = false;
        }
    }
}
