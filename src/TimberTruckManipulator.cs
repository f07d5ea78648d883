using System.Collections;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Drives a timber truck crane in FixedUpdate from two input axes and three scrollbars: one stick
/// yaws the base within 120 degrees of a cached angle, another rolls unit3 about Z, and scrollbars
/// pitch unit1, unit2 and the two unit4 parts toward limits from cached angles, each step capped at
/// 0.12 degrees. Any movement makes AudioManager play the hydraulic clip while the crane GUI is
/// active; otherwise the clip is stopped. The cached angles stay at zero until ReleaseAll or
/// ReleaseUp calls CheckDefaults, so the limits depend on one of those having run.
/// </summary>
public class TimberTruckManipulator : MonoBehaviour
{
    public float sensitivity;
    public AudioSource hydSound;

    [Header("UI Units")] public LoggingTruckManipulatorScrollbar unit1Scroll;
    public LoggingTruckManipulatorScrollbar unit2Scroll;
    public LoggingTruckManipulatorScrollbar unit3Scroll;
    public LoggingTruckManipulatorScrollbar unit4Scroll;

    [Header("Transforms")] 
    public Transform rotTransform;
    public Transform unit1;
    public Transform unit2;
    public Transform unit3;
    [Header("Vehicle Hand")] public Transform unit4_top;
    public Transform unit4_bottom;

    private float unit3rotY;
    private float unit3rotX;
    private float unit1def;
    private float unit2def;
    private float unit4tdef;
    private float unit4bdef;
    /// <summary>
    /// Base yaw cached by CheckDefaults; the 120-degree yaw limit is centred on it.
    /// </summary>
    private float rotTransformY;

    /// <summary>
    /// Degrees the top unit4 part may go below its cached pitch; maxRotHand is the span the bottom
    /// part may go above its own.
    /// </summary>
    public float minRotHand = 30;
    public float maxRotHand = 30;
    
    private bool playSound;

    void CheckDefaults()
    {
        unit3rotY = unit3.eulerAngles.y;
        unit3rotX = unit3.eulerAngles.x;
        unit1def = unit1.localEulerAngles.x;
        unit2def = unit2.localEulerAngles.x;
        unit4tdef = unit4_top.localEulerAngles.x;
        unit4bdef = unit4_bottom.localEulerAngles.x;
        rotTransformY = rotTransform.localEulerAngles.y;
    }

    /// <summary>
    /// Unlike ReleaseUp this leaves the base rotation as it is, so the yaw limit re-centres on the
    /// base's current angle.
    /// </summary>
    public void ReleaseAll()
    {
        unit1.localEulerAngles = new Vector3(44.7f, 0, 0);
        unit2.localEulerAngles = new Vector3(123.5f, 0, 0);
        unit3.localEulerAngles = new Vector3(-153, 0, 0);
        unit4_top.localEulerAngles = new Vector3(30, 0, 0);
        unit4_bottom.localEulerAngles = new Vector3(-34, 0, 0);
        CheckDefaults();
    }

    /// <summary>
    /// Resets the base to identity as well, so the cached base yaw becomes zero.
    /// </summary>
    public void ReleaseUp()
    {
        rotTransform.localRotation = Quaternion.identity;
        unit1.localEulerAngles = new Vector3(0, 0, 0);
        unit2.localEulerAngles = new Vector3(0, 0, 0);
        unit3.localEulerAngles = new Vector3(20.9f, 0, 0);
        unit4_top.localEulerAngles = new Vector3(30, 0, 0);
        unit4_bottom.localEulerAngles = new Vector3(-4, 0, 0);
        CheckDefaults();
    }

    public void ReleaseSmoothAll()
    {
        StartCoroutine(ReleaseSmooth(unit4_top));
        StartCoroutine(ReleaseSmooth(unit4_bottom));
        StartCoroutine(ReleaseSmooth(unit2));
        StartCoroutine(ReleaseSmooth(unit1));
        StartCoroutine(ReleaseSmooth(rotTransform));
    }

    IEnumerator ReleaseSmooth(Transform unit)
    {
        var rotY = 0f;
        while (Mathf.Abs(Mathf.DeltaAngle(unit.localEulerAngles.y, 0)) > 1f)
        {
            yield return new WaitForSeconds(0.02f);
            // Each unit eases its own Y the short way round to zero and keeps its X and Z.
            rotY = Mathf.LerpAngle(unit.transform.localEulerAngles.y, 0, Time.deltaTime);
            unit.transform.localRotation = Quaternion.Euler(unit.transform.localEulerAngles.x, rotY, unit.transform.localEulerAngles.z);
        }
    }

    /// <summary>
    /// Brings the angle and both limits into -180 to 180 before clamping, so a wrapped reading
    /// counts as negative: 370 becomes 10 and is returned as is, while 200 becomes -160 and clamps
    /// to -120.
    /// </summary>
    float ClampAngle(float angle, float min, float max)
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

    /// <summary>
    /// Wraps into 0 to 360 by whole turns; 360 itself is kept, and the loops run once per turn of
    /// magnitude.
    /// </summary>
    protected float NormalizeAngle(float angle)
    {
        while (angle > 360)
            angle -= 360;
        while (angle < 0)
            angle += 360;
        return angle;
    }

    /// <summary>
    /// Runs at the physics rate, so Time.deltaTime here is the fixed step and each move has the
    /// same size per step.
    /// </summary>
    private void FixedUpdate()
    {
        playSound = false;

        var stickHor = CrossPlatformInputManager.GetAxis("RotationStickHor2");
        var stickVer = CrossPlatformInputManager.GetAxis("RotationStickVer2");
        var rotAngle = 0f;

        // The stick must pass 0.6 either way; yaw then steps by 20 times the step time, so 0.4
        // degrees at a step of 0.02.
        if (stickHor > 0.6f)
        {
            rotAngle = Mathf.Lerp(rotTransform.transform.localEulerAngles.y, rotTransform.transform.localEulerAngles.y + 20, Time.deltaTime);
        }

        if (stickHor < -0.6f)
        {
            rotAngle = Mathf.Lerp(rotTransform.transform.localEulerAngles.y, rotTransform.transform.localEulerAngles.y - 20, Time.deltaTime);
        }

        // Limits turning to 120 degrees either side of the angle cached in CheckDefaults; with no
        // input there is nothing to limit.
        if (rotAngle != 0)
            rotAngle = rotTransformY + ClampAngle(rotAngle - rotTransformY, -120, 120);

        // With a cached yaw of 10 and a proposed 140.4, the offset 130.4 clamps to 120, so yaw is
        // set to 130.
        if (rotAngle != 0)
        {
            rotTransform.transform.localRotation = Quaternion.Euler(0, rotAngle, 0);
            playSound = true;
        }

        stickHor = CrossPlatformInputManager.GetAxis("RotationHandHor2");
        stickVer = CrossPlatformInputManager.GetAxis("RotationHandVer2");
        rotAngle = 0f;

        // The hand stick rolls unit3 only when its horizontal part outweighs the vertical; right
        // lowers Z and left raises it.
        if (stickHor > 0 && Mathf.Abs(stickHor) > Mathf.Abs(stickVer))
        {
            rotAngle = Mathf.Lerp(unit3.transform.localEulerAngles.z, unit3.transform.localEulerAngles.z - 30, Time.deltaTime);
        }

        if (stickHor < 0 && Mathf.Abs(stickHor) > Mathf.Abs(stickVer))
        {
            rotAngle = Mathf.Lerp(unit3.transform.localEulerAngles.z, unit3.transform.localEulerAngles.z + 30, Time.deltaTime);
        }

        if (rotAngle != 0)
        {
            unit3.transform.localRotation = Quaternion.Euler(unit3.transform.localEulerAngles.x, unit3.transform.localEulerAngles.y, rotAngle);
            playSound = true;
        }

        // After the roll, unit3's world pitch is put back to the cached value; world Z is not held
        // here.
        if (unit3.eulerAngles.x != unit3rotX)
        {
            unit3.eulerAngles = new Vector3(unit3rotX, unit3.eulerAngles.y, unit3.eulerAngles.z);
        }

        if (unit1Scroll.pressed)
        {
            RotateTransform(unit1def - 69.7f, unit1def, unit1, unit1Scroll);
        }

        if (unit2Scroll.pressed)
        {
            // Limits depend on unit2's local yaw: below 90 the fixed range -60 to 123.5, otherwise
            // a 183.5-degree range above its cached pitch with the scrollbar inverted.
            if (Mathf.Abs(unit2.localEulerAngles.y) < 90)
            {
                RotateTransform(-60, 123.5f, unit2, unit2Scroll);
            }
            else
            {
                RotateTransform(unit2def, unit2def + 183.5f, unit2, unit2Scroll, true);
            }
        }

        if (unit4Scroll.pressed)
        {
            // The inspector spans set how far each unit4 part may turn from its cached pitch, the
            // bottom one inverted so they move apart and together.
            RotateTransform(unit4tdef - minRotHand, unit4tdef, unit4_top, unit4Scroll);
            RotateTransform(unit4bdef, unit4bdef + maxRotHand, unit4_bottom, unit4Scroll, true);
        }

        // When AudioManager.instance is null the stop goes to an AudioManager found in the scene
        // instead.
        if (playSound && GameManager.instance.timberTruckCraneGUI.activeSelf)
        {
            AudioManager.instance.PlaySoundClip("hydraulic", true);
        }
        else
        {
            if (AudioManager.instance != null)
            {
                AudioManager.instance.StopSoundClip();
            }
            else
            {
                FindObjectOfType<AudioManager>().StopSoundClip();
            }
        }
        
    }

    /// <summary>
    /// Moves unit2 up or down by a fraction of the given angle.
    /// </summary>
    void RotateManipulator(float unit, int angle, float value)
    {
        // A value of exactly 0.5 takes the subtracting branch, so there is no rest position; the
        // step is angle × delta × sensitivity, so a pitch of 20 with angle 10 and a factor of 0.1
        // becomes 21.
        var targetRot = 0f;
        if (value < 0.5f)
        {
            targetRot = Mathf.Lerp(unit2.transform.localEulerAngles.x, unit2.transform.localEulerAngles.x + angle, Time.deltaTime * sensitivity);
        }
        else
        {
            targetRot = Mathf.Lerp(unit2.transform.localEulerAngles.x, unit2.transform.localEulerAngles.x - angle, Time.deltaTime * sensitivity);
        }

        if (targetRot != 0)
        {
            unit2.localRotation = Quaternion.Euler(targetRot, unit2.localEulerAngles.y, unit2.localEulerAngles.z);
            playSound = true;
        }
    }

    /// <summary>
    /// Targets minRot below the 0.5 scrollbar rest and maxRot above, adding 360 when the reading is
    /// above 360 + minRot, a small negative angle read near 360. The moves toward 360 + minRot and
    /// toward plain maxRot use 0.4 of the sensitivity and so are slower.
    /// </summary>
    void RotateTransform(float minRot, float maxRot, Transform unit, LoggingTruckManipulatorScrollbar scrollbar, bool invert = false)
    {
        var targetRot = 0f;
        var scrollValue = scrollbar.value;

        if (invert)
        {
            scrollValue = 1 - scrollValue;
        }

        if (scrollValue < 0.5f)
        {
            if (unit.transform.localEulerAngles.x > 360 + minRot)
            {
                targetRot = Mathf.Lerp(unit.transform.localEulerAngles.x, 360 + minRot, Time.deltaTime * sensitivity * .4f);
            }
            else
            {
                targetRot = Mathf.Lerp(unit.transform.localEulerAngles.x, minRot, Time.deltaTime * sensitivity);
            }
        }
        else if (scrollValue > 0.5f)
        {
            if (unit.transform.localEulerAngles.x > 360 + minRot)
            {
                targetRot = Mathf.Lerp(unit.transform.localEulerAngles.x, 360 + maxRot, Time.deltaTime * sensitivity);
            }
            else
            {
                targetRot = Mathf.Lerp(unit.transform.localEulerAngles.x, maxRot, Time.deltaTime * sensitivity * .4f);
            }
        }

        if (targetRot != 0)
        {
            // Caps each step at 0.12 degrees either way, so a reading of 10 with a target of 10.5
            // is moved only to 10.12.
            if (targetRot - unit.localEulerAngles.x > 0.12f)
            {
                targetRot = unit.localEulerAngles.x + 0.12f;
            }

            if (targetRot - unit.localEulerAngles.x < -0.12f)
            {
                targetRot = unit.localEulerAngles.x - 0.12f;
            }

            unit.localRotation = Quaternion.Euler(targetRot, unit.localEulerAngles.y, unit.localEulerAngles.z);
            playSound = true;
        }
    }
}
