/*
 * Opens an admin window that asks for a number. The static Open packs the title, info text and
 * callbacks into MsgAdminChangeResourceData and hands them to ModaleWindowsController; OnEnable
 * reads that data back from the controller's LastModaleWindow. Agree passes the typed value to
 * agreeAction and Close runs closeAction, and both then close the window through the controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class MsgAdminChangeResourceData
{
    public string TitleText;
    public string InfoText;

    public System.Action<int> agreeAction;
    public System.Action closeAction;
}

public class MsgAdminChangeResource : MonoBehaviour
{
    public Text TitleText;
    public Text InfoText;
    public InputField ValueInput;

    private System.Action<int> agreeAction;
    private System.Action closeAction;

    /// <summary>
    /// Static and set by Open, so Open has to run before an instance is enabled, because OnEnable
    /// reads from it.
    /// </summary>
    private static ModaleWindowsController _modaleWindowsController;

    void OnEnable()
    {
        var data = (MsgAdminChangeResourceData)_modaleWindowsController.LastModaleWindow.window;
        closeAction = data.closeAction;
        agreeAction = data.agreeAction;

        TitleText.text = data.TitleText;
        InfoText.text = data.InfoText;
    }

    public static void Open(string _titleText, string _infoText, System.Action<int> _agreeAction, System.Action _closeAction)
    {
        _modaleWindowsController = ModaleWindowsController.Instance;
        MsgAdminChangeResourceData msg = new MsgAdminChangeResourceData
        {
            TitleText = _titleText,
            InfoText = _infoText,

            agreeAction = _agreeAction,
            closeAction = _closeAction
        };
        _modaleWindowsController.AddWindow(msg, TypeModaleWindow.AdminChangeResource, false, false);
    }

    public void Button_Agree()
    {
        if (agreeAction != null)
        {
            // Empty input sends -1; any other text goes through int.Parse, which throws on
            // non-numeric text such as "12a".
            agreeAction.Invoke(string.IsNullOrEmpty(ValueInput.text) ? -1 : int.Parse(ValueInput.text));
        }
        _modaleWindowsController.Close();
    }

    public void Button_Close()
    {
        if (closeAction != null)
        {
            closeAction.Invoke();
        }
        _modaleWindowsController.Close();
    }
}
