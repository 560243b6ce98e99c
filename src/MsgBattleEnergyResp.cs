/*
 * Shows the battle energy modal window with a price, an energy text and a slider value. Open
 * queues these values together with three callbacks in MsgBattleEnergyRespData, and OnEnable
 * copies them onto the UI from the controller's LastModaleWindow. Each of the three buttons runs
 * its own callback if it was given and then closes the window through the same controller. Open
 * has to run before the object is enabled, because it assigns the static controller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class MsgBattleEnergyRespData
{
    public string TextPrice;
    public string TextEnergy;
    public float Slider;

    public Action closeAction;
    public Action agreeWatchAction;
    public Action agreeAction;
}


public class MsgBattleEnergyResp : MonoBehaviour
{
    public Text TextPrice;
    public Slider Slider;
    public Text TextEnergy;
    
    private Action closeAction;
    private Action agreeWatchAction;
    private Action agreeAction;
    private static ModaleWindowsController _modaleWindowsController;

    private void OnEnable()
    {
        var initData = (MsgBattleEnergyRespData)_modaleWindowsController.LastModaleWindow.window;

        closeAction = initData.closeAction;
        agreeWatchAction = initData.agreeWatchAction;
        agreeAction = initData.agreeAction;

        TextPrice.text = initData.TextPrice;
        TextEnergy.text = initData.TextEnergy;
        // The value is passed to the Slider unchanged; the Slider's own min and max settings
        // decide how it is clamped.
        Slider.value = initData.Slider;
    }
    
    public static void Open(string textPrice, string textEnergy, float valueSlider, Action agreeAction, Action agreeWatchAction, Action closeAction)
    {
        _modaleWindowsController = ModaleWindowsController.Instance;

        var windowData = new MsgBattleEnergyRespData
        {
            TextPrice = textPrice,
            TextEnergy = textEnergy,
            Slider = valueSlider,
            agreeAction = agreeAction,
            agreeWatchAction = agreeWatchAction,
            closeAction = closeAction
        };

        _modaleWindowsController.AddWindow(windowData, TypeModaleWindow.BattleEnergyResp, false, false);
    }

    /// <summary>
    /// Runs the agree callback, if there is one, then closes the window.
    /// </summary>
    public void Button_Agree()
    {
        if (agreeAction != null)
        {
            this.agreeAction();
        }

        _modaleWindowsController.Close();
    }

    /// <summary>
    /// Runs the separate watch-agree callback, if there is one, then closes the window.
    /// </summary>
    public void Button_AgreeWatch()
    {
        if (agreeWatchAction != null)
        {
            this.agreeWatchAction();
        }

        _modaleWindowsController.Close();
    }

    /// <summary>
    /// Runs the close callback, if there is one, then closes the window.
    /// </summary>
    public void Button_Close()
    {
        if (closeAction != null)
        {
            this.closeAction();
        }

        _modaleWindowsController.Close();
    }
}
