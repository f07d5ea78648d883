/*
 * Adds the engine and brake bonuses to the car controller and raises the LoggingTruckManipulator
 * sensitivity by a fifth of the steer bonus, so steer level 5 adds 0.1.
 */
using UnityEngine;

[RequireComponent(typeof(LoggingTruckManipulator))]
public class LoggingTruckModification : Modifications
{
    protected override void DoModification()
    {
        rcc.engineTorque += engineModification;
        rcc.brake += brakeModification;

        LoggingTruckManipulator truckManipulator = gameObject.GetComponent<LoggingTruckManipulator>();
        truckManipulator.sensitivity += steerModification / 5;
    }
}
