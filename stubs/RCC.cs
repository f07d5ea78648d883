// Stand-in for the bought car controller asset (RCC): not the asset. No driving physics: the controller
// holds the values the game sets and reads, and plays or stops its engine sound; the camera holds the
// car it follows; the dashboard tow button switches the player car's tow on and off.
using System;
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
    public float engineTorque = 400, brake = 2000, maxspeed = 120, steerHelper = 0.1f;
    public int currentGear;
    public bool automaticGear = true, changingGear, reverseGear, diffLock;
    public bool steeringWheelControl, useAccelerometerForSteer;
    public bool towOn, towCoupled;

    AudioSource engineSound;

    AudioSource EngineSound()
    {
        if (engineSound == null)
        {
            engineSound = gameObject.AddComponent<AudioSource>();
            engineSound.clip = new AudioClip("engine");
            engineSound.loop = true;
        }
        return engineSound;
    }

    public void startSound() => EngineSound().Play();
    public void stopSound() => EngineSound().Stop();
}

public class RCCCarCamera : MonoBehaviour
{
    public Transform playerCar;
}

/// <summary>Marks a trailer; the game only asks for its type.</summary>
public class RCCTruckTrailer : MonoBehaviour { }

public class RCCUIDashboardButton : MonoBehaviour
{
    public event Action CarDecouple;

    /// <summary>Switches the tow of the car that the camera follows; switching it off decouples.</summary>
    public void OnClicked()
    {
        var car = FindObjectOfType<RCCCarCamera>().playerCar.GetComponent<RCCCarControllerV2>();
        car.towOn = !car.towOn;
        if (!car.towOn) CarDecouple?.Invoke();
    }
}
