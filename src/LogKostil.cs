/*
 * Gives the log objects physics only after the carrier has stayed NotCoupled for more than three
 * seconds, and removes it again once the state turns Decoupled.
 */
using UnityEngine;

public class LogKostil : MonoBehaviour
{
	private CarEvacuation ce;
	public GameObject[] logGameobjects;

	private bool logsWithRigidbody;
	// Start is called before the first frame update
	void Start()
    {
		logsWithRigidbody = false;
		ce = GetComponent<CarEvacuation>();

		timerForRBEnabling = 0f;
	}
	float timerForRBEnabling;

	void FixedUpdate()
    {
		if (ce && ce.State == EvacuationState.Decoupled)
		{
			// Resetting here makes a later NotCoupled phase wait the full three seconds again; any
			// other state leaves the timer and the bodies unchanged.
			timerForRBEnabling = 0f;

			if (logsWithRigidbody)
			{
				foreach (var go in logGameobjects)
				{
					Destroy(go.GetComponent<Rigidbody>());
				}
				logsWithRigidbody = false;
			}
			
		}
		else if (ce && ce.State == EvacuationState.NotCoupled)
		{
			timerForRBEnabling += Time.fixedDeltaTime;

			if (!logsWithRigidbody && timerForRBEnabling > 3f)
			{
				logsWithRigidbody = true;
				foreach (var go in logGameobjects)
				{
					Rigidbody rb = go.AddComponent<Rigidbody>();
					rb.mass = 300;
					rb.drag = 1.76f;
					rb.angularDrag = 0.05f;
					rb.useGravity = true;
					rb.isKinematic = false;
					rb.interpolation = RigidbodyInterpolation.Interpolate;
					rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
				}
			}

		}
    }

}
