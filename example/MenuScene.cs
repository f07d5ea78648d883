/*
 * Builds the menu scene in code: a PlayerData object, the MenuController, five named cameras, and
 * a canvas whose buttons call into the controller. The garage is an inactive child of the canvas,
 * opened and closed by two buttons. Its UpgradeController is wired by field assignment to its
 * labels, its buttons, the menu and the cameras.
 */
using UnityEngine;
using static Build;

/// <summary>
/// Scene "menu" as Unity would load it: PlayerData (kept across loads), the regime and car choice,
/// start, and the garage.
/// </summary>
static class MenuScene
{
    public static void Build()
    {
        Obj("PlayerData").Add<PlayerData>();
        var menu = Obj("MenuController").Add<MenuController>();
        var cameras = new GameObject[5];
        string[] cameraNames = { "MainCamera", "GarageCamera", "TowCamera", "LoggingCamera", "HarvesterCamera" };
        // The order of the names fixes the indexes read at the end: 0 main, 1 garage, 2 tow, 3
        // logging, 4 harvester.
        for (int i = 0; i < cameras.Length; i++) cameras[i] = Obj(cameraNames[i]);

        var canvas = Obj("Canvas").transform;
        Button("Missions", canvas, () => menu.ChooseRegime((int)GameRegime.Missions));
        Button("FreeRide", canvas, () => menu.ChooseRegime((int)GameRegime.Free));
        for (int i = 0; i < 9; i++)
        {
            // Each pass gets its own copy, so each lambda keeps its own index; capturing i would
            // leave all nine buttons passing 9, its value after the loop.
            int index = i;
            // Car1 chooses index 0 and Car9 chooses index 8.
            Button("Car" + (i + 1), canvas, () => menu.ChooseCar(index));
        }
        Button("Start", canvas, menu.StartGame);

        var garage = Obj("Garage", canvas, active: false);
        var upgrades = garage.Add<UpgradeController>();
        Button("GarageOpen", canvas, () => garage.SetActive(true));
        Button("GarageClose", garage.transform, () => garage.SetActive(false));
        upgrades.menu = menu;
        upgrades.moneyText = Label("GarageGold", garage.transform);
        upgrades.engineText = Label("EnginePrice", garage.transform);
        upgrades.breaksText = Label("BrakePrice", garage.transform);
        upgrades.steerText = Label("SteerPrice", garage.transform);
        upgrades.engineLevelText = Label("EngineLevel", garage.transform);
        upgrades.breaksLevelText = Label("BrakeLevel", garage.transform);
        upgrades.steerLevelText = Label("SteerLevel", garage.transform);
        upgrades.engineButton = Button("UpgradeEngine", garage.transform, upgrades.UpgradeEngine);
        upgrades.breaksButton = Button("UpgradeBrakes", garage.transform, upgrades.UpgradeBreaks);
        upgrades.towButton = Button("UpgradeSteer", garage.transform, upgrades.UpgradeSteering);
        // Both start buttons call StartGame, which does nothing until a regime button has been
        // pressed, since gameRegime starts at Default.
        upgrades.missionButton = Button("MissionStart", garage.transform, menu.StartGame).gameObject;
        upgrades.garageButton = Button("FreeRideStart", garage.transform, menu.StartGame).gameObject;
        upgrades.mainCamera = cameras[0];
        upgrades.garageCamera = cameras[1];
        upgrades.towCamera = cameras[2];
        upgrades.loggingCamera = cameras[3];
        upgrades.harvesterCamera = cameras[4];
    }
}
