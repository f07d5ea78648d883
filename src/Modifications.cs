/*
 * Base for per-vehicle upgrades: Start reads the current car's upgrade levels from PlayerData,
 * turns them into bonuses, then calls DoModification, which subclasses override to apply them.
 */
using UnityEngine;

[RequireComponent(typeof(RCCCarControllerV2))]
public abstract class Modifications : MonoBehaviour 
{
    protected RCCCarControllerV2 rcc;
    protected float engineModification, brakeModification, steerModification;

    void Start()
    {
        rcc = gameObject.GetComponent<RCCCarControllerV2>();
        // The cast applies to the level before the division, so steer level 3 gives 0.3 rather
        // than 0.
        steerModification = (float)PlayerData.instance.playerCars[PlayerData.currentCar].steerUpgrade / 10;
        // Engine and brake each gain 5% of their base value per level, so a torque of 400 at
        // engine level 4 gains 80.
        engineModification = rcc.engineTorque * PlayerData.instance.playerCars[PlayerData.currentCar].engineUpgrade * 0.05f;
        brakeModification = rcc.brake * PlayerData.instance.playerCars[PlayerData.currentCar].brakeUpgrade * 0.05f;
        DoModification();
    }

    protected virtual void DoModification()
    {
        rcc.steerHelper = steerModification;
        rcc.engineTorque += engineModification;
        rcc.brake += brakeModification;
    }
}
