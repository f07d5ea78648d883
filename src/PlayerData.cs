/*
 * Holds the player's progress in static fields plus a single persistent instance that owns the car
 * list. Awake keeps the first instance across scene loads, destroys later duplicates and loads
 * data. The presence of the gold key in PlayerPrefs decides between defaults and reading the
 * binary save file: gold lives in PlayerPrefs, everything else in the file. SaveData writes both
 * stores and also runs on quit, and SaveDataBinder limits which types the file may deserialize
 * into.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using static PlayerData;
using System.Linq;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class PlayerData : MonoBehaviour
{
    public static PlayerData instance;

    public static int playerLevel;
    public static int missionLevel;
    public static int highestLevel;
    public static int steeringType;
    public static int tutorialCompleted;
    public static int tutorialCompletedLogging;
    public static int tutorialCompletedTow;
    public static int menuSteeringChoose;

    /// <summary>
    /// Appended to Application.persistentDataPath for both saving and loading; changing it makes
    /// existing saves unreachable, and a fresh file gets written.
    /// </summary>
    private string savePath = "/playerDatav0_1.dat";

    /// <summary>
    /// Raised by the Gold setter on every assignment, even when the value is unchanged.
    /// </summary>
    public static System.Action GoldChanged;
    public static System.Action TutorialComplitedEvent;

    /// <summary>
    /// Loading and defaults write this field directly, so they do not raise GoldChanged.
    /// </summary>
    static int gold;

    /// <summary>
    /// The three tables share the same keys, 1 to 11, and the same values; nothing in this class
    /// reads them.
    /// </summary>
    public static Dictionary<int, int> EngineUpgrade = new Dictionary<int, int>()
    {
        {1, 1000 },
        {2, 1500 },
        {3, 2000 },
        {4, 2500 },
        {5, 3000 },
        {6, 3500 },
        {7, 4000 },
        {8, 5000 },
        {9, 6000 },
        {10, 7000 },
        {11, 10000 },
    };

    public static Dictionary<int, int> BreaksUpgrade = new Dictionary<int, int>()
    {
        {1, 1000 },
        {2, 1500 },
        {3, 2000 },
        {4, 2500 },
        {5, 3000 },
        {6, 3500 },
        {7, 4000 },
        {8, 5000 },
        {9, 6000 },
        {10, 7000 },
        {11, 10000 },
    };

    public static Dictionary<int, int> SteerUpgrade = new Dictionary<int, int>()
    {
        {1, 1000 },
        {2, 1500 },
        {3, 2000 },
        {4, 2500 },
        {5, 3000 },
        {6, 3500 },
        {7, 4000 },
        {8, 5000 },
        {9, 6000 },
        {10, 7000 },
        {11, 10000 },
    };

    public PlayerCar[] playerCars;
    public Transform[] carPositions;
    /// <summary>
    /// Saved and loaded with the file, but GetCurrentCar searches the cars' current flag and does
    /// not read this value.
    /// </summary>
    public static int currentCar;

    public static GameRegime GameRegime { get; set; }
    public static int Gold
    {
        get { return gold; }
        set
        {
            gold = value;
            if (GoldChanged != null) GoldChanged();
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
            LoadData();
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// If the key is absent, defaults are set and nothing is saved yet. If it is present, gold
    /// comes from PlayerPrefs and the rest from the file; when the file is missing, the car list is
    /// rebuilt and the file rewritten while the level and flag fields keep their static values.
    /// </summary>
    public void LoadData()
    {
        if (PlayerPrefs.HasKey("GoldCurrent") == false)
        {
            LoadDefault();
        }
        else
        {
            gold = PlayerPrefs.GetInt("GoldCurrent");
            LoadBinaryFile();
        }
    }

    void LoadDefault()
    {
        // missionLevel, steeringType and the logging and tow tutorial flags are not set here, so
        // they keep their current static values.
        gold = 1500;
        playerLevel = 1;
        highestLevel = 1;
        tutorialCompleted = 0;
        menuSteeringChoose = 1;
        Initialize();
    }

    /// <summary>
    /// Each tutorial method changes its flag only from 0 to 1 and raises TutorialComplitedEvent
    /// once; repeat calls do nothing, and nothing is saved here.
    /// </summary>
    public void TutorialCompleted()
    {
        if (tutorialCompleted == 0)
        {
            tutorialCompleted = 1;
            if (TutorialComplitedEvent != null) TutorialComplitedEvent();
        }
    }
    public void TutorialCompletedLogging()
    {
        if (tutorialCompletedLogging == 0)
        {
            tutorialCompletedLogging = 1;
            if (TutorialComplitedEvent != null) TutorialComplitedEvent();
        }
    }
    public void TutorialCompletedTow()
    {
        if (tutorialCompletedTow == 0)
        {
            tutorialCompletedTow = 1;
            if (TutorialComplitedEvent != null) TutorialComplitedEvent();
        }
    }

    /// <summary>
    /// Gold is flushed to PlayerPrefs before the file is written.
    /// </summary>
    public void SaveData()
    {
        PlayerPrefs.SetInt("GoldCurrent", gold);
        PlayerPrefs.Save();
        SaveToBinaryFile();
    }
    
    void OnApplicationQuit()
    {
        SaveData();
    }

    /// <summary>
    /// Saves through the static instance rather than this, so the singleton must exist.
    /// </summary>
    public void SetSteeringType(int type)
    {
        steeringType = type;
        instance.SaveData();
    }

    /// <summary>
    /// Deleting every PlayerPrefs key makes the next LoadData take the default path; the car list
    /// is rebuilt, but the static fields and the save file stay as they are.
    /// </summary>
    [ContextMenu("Clear")]
    public void ClearData()
    {
        PlayerPrefs.DeleteAll();
        Initialize();
    }

    void SaveToBinaryFile()
    {
        // File.Create overwrites any existing file, and BinaryFormatter needs each PlayerCar in
        // the snapshot to be serializable.
        using (FileStream fileStream = File.Create(Application.persistentDataPath + savePath))
        {
            BinaryFormatter bf = new BinaryFormatter();
            Debug.Log("<b>File saved at: </b>" + Application.persistentDataPath + savePath);
            var data = new GameData()
            {
                playerLevel = playerLevel,
                missionLevel = missionLevel,
                highestLevel = highestLevel,
                steeringType = steeringType,
                tutorialCompleted = tutorialCompleted,
                tutorialCompletedLogging = tutorialCompletedLogging,
                tutorialCompletedTow = tutorialCompletedTow,
                menuSteeringChoose = menuSteeringChoose,
                cars = playerCars,
                currentCar = currentCar
            };
            bf.Serialize(fileStream, data);
        }
    }

    /// <summary>
    /// Deserialize runs before any assignment, so if it throws, none of the fields change.
    /// </summary>
    void LoadBinaryFile()
    {
        if (File.Exists(Application.persistentDataPath + savePath))
        {
            using (FileStream fileStream = File.Open(Application.persistentDataPath + savePath, FileMode.Open))
            {
                BinaryFormatter bf = new BinaryFormatter();
                // The binder rejects unexpected types while the stream is being read, before
                // anything is cast to GameData.
                bf.Binder = new SaveDataBinder();

                GameData gameData = (GameData)bf.Deserialize(fileStream);
                playerLevel = gameData.playerLevel;
                missionLevel = gameData.missionLevel;
                highestLevel = gameData.highestLevel;
                steeringType = gameData.steeringType;
                tutorialCompleted = gameData.tutorialCompleted;
                tutorialCompletedLogging = gameData.tutorialCompletedLogging;
                tutorialCompletedTow = gameData.tutorialCompletedTow;
                menuSteeringChoose = gameData.menuSteeringChoose;
                playerCars = gameData.cars;
                currentCar = gameData.currentCar;
            }
        }
        else
        {
            Initialize();
            SaveToBinaryFile();
        }
    }

    /// <summary>
    /// Replaces the car list with nine new entries, one per car type; only the first gets true as
    /// its third argument.
    /// </summary>
    private void Initialize()
    {
        playerCars = new PlayerCar[9];
        playerCars[0] = new PlayerCar(CarType.UAZKozelStock_1, 0, true);
        playerCars[1] = new PlayerCar(CarType.UAZBuhankaStock_2, 600, false);
        playerCars[2] = new PlayerCar(CarType.UAZPatriotStock_3, 1000, false);
        playerCars[3] = new PlayerCar(CarType.UAZKozel_4, 1500, false);
        playerCars[4] = new PlayerCar(CarType.UAZBuhanka1_5, 2100, false);
        playerCars[5] = new PlayerCar(CarType.UAZPatriot_6, 3000, false);
        playerCars[6] = new PlayerCar(CarType.UAZPickup1_7, 4000, false);
        playerCars[7] = new PlayerCar(CarType.UAZBuhanka2_8, 4500, false);
        playerCars[8] = new PlayerCar(CarType.UAZPickup2_9, 5000, false);
    }


    public PlayerCar GetCarOfType(CarType type)
    {
        // Returns null when no car has that type; if several do, the first one wins.
        return playerCars.FirstOrDefault(car => car.type == type);
    }

    public PlayerCar GetCurrentCar()
    {
        // Returns the first car flagged current, or null when none is.
        return playerCars.FirstOrDefault(car => car.current);
    }
}

/// <summary>
/// Resolves each type named in the save stream and throws SerializationException for any type that
/// cannot be found or is not allowed, so reading stops at the first unexpected type.
/// </summary>
sealed class SaveDataBinder : SerializationBinder
{
    public override Type BindToType(string assemblyName, string typeName)
    {
        Type type = Type.GetType(typeName + ", " + assemblyName);
        if (type == null || !IsAllowed(type))
        {
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
        return type;
    }

    static bool IsAllowed(Type type)
    {
        // Arrays are judged by their element type, and generic types from
        // System.Collections.Generic by all their type arguments; anything else must be a
        // primitive, a string or a type from GameData's assembly. For example List<int> passes
        // because int does, while DateTime fails because it is neither primitive nor from that
        // assembly.
        if (type.IsArray) return IsAllowed(type.GetElementType());
        if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
            return type.GetGenericArguments().All(IsAllowed);
        return type.IsPrimitive || type == typeof(string) || type.Assembly == typeof(GameData).Assembly;
    }
}
