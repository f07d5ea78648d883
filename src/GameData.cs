using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Все данные, которые сохраняются для текущей игры</summary>
[Serializable]
public class GameData
{
	/// <summary>Номер уровня, который в данный момент проходит игрок</summary>
	public int playerLevel;
	/// <summary>Максимальный доступный уровень</summary>
	public int missionLevel;
	/// <summary>Максимальный разыгранный уровень</summary>
	public int highestLevel;
	/// <summary>Текущая машина</summary>
	public int currentCar;
	/// <summary>Машины</summary>
	public PlayerCar[] cars;

	/// <summary>Пройден ли туториал в основном режиме</summary>
	public int tutorialCompleted;

	/// <summary>Пройден ли туториал в логгинге</summary>
	public int tutorialCompletedLogging;
	/// <summary>
	/// Stored as int like the other tutorial flags.
	/// </summary>
	public int tutorialCompletedTow;
	public int steeringType;
	public int menuSteeringChoose;



	/// <summary>
	/// Saved car poses. Positions and rotations are expected to line up by index.
	/// </summary>
	public Vector3[] carPositions;
	public Quaternion[] carRotations;


}

/// <summary>
/// Saved state of one car. Every upgrade level starts at 1 and no car starts as current.
/// </summary>
[Serializable]
public class PlayerCar
{
	public CarType type;
	public int engineUpgrade;
	public int brakeUpgrade;
	public int steerUpgrade;

	public int price;
	public bool bought;
	public bool current;

	public PlayerCar(CarType type, int price, bool bought = false)
	{
		this.type = type;
		this.price = price;
		this.bought = bought;

		this.engineUpgrade = 1;
		this.brakeUpgrade = 1;
		this.steerUpgrade = 1;
		this.current = false;
	}
}
