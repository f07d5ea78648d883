/*
 * Marks the last collider tagged CarToEvacuate that entered this trigger, and clears it when any
 * such collider leaves. TowController compares the left and right tips.
 */
using UnityEngine;

public class Tow : MonoBehaviour
{
    public GameObject carToEvacuate;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "CarToEvacuate")
        {
            carToEvacuate = other.gameObject;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "CarToEvacuate")
            carToEvacuate = null;
    }
}
