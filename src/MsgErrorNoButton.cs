/*
 * Shows a modal error window with only a title and a message. Open stores the controller, wraps
 * both strings in MsgErrorNoButtonData and queues it, and OnEnable fills the labels from the
 * controller's last window.
 */
using UnityEngine;
using UnityEngine.UI;

public class MsgErrorNoButton : MonoBehaviour
{
	public int id;
	public Text TitleText;
	public Text ErrorText;
	private static ModaleWindowsController _modaleWindowsController;

	private void OnEnable()
	{
		MsgErrorNoButtonData msgErrorNoButtonData = (MsgErrorNoButtonData)_modaleWindowsController.LastModaleWindow.window;
		this.TitleText.text = msgErrorNoButtonData.TitleText;
		this.ErrorText.text = msgErrorNoButtonData.ErrorText;
	}

	public static void Open(string _titleText, string _errorMsg)
	{
		MsgErrorNoButton._modaleWindowsController = ModaleWindowsController.Instance;
		MsgErrorNoButtonData value = new MsgErrorNoButtonData
		{
			TitleText = _titleText,
			ErrorText = _errorMsg
		};
		// Passes true as the third argument, like MsgError, while the other message windows pass
		// false.
		MsgErrorNoButton._modaleWindowsController.AddWindow(value, TypeModaleWindow.ErrorNoButton, true, false);
	}
}
