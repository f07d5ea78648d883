/*
 * Couples a towed car to the tow truck with a ConfigurableJoint on carHand. Update runs every
 * frame and does one of three things: it breaks the coupling once the joint or the controller's
 * tow flags no longer support it, it attaches when both tow tips touch the same car during a
 * one-second click window and the cooldown allows it, or it only updates the attach button. Hard
 * collisions while the mission timer runs cost 30 seconds, at most once per 5 seconds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TowController : MonoBehaviour
{
    private const string ATTACH = "ATTACH";
    private const string DETACH = "DETACH";

    public Action<string> CarCoupled;
    public Action CarDecoupled;
    public Vector3 standartOffset;
    public CarEvacuation car;

    ConfigurableJoint joint1;
    ConfigurableJoint joint2;
    RCCCarControllerV2 rcc;
    public float uralX;
    public float uralY = 4f;
    public float uralZ = 9f;
    public GameObject carHand;
    public Button attachCar;
    RCCUIDashboardButton towButton;
    public Tow towTipRight;
    public Tow towTipLeft;
    [SerializeField] Collider towCollider;
    [SerializeField] GameObject towObject;
    [SerializeField] Timer timer;
    float damageTimer;
    float cullDownTimer;
    Text attachCarText;
    bool canAttach;
    /// <summary>
    /// Used as the connected anchor for cars whose name contains FuelTruckKamaz.
    /// </summary>
    readonly Vector3 KAMAZOFFSET = new Vector3(0f, 2.5f, 6.8f);

    void Start()
    {
        // Both timers start at their thresholds, so hits count and attaching is allowed as soon as
        // the first frame's time is added.
        damageTimer = 5;
        cullDownTimer = 3;
        attachCarText = attachCar.GetComponentInChildren<Text>();
        towButton = towObject.GetComponent<RCCUIDashboardButton>();
        towButton.CarDecouple += () => { if (CarDecoupled != null) CarDecoupled(); };
        rcc = gameObject.GetComponent<RCCCarControllerV2>();
    }

    /// <summary>
    /// Opens a one-second window in which Update may attach. If no matching car is under both tips
    /// in that time, the click has no effect.
    /// </summary>
    public void ClickedAttach()
    {
        canAttach = true;
        Invoke(nameof(CantBeAttached), 1f);
    }

    void CantBeAttached()
    {
        canAttach = false;
    }

    void Update()
    {
        damageTimer += Time.deltaTime;
        cullDownTimer += Time.deltaTime;

        // Decouples when a joint exists and the tow is off, the joint has lost its body, or the
        // tow is on but no longer marked coupled. The cooldown reset delays any new attach by 3
        // seconds.
        if (((!rcc.towOn && joint1) || (joint1 && joint1.connectedBody == null) ||
             (rcc.towOn && !rcc.towCoupled && joint1)))
        {
            if (car != null)
                car.ChangeState(EvacuationState.Decoupled);
            car = null;
            if (joint1 != null) Destroy(joint1);
            cullDownTimer = 0;
            rcc.towCoupled = false;
        }
        else if (towTipLeft.carToEvacuate != null && towTipRight.carToEvacuate != null
                 && (joint1 == null || joint1.connectedBody == null)
                 && towTipLeft.carToEvacuate == towTipRight.carToEvacuate)
        {
            // Reached only when both tips hold the same car and no joint holds a body. Unity
            // reports a destroyed joint as null, so a joint removed earlier does not block this
            // branch.
            attachCar.interactable = true;
            attachCarText.text = ATTACH;
            // The window is closed right away so one click attaches only once.
            if (cullDownTimer > 3f && canAttach)
            {
                canAttach = false;
                rcc.towCoupled = true;
                Debug.Log("сцепить");

                if (joint1 == null)
                {
                    joint1 = carHand.AddComponent<ConfigurableJoint>();
                }
                // The joint is reused when present; otherwise it is added. SetUpJoint reads the
                // car from the left tip, which matches the right one here.
                SetUpJoint(joint1);

                car = towTipLeft.carToEvacuate.GetComponent<CarEvacuation>();
                car.ChangeState(EvacuationState.Coupled);
                CarCoupled(towTipLeft.carToEvacuate.name);
            }
        }
        else
        {
            if (rcc.towCoupled)
            {
                attachCar.interactable = true;
                attachCarText.text = DETACH;
            }
            else
            {
                attachCar.interactable = false;
                attachCarText.text = ATTACH;
            }
        }
    }

    /// <summary>
    /// By default the car is pinned at standartOffset on its own body with free rotation. Names are
    /// matched by substring, and the first match wins. In each named case the car may move
    /// vertically on a spring (50, damper 5), pitch up to ±60 degrees and roll up to 5 degrees.
    /// </summary>
    void SetUpJoint(ConfigurableJoint joint)
    {
        Rigidbody car = towTipLeft.carToEvacuate.GetComponent<Rigidbody>();
        joint.xMotion = ConfigurableJointMotion.Locked;
        joint.yMotion = ConfigurableJointMotion.Locked;
        joint.zMotion = ConfigurableJointMotion.Locked;
        joint.angularXMotion = ConfigurableJointMotion.Free;
        joint.angularYMotion = ConfigurableJointMotion.Free;
        joint.angularZMotion = ConfigurableJointMotion.Free;
        joint.axis = Vector3.right;
        joint.autoConfigureConnectedAnchor = false;
        joint.connectedAnchor = standartOffset;
        joint.secondaryAxis = Vector3.up;
        if (car.name.Contains("FuelTruckKamaz"))
        {
            joint.connectedAnchor = KAMAZOFFSET;
            joint.yMotion = ConfigurableJointMotion.Limited;
            joint.angularXMotion = ConfigurableJointMotion.Limited;
            joint.angularZMotion = ConfigurableJointMotion.Limited;

            JointDrive yDrive = new JointDrive();
            yDrive.positionSpring = 50;
            yDrive.positionDamper = 5;
            joint.yDrive = yDrive;

            joint.lowAngularXLimit = new SoftJointLimit { limit = -60 };
            joint.highAngularXLimit = new SoftJointLimit { limit = 60 };
            joint.angularZLimit = new SoftJointLimit { limit = 5 };
            joint.enablePreprocessing = false;
        }
        else if (car.name.Contains("LoggingTruck"))
        {
            joint.connectedAnchor = new Vector3(0, 0, 8.96f);
            joint.anchor = new Vector3(0, -1.99f, 0);
            joint.yMotion = ConfigurableJointMotion.Limited;
            joint.angularXMotion = ConfigurableJointMotion.Limited;
            joint.angularZMotion = ConfigurableJointMotion.Limited;

            JointDrive yDrive = new JointDrive();
            yDrive.positionSpring = 50;
            yDrive.positionDamper = 5;
            joint.yDrive = yDrive;

            joint.lowAngularXLimit = new SoftJointLimit { limit = -60 };
            joint.highAngularXLimit = new SoftJointLimit { limit = 60 };
            joint.angularZLimit = new SoftJointLimit { limit = 5 };
            joint.enablePreprocessing = false;
        }
        else if (car.name.Contains("HarvesterTo"))
        {
            joint.connectedAnchor = new Vector3(0, 2.34f, 8.2f);
            joint.yMotion = ConfigurableJointMotion.Limited;
            joint.angularXMotion = ConfigurableJointMotion.Limited;
            joint.angularZMotion = ConfigurableJointMotion.Limited;

            JointDrive yDrive = new JointDrive();
            yDrive.positionSpring = 50;
            yDrive.positionDamper = 5;
            joint.yDrive = yDrive;

            joint.lowAngularXLimit = new SoftJointLimit { limit = -60 };
            joint.highAngularXLimit = new SoftJointLimit { limit = 60 };
            joint.angularZLimit = new SoftJointLimit { limit = 5 };
            joint.enablePreprocessing = false;
        }

        print(car.name);
        joint.connectedBody = car;
        // The towed car must be non-kinematic so the joint can pull it through physics.
        joint.connectedBody.isKinematic = false;
    }

    void OnCollisionEnter(Collision collision)
    {
        // Only impacts with a relative speed of 7 or more count, and damageTimer limits the
        // penalty to once every 5 seconds.
        if (collision.contacts.Length < 1 || collision.relativeVelocity.magnitude < 7) return;
        if (damageTimer > 5)
        {
            damageTimer = 0;
            Debug.Log("Boom");
            if (timer.timerActive)
            {
                // The time left never drops below zero: 45 s becomes 15 s, and 20 s becomes 0.
                if (timer.residualTime > 30)
                    timer.residualTime -= 30;
                else
                    timer.residualTime = 0;
                GameManager.instance.Popup("-30 sec");
            }
        }
    }
}
