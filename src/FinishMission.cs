using UnityEngine;

/// <summary>
/// Finishes the mission in Missions mode or the task in Free mode. In any other mode, entering does
/// nothing.
/// </summary>
public class FinishMission : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            if(PlayerData.GameRegime == GameRegime.Missions)
            {
                GameManager.instance.taskController.CompleteMission();
            }
            else if(PlayerData.GameRegime == GameRegime.Free)
            {
                GameManager.instance.freeRideTaskController.CompleteTask();
            }
        }
    }
}
