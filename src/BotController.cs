using UnityEngine;

/// <summary>
/// Marks every car body in the scene as a bot, except the player's car.
/// </summary>
public class BotController : MonoBehaviour
{
    /// <summary>
    /// Needs GameManager.playerTransform, so it runs after ChooseCar.
    /// </summary>
    public void Init()
    {
        foreach (var body in FindObjectsOfType<KostilBody>())
        {
            body.isBot = body.transform != GameManager.instance.playerTransform;
        }
    }
}
