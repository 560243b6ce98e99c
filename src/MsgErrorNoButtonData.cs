/// <summary>
/// Title and message handed from MsgErrorNoButton.Open to its OnEnable.
/// </summary>
public class MsgErrorNoButtonData
{
	public string TitleText;
	public string ErrorText;
}
