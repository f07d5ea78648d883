/*
 * Drives a tow crane from three UI scrollbars on each physics step. One scrollbar tilts the crane
 * arm, one slides the hand along its local z, and one lengthens or shortens the rope by scaling it
 * and shifting both rope joints' anchors. The hooks are snapped either to the rope ends or to the
 * coupled car's hook point. A hydraulic sound plays while the tow GUI is shown and a control has
 * set playSound. Start must run first, since it caches the joints, the rope height and the
 * player's car controller.
 */
using UnityEngine;

public class Manipulator : MonoBehaviour
{
	/// <summary>
	/// A shared speed factor that scales the rope stretch per step, the hand travel and the crane
	/// tilt lerps.
	/// </summary>
	public float sensitivity;
	public float handSensitivity;

	[Header("UI Units")]
	public LoggingTruckManipulatorScrollbar craneScollbar;
	public LoggingTruckManipulatorScrollbar handScrollbar;
	public LoggingTruckManipulatorScrollbar ropeScrollbar;

	[Header("Transforms")]
	public Transform craneUnit;
	public Transform handUnit;
	public Transform ropeUnit;
	public Transform leftCrook;
	public Transform rightCrook;
	public Transform leftRope;
	public Transform rightRope;

	private float unit3rotY;
	private float unit3rotX;
	private float craneDefaultVal;
	private float handDefalutVal;
	private float unit2def;
	private float unit4tdef;
	private float unit4bdef;

	private float rotTransformY;

	private Joint leftRopeConfigurableJoint;
	private Joint rightRopeConfigurableJoint;
	private MeshRenderer leftRopeMeshRenderer;

	private float meshSize;

	private RCCCarControllerV2 rcc;
	private TowController towController;
	private bool carCoupled;
	private bool playSound;

	private float ClampAngle(float angle, float min, float max)
	{
		angle = NormalizeAngle(angle);
		if (angle > 180)
		{
			angle -= 360;
		}
		else if (angle < -180)
		{
			angle += 360;
		}

		min = NormalizeAngle(min);
		if (min > 180)
		{
			min -= 360;
		}
		else if (min < -180)
		{
			min += 360;
		}

		max = NormalizeAngle(max);
		if (max > 180)
		{
			max -= 360;
		}
		else if (max < -180)
		{
			max += 360;
		}

		return Mathf.Clamp(angle, min, max);
	}

	protected float NormalizeAngle(float angle)
	{
		while (angle > 360)
			angle -= 360;
		while (angle < 0)
			angle += 360;
		return angle;
	}


	// Start is called before the first frame update
	void Start()
	{
		towController = GetComponent<TowController>();
		towController.CarCoupled += (s) =>
		{
			carCoupled = true;
		};

		towController.CarDecoupled += () =>
		{
			carCoupled = false;
		};


		leftRopeMeshRenderer = leftRope.GetComponent<MeshRenderer>();
		meshSize = leftRopeMeshRenderer.bounds.size.y;
		leftRopeConfigurableJoint = leftRope.GetComponent<Joint>();
		rightRopeConfigurableJoint = rightRope.GetComponent<Joint>();
		
		craneDefaultVal = craneUnit.localEulerAngles.x;
		handDefalutVal = handUnit.transform.localPosition.z;

		// The player object must carry RCCCarControllerV2, because its towOn flag gates the early
		// return in FixedUpdate.
		rcc = GameManager.instance.playerTransform.gameObject.GetComponent<RCCCarControllerV2>();
	}

	void FixedUpdate()
	{
		// Cleared on each step; the handlers below set it when they act, and the end of the step
		// plays or stops the sound from it.
		playSound = false;

		if (craneScollbar.pressed)
		{
	 	// The crane can tilt from 15 degrees below its starting x angle up to that starting angle.
	 	RotateTransform(craneDefaultVal -15, craneDefaultVal, craneUnit, craneScollbar);
			StretchRope(0.5f);
		}

		if (handScrollbar.pressed)
		{
			MoveAlongAxis(0f, 1.3f, handUnit, handScrollbar);
			StretchRope(0.5f);
		}

		if (ropeScrollbar.pressed)
		{
			StretchRope(ropeScrollbar.value);
			playSound = true;
		}
		// With no car, each crook follows its rope's first child; with a car, both sit on the
		// car's hook position.
		if(towController.car == null)
		{
			leftCrook.position = leftRope.transform.GetChild(0).transform.position;
			rightCrook.position = rightRope.transform.GetChild(0).transform.position;
		}
		else
		{
			leftCrook.position = towController.car.hookPos.position;
			rightCrook.position = towController.car.hookPos.position;
		}

		// With nothing pressed and towOn set, the sound is left in whatever state it was.
		if (!craneScollbar.pressed && !handScrollbar.pressed && !ropeScrollbar.pressed && rcc.towOn)
			return;

		if(playSound && GameManager.instance.towGUI.activeSelf)
		{
			AudioManager.instance.PlaySound("hydraulic");
		}
		else if (AudioManager.instance)
		{
			AudioManager.instance.StopSoundClip();
		}
		else
		{
			FindObjectOfType<AudioManager>().StopSoundClip();
		}
	}

	private void StretchRope(float input)
	{
		// Input below 0.5 lengthens the rope and input above 0.5 shortens it. At a y scale over 16
		// or under 1 the input is forced to the neutral 0.5, so the rope can only move back into
		// that range. An input of exactly 0.5 changes nothing.
		if (ropeUnit.transform.localScale.y > 16 && input < 0.5f ||
			ropeUnit.transform.localScale.y < 1f && input > 0.5f)
			input = 0.5f;

		if (input < 0.5f)
		{
			// The scale grows by sensitivity × Time.deltaTime per step, for example 2 × 0.02 =
			// 0.04. Both anchors then move by an eighth of the height change measured on the left
			// rope, and meshSize is refreshed for the next step.
			ropeUnit.localScale = new Vector3(ropeUnit.localScale.x, ropeUnit.localScale.y + (sensitivity * Time.deltaTime), ropeUnit.localScale.z);
			leftRopeConfigurableJoint.connectedAnchor = new Vector3(leftRopeConfigurableJoint.connectedAnchor.x, leftRopeConfigurableJoint.connectedAnchor.y + (meshSize - leftRopeMeshRenderer.bounds.size.y) / 8, leftRopeConfigurableJoint.connectedAnchor.z);
			rightRopeConfigurableJoint.connectedAnchor = new Vector3(rightRopeConfigurableJoint.connectedAnchor.x, rightRopeConfigurableJoint.connectedAnchor.y + (meshSize - leftRopeMeshRenderer.bounds.size.y) / 8, rightRopeConfigurableJoint.connectedAnchor.z);
			meshSize = leftRopeMeshRenderer.bounds.size.y;
		}

		if (input > 0.5f)
		{
			ropeUnit.localScale = new Vector3(ropeUnit.localScale.x, ropeUnit.localScale.y - (sensitivity * Time.deltaTime), ropeUnit.localScale.z);
			leftRopeConfigurableJoint.connectedAnchor = new Vector3(leftRopeConfigurableJoint.connectedAnchor.x, leftRopeConfigurableJoint.connectedAnchor.y + (meshSize - leftRopeMeshRenderer.bounds.size.y) / 8, leftRopeConfigurableJoint.connectedAnchor.z);
			rightRopeConfigurableJoint.connectedAnchor = new Vector3(rightRopeConfigurableJoint.connectedAnchor.x, rightRopeConfigurableJoint.connectedAnchor.y + (meshSize - leftRopeMeshRenderer.bounds.size.y) / 8, rightRopeConfigurableJoint.connectedAnchor.z);
			meshSize = leftRopeMeshRenderer.bounds.size.y;
		}
	}
	private void MoveAlongAxis(float minValue, float maxValue, Transform handUnit, LoggingTruckManipulatorScrollbar handScrollbar)
	{

		float val = 0;
		if (handScrollbar.value != 0.5f)
		{
			// val is 1.3 times the clamped lerp factor: sensitivity 2, Time.deltaTime 0.02 and
			// handSensitivity 0.5 give 0.02 × 1.3 = 0.026 per step. At exactly 0.5 it stays 0.
			val = Mathf.Lerp(minValue, maxValue, sensitivity * Time.deltaTime * handSensitivity);
		}

		Debug.Log(val);
		// Travel stops past z 1 when extending and below -0.46 when retracting. The limit is
		// checked before the move, so one step can overshoot slightly.
		if (handUnit.localPosition.z > 1f && handScrollbar.value < 0.5f)
		{
			return;
		}

		if(handUnit.localPosition.z < -0.46 && handScrollbar.value > 0.5)
		{
			return;
		}

		if (handScrollbar.value < 0.5f)
		{
			handUnit.localPosition = new Vector3(handUnit.localPosition.x, handUnit.localPosition.y, handUnit.localPosition.z + val);
		}
		else if (handScrollbar.value > 0.5f)
		{
			handUnit.localPosition = new Vector3(handUnit.localPosition.x, handUnit.localPosition.y, handUnit.localPosition.z - val);
		}
		playSound = true;


	}

	private void RotateManipulator(float unit, int angle, float value)
	{
		float unit2CurRot = 0;
		if (value < 0.5f)
			unit2CurRot = Mathf.Lerp(handUnit.transform.localEulerAngles.x, handUnit.transform.localEulerAngles.x + angle, Time.deltaTime * sensitivity);
		else
			unit2CurRot = Mathf.Lerp(handUnit.transform.localEulerAngles.x, handUnit.transform.localEulerAngles.x - angle, Time.deltaTime * sensitivity);

		if (unit2CurRot != 0)
		{
			handUnit.localRotation = Quaternion.Euler(unit2CurRot, handUnit.localEulerAngles.y, handUnit.localEulerAngles.z);

			playSound = true;
		}

	}

	private void RotateTransform(float minRot, float maxRot, Transform unit, LoggingTruckManipulatorScrollbar scrollbar, bool invert = false)
	{
		float rotY = 0;

		float translatedValue = scrollbar.value;
		if (invert)
		{
			translatedValue = 1 - translatedValue;
		}

		// localEulerAngles.x lies in [0, 360), so a negative bound is compared as 360 + bound;
		// minRot -15 becomes 345. The 0.4 factor slows lowering while the angle reads above that
		// value, and slows raising while it reads at or below it.
		if (translatedValue < 0.5f)
		{
			if(unit.transform.localEulerAngles.x > 360+minRot)
			{
				rotY = Mathf.Lerp(unit.transform.localEulerAngles.x , 360 + minRot, Time.deltaTime * sensitivity * 0.4f);
			}
			else
			{
				rotY = Mathf.Lerp(unit.transform.localEulerAngles.x , minRot, Time.deltaTime * sensitivity);
			}
		}
		else if (translatedValue > 0.5f)
		{
			if (unit.transform.localEulerAngles.x > 360 + minRot)
			{
				rotY = Mathf.Lerp(unit.transform.localEulerAngles.x, 360 + maxRot, Time.deltaTime * sensitivity);
			} else
			{
				rotY = Mathf.Lerp(unit.transform.localEulerAngles.x , maxRot, Time.deltaTime * sensitivity * 0.4f);
			}
		}


		if (rotY != 0)
		{
			// Each step moves at most 0.12 degrees either way, so a lerp result 3 degrees above
			// the current angle becomes current + 0.12.
			if (rotY - unit.localEulerAngles.x > 0.12f)
			{
				rotY = unit.localEulerAngles.x + 0.12f;
			}
			if (rotY - unit.localEulerAngles.x < -0.12f)
			{
				rotY = unit.localEulerAngles.x - 0.12f;
			}

			unit.localRotation = Quaternion.Euler(rotY, unit.localEulerAngles.y, unit.localEulerAngles.z);

			playSound = true;
		}
	}
}
