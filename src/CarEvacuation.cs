using UnityEngine;

/// <summary>
/// A car the tow truck can evacuate; the tow crane's hooks go to hookPos while it is coupled.
/// </summary>
public class CarEvacuation : MonoBehaviour
{
    public Transform hookPos;
    public bool block;

    public EvacuationState State { get; private set; }

    public void ChangeState(EvacuationState state)
    {
        State = state;
    }
}
