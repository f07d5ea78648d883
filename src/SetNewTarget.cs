using UnityEngine;

/// <summary>
/// When the player's tow truck couples a car, hands newTarget to the running regime as its new goal.
/// </summary>
public class SetNewTarget : MonoBehaviour
{
    [SerializeField] private Transform newTarget;
    private TowController tow;

    void Start()
    {
        tow = GameManager.instance.playerTransform.GetComponent<TowController>();
        if (tow != null)
        {
            tow.CarCoupled += (name) =>
            {
                if (PlayerData.GameRegime == GameRegime.Free)
                    GameManager.instance.freeRideTaskController.SetNewTarget(newTarget);
                else
                    GameManager.instance.taskController.SetNewTarget(newTarget);
            };
        }
    }
}
