/*
 * Eases sudden velocity jumps on a vehicle body and caps its yaw spin, using a coroutine started
 * in OnEnable that does its work once every two physics steps. One second after enabling, a body
 * that is neither the player nor a trailer is frozen, and its car controller is disabled. While
 * CarEvacuation reports block on a bot, each velocity axis creeps slowly from the last kept value.
 * A trailer's rotation is frozen while the towing car's z velocity rounds to zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class KostilBody : MonoBehaviour
{

    public Rigidbody SelfRigidbody;
    public bool isTrailer;
    public Rigidbody carRigidbody;
    Vector3 currentVel;
	private CarEvacuation carEv;

    public Vector3 curentVelosVector3 = new Vector3();
    public Vector3 oldVelosVector3 = new Vector3();



    public float RangeLimitChange = 0.5f;
    public float downChange = 0.9f;
    public float angularChange = 0.1f;
    public bool isBot = true;

    private void OnEnable()
    {
        carEv = GetComponent<CarEvacuation>();
        currentVel = SelfRigidbody.velocity;

		StartCoroutine(updte());
		Invoke("FreezeCar", 1f);
	}

	private void FreezeCar()
	{
		
		// Skips the player's car and anything with RCCTruckTrailer; any other body gets every
		// constraint set and its RCCCarControllerV2 disabled.
		if (GameManager.instance.playerTransform != transform && transform.GetComponent<RCCTruckTrailer>() == null)
		{
			SelfRigidbody.constraints = RigidbodyConstraints.FreezeAll;
			transform.gameObject.GetComponent<RCCCarControllerV2>().enabled = false;
		}
	}

    IEnumerator updte()
    {
		while (true)
		{
			curentVelosVector3 = SelfRigidbody.velocity;
			
			// The sample is taken before this wait, so the check below measures how much one
			// physics step changed the velocity.
			yield return new WaitForFixedUpdate();

			float distansDelta = Vector3.Distance(oldVelosVector3, curentVelosVector3);
			// With RangeLimitChange 0.5 and downChange 0.9, an old velocity of (10,0,0) and a new
			// one of (10.7,0,0) give a delta of 0.7 and a result of (9,0,0). A new velocity of
			// (11,0,0) gives a delta of 1, which is not under 1, so the result is (8.1,0,0).
			if (distansDelta > RangeLimitChange)
			{
				if (distansDelta < RangeLimitChange * 2)
				{
					SelfRigidbody.velocity = new Vector3(oldVelosVector3.x * downChange, oldVelosVector3.y * downChange, oldVelosVector3.z * downChange);
				}
				else
				{
					SelfRigidbody.velocity = new Vector3(oldVelosVector3.x * downChange * downChange,
						oldVelosVector3.y * downChange * downChange,
						oldVelosVector3.z * downChange * downChange);
				}
			}

			oldVelosVector3 = SelfRigidbody.velocity;


			//вращение
			if (SelfRigidbody.angularVelocity.y > angularChange)
			{
				// The yaw rate is held within plus or minus angularChange radians per second, and
				// x and z spin are left as they are.
				SelfRigidbody.angularVelocity = new Vector3(SelfRigidbody.angularVelocity.x, angularChange, SelfRigidbody.angularVelocity.z);
			}

			if (SelfRigidbody.angularVelocity.y < -angularChange)
			{
				SelfRigidbody.angularVelocity = new Vector3(SelfRigidbody.angularVelocity.x, -angularChange, SelfRigidbody.angularVelocity.z);
			}

			if (carEv && carEv.block)
			{

				if (isBot)
				{
					// The axis is only changed when its magnitude moved more than 0.01 from the
					// kept value. It then goes 0.5 percent of the way toward the new value and is
					// clamped to [-1, 1]: a kept 0.2 and a current 4 give 0.219.
					if (Mathf.Abs(Mathf.Abs(currentVel.x) - Mathf.Abs(SelfRigidbody.velocity.x)) > 0.01f)
					{
						float newPos = Mathf.Lerp(currentVel.x, SelfRigidbody.velocity.x, 0.005f);
						newPos = Mathf.Clamp(newPos, -1f, 1f);
						SelfRigidbody.velocity = new Vector3(newPos, SelfRigidbody.velocity.y, SelfRigidbody.velocity.z);
					}
				}
				if (isBot)
				{
					if (Mathf.Abs(Mathf.Abs(currentVel.y) - Mathf.Abs(SelfRigidbody.velocity.y)) > 0.01f)
					{
						float newPos = Mathf.Lerp(currentVel.y, SelfRigidbody.velocity.y, 0.005f);
						newPos = Mathf.Clamp(newPos, -1f, 1f);
						SelfRigidbody.velocity = new Vector3(SelfRigidbody.velocity.x, newPos, SelfRigidbody.velocity.z);
					}
				}
				if (isBot)
				{
					if (Mathf.Abs(Mathf.Abs(currentVel.z) - Mathf.Abs(SelfRigidbody.velocity.z)) > 0.01f)
					{
						float newPos = Mathf.Lerp(currentVel.z, SelfRigidbody.velocity.z, 0.005f);
						newPos = Mathf.Clamp(newPos, -1f, 1f);
						SelfRigidbody.velocity = new Vector3(SelfRigidbody.velocity.x, SelfRigidbody.velocity.y, newPos);
					}
				}
				currentVel = SelfRigidbody.velocity;
			}





			if (isTrailer && carRigidbody != null && Math.Round(carRigidbody.velocity.z, 2) == 0)
			{
				SelfRigidbody.angularVelocity = Vector3.zero;

				SelfRigidbody.freezeRotation = true;
			}
			else
			{
				SelfRigidbody.freezeRotation = false;
			}

			yield return new WaitForFixedUpdate();
		}
    }


}
