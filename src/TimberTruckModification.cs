/*
 * Adds the engine and brake bonuses to the car controller and raises the TimberTruckManipulator
 * sensitivity by a fifth of the steer bonus, so steer level 5 adds 0.1.
 */
using UnityEngine;

[RequireComponent(typeof(TimberTruckManipulator))]
public class TimberTruckModification : Modifications {
    protected override void DoModification()
    {
        rcc.engineTorque += engineModification;
        rcc.brake += brakeModification;

        TimberTruckManipulator truckManipulator = gameObject.GetComponent<TimberTruckManipulator>();
        truckManipulator.sensitivity += steerModification / 5;
    }
}
