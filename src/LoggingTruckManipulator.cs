/*
 * Drives a truck crane's joints each frame from two input axes and three scrollbars: one stick
 * yaws the base, another yaws unit3, and the scrollbars pitch unit1, unit2 and the paired unit4
 * parts toward limits built from angles cached by CheckDefaults. Any joint that moves sets a flag
 * that keeps the hydraulic sound playing, and a frame with no movement stops it. The release
 * methods snap joints to fixed poses and re-cache the defaults, while ReleaseSmoothAll eases joint
 * yaws back to zero in coroutines.
 */
using System.Collections;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class LoggingTruckManipulator : MonoBehaviour {

	public float sensitivity;
	public AudioSource hydSound;

	[Header ("UI Units")]
	public Joystick rotateJoystick;
	public LoggingTruckManipulatorScrollbar unit1Scroll;
	public LoggingTruckManipulatorScrollbar unit2Scroll;
	public LoggingTruckManipulatorScrollbar unit3Scroll;
	public LoggingTruckManipulatorScrollbar unit4Scroll;


	[Header ("Transforms")]
	public Transform rotTransform;
	public Transform unit1;
	public Transform unit2;
	public Transform unit3;
	public Transform unit4_top;
	public Transform unit4_bottom;

	private float unit3rotX;
	private float unit3rotZ;
	private float unit1def;
	private float unit2def;
	private float unit4tdef;
	private float unit4bdef;

	private bool playSound;

	void Start() {
		CheckDefaults();
	}

	/// <summary>
	/// Caches the angles later limits are measured from; unit1's default is stored 30 degrees above
	/// its current pitch, so with a pitch of 10 unit1def is 40 and its scrollbar range runs from
	/// -29.7 to 40.
	/// </summary>
	void CheckDefaults() {
		unit3rotZ = unit3.eulerAngles.z;
		unit3rotX = unit3.eulerAngles.x;
		unit1def = unit1.localEulerAngles.x + 30;
		unit2def = unit2.localEulerAngles.x;
		unit4tdef = unit4_top.localEulerAngles.x;
		unit4bdef = unit4_bottom.localEulerAngles.x;
	}

	/// <summary>
	/// Snaps every joint to a fixed pose and re-caches the defaults, so the scrollbar limits then
	/// follow the new pose.
	/// </summary>
	public void ReleaseAll(){
		rotTransform.localRotation = Quaternion.identity;
		unit1.localEulerAngles = new Vector3 (0, 0, 0);
		unit2.localEulerAngles = new Vector3 (0, 0, 0);
		unit3.localEulerAngles = new Vector3 (0, 0, 0);
		unit4_top.localEulerAngles = new Vector3 (30, 0,0);
		unit4_bottom.localEulerAngles = new Vector3 (-34, 0, 0);
		CheckDefaults();
	}

	public void ReleaseUp(){
		rotTransform.localRotation = Quaternion.identity;
		unit1.localEulerAngles = new Vector3 (0, 0, 0);
		unit2.localEulerAngles = new Vector3 (0, 0, 0);
		unit3.localEulerAngles = new Vector3 (20.9f, 0, 0);
		unit4_top.localEulerAngles = new Vector3 (30, 0,0);
		unit4_bottom.localEulerAngles = new Vector3 (-4, 0, 0);
		CheckDefaults();
	}

	public void ReleaseSmoothAll() {
		StartCoroutine (ReleaseSmooth (unit4_top));
		StartCoroutine (ReleaseSmooth (unit4_bottom));
		StartCoroutine (ReleaseSmooth (unit2));
		StartCoroutine (ReleaseSmooth (unit1));
		StartCoroutine (ReleaseSmooth (rotTransform));
	}

	/// <summary>
	/// Every 0.02 seconds moves Y a frame-delta fraction of the shortest way to zero, keeping X and
	/// Z, and stops within 1 degree; with Y at 90 and a delta of 0.02 the next Y is 88.2.
	/// </summary>
	IEnumerator ReleaseSmooth(Transform unit) {
		float rotY = 0;
		while(Mathf. Abs(Mathf.DeltaAngle(unit.localEulerAngles.y, 0)) > 1) {
			yield return new WaitForSeconds (0.02f);
			rotY = Mathf.LerpAngle (unit.transform.localEulerAngles.y, 0, Time.deltaTime);
			unit.transform.localRotation = Quaternion.Euler(unit.transform.localEulerAngles.x, rotY, unit.transform.localEulerAngles.z);
		}
	}

	void Update(){
		// Below this time scale the method returns before the sound flag is cleared, so nothing
		// moves and the audio is left as it was.
		if (Time.timeScale < 0.05f)
		{
			return;
		}

		playSound = false;

		float stickHor = CrossPlatformInputManager.GetAxis ("RotationStickHor3");
		float stickVer = CrossPlatformInputManager.GetAxis ("RotationStickVer3");
		float rotAngle = 0;

		// Only the stick's sign matters: yaw moves by 30 times the frame delta, so 100 degrees
		// with a delta of 0.02 becomes 100.6.
		if (stickHor > 0) {
			rotAngle = Mathf.Lerp (rotTransform.transform.localEulerAngles.y, rotTransform.transform.localEulerAngles.y + 30, Time.deltaTime);
		}

		if (stickHor < 0) {
			rotAngle = Mathf.Lerp (rotTransform.transform.localEulerAngles.y, rotTransform.transform.localEulerAngles.y - 30, Time.deltaTime);
		}
			
		// A computed angle of exactly 0 cannot be told from no input and is skipped.
		if (rotAngle != 0) {
			rotTransform.transform.localRotation = Quaternion.Euler (0, rotAngle, 0);
			playSound = true;
		}

		stickHor = CrossPlatformInputManager.GetAxis ("RotationHandHor3");
		stickVer = CrossPlatformInputManager.GetAxis ("RotationHandVer3");
		rotAngle = 0;

		if (stickHor > 0) {
			rotAngle = Mathf.Lerp (unit3.transform.localEulerAngles.y, unit3.transform.localEulerAngles.y + 30, Time.deltaTime);
		}

		if (stickHor < 0) {
			rotAngle = Mathf.Lerp (unit3.transform.localEulerAngles.y, unit3.transform.localEulerAngles.y - 30, Time.deltaTime);
		}

		if (rotAngle != 0) {
			// Yaws unit3 and zeroes its local Z; the checks below then restore the cached world Z.
			unit3.transform.localRotation = Quaternion.Euler (unit3.transform.localEulerAngles.x, rotAngle, 0);
			playSound = true;
		}

		// World pitch is held at the value cached by CheckDefaults, so the yaw above cannot leave
		// unit3 tilted.
		if (unit3.eulerAngles.x != unit3rotX) {
			unit3.eulerAngles = new Vector3(unit3rotX, unit3.eulerAngles.y, unit3.eulerAngles.z);
		}

		if (unit3.eulerAngles.z != unit3rotZ) {
			unit3.eulerAngles = new Vector3(unit3.eulerAngles.x, unit3.eulerAngles.y, unit3rotZ);
		}

		// unit1 moves between 69.7 degrees below its cached default and the default itself.
		if (unit1Scroll.pressed){
			RotateTransform( unit1def - 69.7f, unit1def, unit1, unit1Scroll);
		}

		if (unit2Scroll.pressed){
			// Limits depend on unit2's local yaw: below 90 it uses the fixed range -60 to 123.5,
			// otherwise a 183.5-degree range above its cached pitch with the scrollbar direction
			// inverted.
			if(Mathf.Abs(unit2.localEulerAngles.y) < 90){
				RotateTransform(-60, 123.5f, unit2, unit2Scroll);
			}else{
				RotateTransform(unit2def, unit2def + 183.5f, unit2, unit2Scroll, true);
			}
		}

		if (unit4Scroll.pressed){
			// Both unit4 parts follow one scrollbar; the bottom one is inverted so the two turn in
			// opposite directions over 30-degree ranges.
			RotateTransform (unit4tdef - 30, unit4tdef, unit4_top, unit4Scroll);
			RotateTransform (unit4bdef, unit4bdef + 30, unit4_bottom, unit4Scroll, true);
		}

		// The flag is set by any joint moved this frame, including through RotateTransform.
		if(playSound){
			if(!hydSound.isPlaying){
				hydSound.Play();
			}
		}else{
			hydSound.Stop();
		}
	}

	/// <summary>
	/// Lerps pitch toward minRot when the scrollbar is below its 0.5 rest value and toward maxRot
	/// when above; exactly 0.5 moves nothing. localEulerAngles.x reads 0 to 360, so with a negative
	/// minRot a reading above 360 + minRot is a small negative angle and the target is shifted by
	/// 360: with minRot -60 and a reading of 350, 350 &gt; 300, so the target is Lerp(350, 300, t).
	/// </summary>
	void RotateTransform(float minRot, float maxRot, Transform unit, LoggingTruckManipulatorScrollbar scrollbar, bool invert = false) {
		float targetRot = 0;
		float scrollValue = scrollbar.value;

		if(invert){
			// Inverting maps 0.2 to 0.8, swapping which scrollbar side goes toward minRot.
			scrollValue = 1 - scrollValue;
		}
		if (scrollValue < .5f) {

			if(unit.transform.localEulerAngles.x > 360 + minRot){
				targetRot = Mathf.Lerp (unit.transform.localEulerAngles.x, 360 + minRot, Time.deltaTime * sensitivity);
			}
			else{
				targetRot = Mathf.Lerp (unit.transform.localEulerAngles.x, minRot, Time.deltaTime * sensitivity);
			}
		} else if (scrollValue > .5f){
			if(unit.transform.localEulerAngles.x > 360 + minRot){
				targetRot = Mathf.Lerp (unit.transform.localEulerAngles.x, 360 + maxRot, Time.deltaTime * sensitivity);
			}
			else{
				targetRot = Mathf.Lerp (unit.transform.localEulerAngles.x, maxRot, Time.deltaTime * sensitivity);
			}
		}

		// A target of exactly 0 is treated as no movement, and the sound flag stays as it was.
		if (targetRot != 0) {
			unit.localRotation = Quaternion.Euler (targetRot, unit.localEulerAngles.y, unit.localEulerAngles.z);
			playSound = true;
		}

	}
}
