/*
 * Shows an ability-unlock modal window. The static Open packs the title, texts, ability type and
 * close callback into MsgAilityUnlockData and queues them with the ModaleWindowsController
 * instance. When the window object is enabled, OnEnable reads that data back from the controller's
 * LastModaleWindow, fills the texts and picks the icon. Open has to run before the object is
 * enabled, because it sets the static controller reference that OnEnable and Button_Close use.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class MsgAilityUnlockData
{
    public string TextTitle;
    public string Text;
    public string TextAbilityName;
    public Sprite AbilityIconSprite;
    public AbilityType Type;

    public Action closeAction;
}


public class MsgAilityUnlock : MonoBehaviour
{
    public Text TextTitle;
    public Text Text;
    public Text TextAbilityName;
    public Image AbilityIconImage;

    public Sprite AbilityIconGranade;
    public Sprite AbilityIconNightVision;
    public Sprite AbilityIconChangeOfPosition;
    
    private Action closeAction;
    /// <summary>
    /// This is static and is assigned in Open, so every instance of this window shares the same
    /// controller.
    /// </summary>
    private static ModaleWindowsController _modaleWindowsController;

    private void OnEnable()
    {
        // The cast assumes the newest window entry was created by this class's Open; data of any
        // other type would throw here.
        var initData = (MsgAilityUnlockData)_modaleWindowsController.LastModaleWindow.window;

        closeAction = initData.closeAction;

        TextTitle.text = initData.TextTitle;
        Text.text = initData.Text;
        TextAbilityName.text = initData.TextAbilityName;

        // Only three ability types have an icon; any other value throws
        // ArgumentOutOfRangeException while the window is being enabled.
        switch (initData.Type) {
            case AbilityType.ThrowGrenade:
                AbilityIconImage.sprite = AbilityIconGranade;
                break;
            case AbilityType.NightVision:
                AbilityIconImage.sprite = AbilityIconNightVision;
                break;
            case AbilityType.ChangePosition:
                AbilityIconImage.sprite = AbilityIconChangeOfPosition;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
    
    public static void Open(string textTitle, string text, string name, AbilityType type, Action _closeAction)
    {
        _modaleWindowsController = ModaleWindowsController.Instance;

        var windowData = new MsgAilityUnlockData
        {
            TextTitle = textTitle,
            Text = text,
            TextAbilityName = name,
            Type = type,
            closeAction = _closeAction
        };

        _modaleWindowsController.AddWindow(windowData, TypeModaleWindow.AbilityUnlock, false, false);
    }

    /// <summary>
    /// Runs the stored callback, if there is one, and only then asks the controller to close the
    /// window.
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
