/*
 * Keeps GameManager.instance.inDirt true while a Player-tagged collider is inside this trigger and
 * false once it leaves; OnTriggerStay sets the flag again on every physics step.
 */
using UnityEngine;

public class DirtTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            GameManager.instance.inDirt = true;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
            GameManager.instance.inDirt = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            GameManager.instance.inDirt = false;
        }
    }
}
