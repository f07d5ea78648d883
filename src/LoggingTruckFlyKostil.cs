/*
 * Toggles this object's collider around the player's TowController events: coupling starts a
 * coroutine and decoupling re-enables the collider. Without a TowController nothing is subscribed.
 */
using System.Collections;
using UnityEngine;

public class LoggingTruckFlyKostil : MonoBehaviour
{
    private TowController tow;
    private Collider truckCollider;

    void Start ()
    {
        truckCollider = GetComponent<Collider>();
        tow = GameManager.instance.playerTransform.GetComponent<TowController>();

        if(tow!=null)
        {
            tow.CarCoupled += (name) =>
            {
                StartCoroutine(Kostil());
            };
            tow.CarDecoupled += () =>
            {
                truckCollider.enabled = true;
            };
        }
    }

    /// <summary>
    /// After 0.5, 1.0 and 1.5 seconds the collider is turned off, on, then off again, ending
    /// disabled.
    /// </summary>
    IEnumerator Kostil()
    {
        yield return new WaitForSeconds(0.5f);
        truckCollider.enabled = false;
        yield return new WaitForSeconds(0.5f);
        truckCollider.enabled = true;
        yield return new WaitForSeconds(0.5f);
        truckCollider.enabled = false;
    }
}
