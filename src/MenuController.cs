using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The menu scene: the player chooses the regime and one of the bought cars, then starts the game.
/// </summary>
public class MenuController : MonoBehaviour
{
    public GameRegime gameRegime;
    public CarType carType;

    /// <summary>
    /// Takes the GameRegime value as an int, as a UI button passes it.
    /// </summary>
    public void ChooseRegime(int regime)
    {
        gameRegime = (GameRegime)regime;
    }

    /// <summary>
    /// Takes the index in PlayerData.playerCars; a car not bought cannot be chosen. The choice is
    /// flagged current at once, so the garage shows it.
    /// </summary>
    public void ChooseCar(int index)
    {
        PlayerCar car = PlayerData.instance.playerCars[index];
        if (!car.bought)
            return;

        carType = car.type;
        foreach (var playerCar in PlayerData.instance.playerCars)
        {
            playerCar.current = playerCar == car;
        }
        PlayerData.currentCar = index;
    }

    /// <summary>
    /// Does nothing until a regime is chosen; the car kept from the start is applied as if chosen.
    /// </summary>
    public void StartGame()
    {
        if (gameRegime == GameRegime.Default)
            return;

        ChooseCar(Array.FindIndex(PlayerData.instance.playerCars, car => car.type == carType));
        PlayerData.GameRegime = gameRegime;
        PlayerData.instance.SaveData();
        SceneManager.LoadScene("game");
    }
}
