/*
 * Runs the upgrade screen for one car. On enable it picks the car and sets up cameras and buttons
 * for the game regime. Each upgrade button spends Gold on the next level of engine, brakes or
 * steering, then refreshes the labels and saves PlayerData.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeController : MonoBehaviour
{
    public MenuController menu;

    public Text moneyText;

    public Text engineText;
    public Text breaksText;
    public Text steerText;

    public Text engineLevelText;
    public Text breaksLevelText;
    public Text steerLevelText;

    public GameObject missionButton;
    public GameObject garageButton;

    public GameObject garageCamera;

    public Button engineButton, breaksButton, towButton;

    [Header("Camera")]
    public GameObject mainCamera;
    [Header("Camera")]
    public GameObject towCamera;
    [Header("Camera")]
    public GameObject loggingCamera;
    [Header("Camera")]
    public GameObject harvesterCamera;

    PlayerCar plCar;

    private void OnEnable()
    {
        // Free regime upgrades the car in use; otherwise the car is chosen by the menu's selected
        // car type.
        if (menu.gameRegime == GameRegime.Free)
            plCar = PlayerData.instance.GetCurrentCar();
        else
            plCar = PlayerData.instance.GetCarOfType(menu.carType);
        // Every camera is switched off first, so only the Free regime turns any back on; the
        // Default and Missions regimes leave them all off.
        garageCamera.SetActive(false);
        mainCamera.SetActive(false);
        towCamera.SetActive(false);
        loggingCamera.SetActive(false);
        harvesterCamera.SetActive(false);
        switch (menu.gameRegime)
        {
            case GameRegime.Default:
                break;
            case GameRegime.Missions:
                break;
            case GameRegime.Free:
                mainCamera.SetActive(true);
                garageCamera.SetActive(true);
                towCamera.SetActive(false);
                loggingCamera.SetActive(false);
                harvesterCamera.SetActive(false);
                break;
        }
        // The mission button appears only in the Missions regime and the garage button only in
        // Free.
        missionButton.SetActive(menu.gameRegime == GameRegime.Missions);
        garageButton.SetActive(menu.gameRegime == GameRegime.Free);
        garageCamera.SetActive(menu.gameRegime == GameRegime.Free);
        UpdateValues();
    }

    void UpdateValues()
    {
        moneyText.text = PlayerData.Gold.ToString();

        // Each price list is indexed by the current level, so the labels show the cost of the next
        // upgrade.
        engineText.text = PlayerData.EngineUpgrade[plCar.engineUpgrade].ToString();
        breaksText.text = PlayerData.BreaksUpgrade[plCar.brakeUpgrade].ToString();
        steerText.text = PlayerData.SteerUpgrade[plCar.steerUpgrade].ToString();

        engineLevelText.text = "LEVEL " + plCar.engineUpgrade.ToString();
        breaksLevelText.text = "LEVEL " + plCar.brakeUpgrade.ToString();
        steerLevelText.text = "LEVEL " + plCar.steerUpgrade.ToString();


        // A level equal to the list length means no further upgrade, so its button is disabled.
        // The steering button field is named towButton.
        if (plCar.engineUpgrade == PlayerData.EngineUpgrade.Count)
            engineButton.interactable = false;
        else
            engineButton.interactable = true;

        if (plCar.brakeUpgrade == PlayerData.BreaksUpgrade.Count)
            breaksButton.interactable = false;
        else
            breaksButton.interactable = true;

        if (plCar.steerUpgrade == PlayerData.SteerUpgrade.Count)
            towButton.interactable = false;
        else
            towButton.interactable = true;
    }

    public void UpgradeEngine()
    {
        // Buys only if a next level exists and its price fits the Gold: with 500 Gold and a price
        // of 300, Gold drops to 200 and the level rises by one, then the screen refreshes and the
        // data is saved.
        if (plCar.engineUpgrade < PlayerData.EngineUpgrade.Count && PlayerData.EngineUpgrade[plCar.engineUpgrade] <= PlayerData.Gold)
        {
            PlayerData.Gold -= PlayerData.EngineUpgrade[plCar.engineUpgrade];
            plCar.engineUpgrade++;
            UpdateValues();
            PlayerData.instance.SaveData();
        }
    }

    public void UpgradeBreaks()
    {
        // Same rule as the engine upgrade, using the brake price list.
        if (plCar.brakeUpgrade < PlayerData.BreaksUpgrade.Count && PlayerData.BreaksUpgrade[plCar.brakeUpgrade] <= PlayerData.Gold)
        {
            PlayerData.Gold -= PlayerData.BreaksUpgrade[plCar.brakeUpgrade];
            plCar.brakeUpgrade++;
            UpdateValues();
            PlayerData.instance.SaveData();
        }
    }

    public void UpgradeSteering()
    {
        // Same rule as the engine upgrade, using the steering price list.
        if (plCar.steerUpgrade < PlayerData.SteerUpgrade.Count && PlayerData.SteerUpgrade[plCar.steerUpgrade] <= PlayerData.Gold)
        {
            PlayerData.Gold -= PlayerData.SteerUpgrade[plCar.steerUpgrade];
            plCar.steerUpgrade++;
            UpdateValues();
            PlayerData.instance.SaveData();
        }
    }
}
