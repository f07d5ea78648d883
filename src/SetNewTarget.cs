using UnityEngine;

/// <summary>
/// Holds a target and a TowController reference, but Start does nothing with them.
/// </summary>
public class SetNewTarget : MonoBehaviour
{
    [SerializeField] private Transform newTarget;
    private TowController tow;

    void Start()
    {
    }
}
