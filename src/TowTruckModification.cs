/*
 * Resets the tow manipulator's sensitivities to fixed bases before adding the steer bonus, so
 * steer level 10 gives a sensitivity of 1.5 and a hand sensitivity of about 0.314.
 */
using UnityEngine;

[RequireComponent(typeof(Manipulator))]
public class TowTruckModification : Modifications
{
    protected override void DoModification()
    {
        rcc.engineTorque += engineModification;
        rcc.brake += brakeModification;

        Manipulator truckManipulator = gameObject.GetComponent<Manipulator>();
        truckManipulator.sensitivity = 1f;
        truckManipulator.sensitivity += steerModification / 2;

        truckManipulator.handSensitivity = 0.3f;
        truckManipulator.handSensitivity += steerModification / 70;
    }
}
