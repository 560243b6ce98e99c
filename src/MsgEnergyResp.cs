/*
 * Shows the energy modal window with a title, text, price, energy text and slider. Open queues
 * these values with an agree callback and a close callback in MsgEnergyRespData. OnEnable restores
 * them from the controller's LastModaleWindow. Both buttons run their callback if it is set and
 * then close the window, and Open must be called first because it sets the static controller that
 * the other members use.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class MsgEnergyRespData
{
    public string TextTitle;
    public string Text;
    public string TextPrice;
    public string TextEnergy;
    public float Slider;

    public Action closeAction;
    public Action agreeAction;
}


public class MsgEnergyResp : MonoBehaviour
{
    public Text TextTitle;
    public Text Text;
    public Text TextPrice;
    public Slider Slider;
    public Text TextEnergy;

    private Action closeAction;
    private Action agreeAction;
    private static ModaleWindowsController _modaleWindowsController;

    private void OnEnable()
    {
        var initData = (MsgEnergyRespData)_modaleWindowsController.LastModaleWindow.window;

        closeAction = initData.closeAction;
        agreeAction = initData.agreeAction;

        TextTitle.text = initData.TextTitle;
        Text.text = initData.Text;
        TextPrice.text = initData.TextPrice;
        TextEnergy.text = initData.TextEnergy;
        // The slider value is set as given; it is limited only by the Slider's own range settings.
        Slider.value = initData.Slider;
    }

    public static void Open(string textTitle, string text, string textPrice, string textEnergy, float valueSlider, Action _agreeAction, Action _closeAction)
    {
        _modaleWindowsController = ModaleWindowsController.Instance;

        var windowData = new MsgEnergyRespData
        {
            TextTitle = textTitle,
            Text = text,
            TextPrice = textPrice,
            TextEnergy = textEnergy,
            Slider = valueSlider,
            agreeAction = _agreeAction,
            closeAction = _closeAction
        };

        _modaleWindowsController.AddWindow(windowData, TypeModaleWindow.EnergyResp, false, false);
    }

    /// <summary>
    /// Runs the agree callback, if it is set, before closing the window.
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
    /// Runs the close callback, if it is set, before closing the window.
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
