/*
 * Keeps GameManager.inDirt true while the player is inside this trigger and sets it false on exit;
 * when triggers overlap, leaving any one of them clears it.
 */
using UnityEngine;

/// <summary>
/// Скрипт-колайдер, отмечающий езду по обочине.
/// </summary>
public class SnowTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
            GameManager.instance.inDirt = true;
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
            GameManager.instance.inDirt = true;
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
            GameManager.instance.inDirt = false;
    }
}
