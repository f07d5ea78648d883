/*
 * Gives the tow truck a forward/reverse toggle. The button flips the scrollbar between 0 and 1,
 * but only while the controller's current gear is below 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowGear : MonoBehaviour
{
    public Scrollbar gearBoxScrollbar;
    public Button gearBoxButton;

    private RCCCarControllerV2 rcc;

    void Start()
    {
        rcc = GameManager.instance.playerTransform.GetComponent<RCCCarControllerV2>();
        // Clearing the listeners first leaves this lambda as the button's only handler.
        gearBoxButton.onClick.RemoveAllListeners();
        gearBoxButton.onClick.AddListener(() =>
        {
            if (rcc.currentGear < 2)
            {
                gearBoxScrollbar.value = Mathf.RoundToInt(gearBoxScrollbar.value) == 0 ? 1 : 0;
                ChangeGear(gearBoxScrollbar.value);
            }
        });
    }

    /// <summary>
    /// Rounds the value so that 0 gives automatic forward gearing and 1 gives manual gear 1 in
    /// reverse. The scrollbar is snapped to that end.
    /// </summary>
    void ChangeGear(float val)
    {
        int v = Mathf.RoundToInt(val);
        if (v == 0)
        {
            gearBoxScrollbar.value = 0;
            rcc.changingGear = false;
            rcc.automaticGear = true;
            rcc.reverseGear = false;
        }
        else
        {
            gearBoxScrollbar.value = 1;
            rcc.changingGear = false;
            rcc.automaticGear = false;
            rcc.currentGear = 1;
            rcc.reverseGear = true;
        }
    }
}
