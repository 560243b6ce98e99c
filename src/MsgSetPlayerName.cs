/*
 * Shows a modal window where the player enters a name and confirms it. Open stores the texts and a
 * callback in a MsgSetPlayerNameData and passes it to the shared modal controller. OnEnable casts
 * the controller's last window back to that type, fills the labels and prefills the player's
 * current name. Edits are checked as they are typed, and Button_Close checks again before passing
 * the name to the callback and closing.
 */
using System;
using TypeExtensions;
using UnityEngine;
using UnityEngine.UI;

public class MsgSetPlayerName : MonoBehaviour
{
    public Text TitleText, InfoText, InfoTextAdd;
    public InputField InputName;
    public Button ButtonContinue;
    public Text ButtonText;
    Action<string> closeAction;

    private bool _isAttentionEffectActivated;

    /// <summary>
    /// Only Open assigns this, so Open must run before any instance is enabled.
    /// </summary>
    static ModaleWindowsController _modaleWindowsController;

    private void OnEnable()
    {
        var modaleWindowData = (MsgSetPlayerNameData) _modaleWindowsController.LastModaleWindow.window;

        closeAction = modaleWindowData.closeAction;

        TitleText.text = modaleWindowData.TitleText;
        InfoTextAdd.text = modaleWindowData.InfoTextAdd;
        InfoText.text = modaleWindowData.InfoText;

        InputName.text = GameEnvironment.Instance.Player.GetData().name;

        ButtonText.text = "TK_CONTINUE_SET_NAME".Localize();

        InputName.onValueChanged.AddListener(OnInputFieldValueChanged);
    }

    public static void Open(string titleText, string infoText, string infoTextAdd, Action<string> _closeAction)
    {
        _modaleWindowsController = ModaleWindowsController.Instance;

        var modaleWindowData = new MsgSetPlayerNameData
        {
            TitleText = titleText,
            InfoText = infoText,
            InfoTextAdd = infoTextAdd,
            closeAction = _closeAction
        };

        _modaleWindowsController.AddWindow(modaleWindowData, TypeModaleWindow.SetplayerName, closeOtherWindows: false, needCacheOff:false);
    }

    private void OnInputFieldValueChanged(string val)
    {
        if (!_isAttentionEffectActivated)
        {
            _isAttentionEffectActivated = true;
            ButtonContinue.GetComponentInChildren<UIAttentionEffectComponent>(true).SetEffectActive(true);
        }

        // Button_Close repeats this check with 3 in place of 0.
        var checkName = val.ValidationsName(0, 10) && !val.IsNullOrWhiteSpace();

        if (!checkName)
        {
            if (val.Length > 0)
            {
                // Setting text raises onValueChanged again, so trimming repeats until the check
                // passes or the text is empty. The length guard avoids Remove(-1), which throws.
                InputName.text = val.Remove(val.Length - 1);
            }
        }
        else if (this.ButtonText.text != "TK_CONTINUE_SET_NAME_CHANGE".Localize())
            this.ButtonText.text = "TK_CONTINUE_SET_NAME_CHANGE".Localize();
    }

    private bool isSetName = false;

    public void Button_Close()
    {
        // Set after a successful submit and never reset, so later presses on this instance are
        // ignored.
        if(isSetName)
            return;

        string name = this.InputName.text;

        bool validations  = name.ValidationsName(3, 10) && !name.IsNullOrWhiteSpace();
        if (!validations)
            return;

        UnityEngine.Debug.LogFormat("Name player is [{0}]",name);

        closeAction?.Invoke(this.InputName.text);

        isSetName = true;
        // OnEnable adds this listener each time, so removing it here avoids duplicate
        // registrations.
        InputName.onValueChanged.RemoveListener(OnInputFieldValueChanged);

        _modaleWindowsController.Close();
    }
}
