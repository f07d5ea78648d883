using UnityEngine;

/// <summary>
/// One of the scene's cars: its type, and the object that is shown or hidden for it.
/// </summary>
public class CarView : MonoBehaviour
{
    public CarType type;
    public GameObject view;
}
