/*
 * Holds the bound data for one notice button in a profile view and forwards clicks to the lobby's
 * main context controller. The type, the id and the texts are stored through Property<T> fields.
 * PressNoticeButton passes the whole object along, so the receiver can read all of these values
 * from it.
 */
using Slash.Unity.DataBind.Core.Data;

public class ItemNoticeButtonProfile : Context
{
	private readonly Property<TypeNoticeButtonProfile> typeButtonProperty = new Property<TypeNoticeButtonProfile>();

	public TypeNoticeButtonProfile TypeButton
	{
		get
		{
			return this.typeButtonProperty.Value;
		}
		set
		{
			this.typeButtonProperty.Value = value;
		}
	}

	/// <summary>
	/// The id enum is stored apart from TypeButton, so the receiver of PressNoticeButton can tell
	/// buttons of the same type apart.
	/// </summary>
	private readonly Property<TypeIDNoticeButtonProfile> idButtonProperty = new Property<TypeIDNoticeButtonProfile>();

	public TypeIDNoticeButtonProfile IdButton
	{
		get
		{
			return this.idButtonProperty.Value;
		}
		set
		{
			this.idButtonProperty.Value = value;
		}
	}

	private readonly Property<string> titleButtonProperty = new Property<string>();

	public string TitleButton
	{
		get
		{
			return this.titleButtonProperty.Value;
		}
		set
		{
			this.titleButtonProperty.Value = value;
		}
	}

	private readonly Property<string> infoButtonProperty = new Property<string>();

	public string InfoButton
	{
		get
		{
			return this.infoButtonProperty.Value;
		}
		set
		{
			this.infoButtonProperty.Value = value;
		}
	}

	private readonly Property<string> textAlertButtonProperty = new Property<string>();

	public string TextAlertButton
	{
		get
		{
			return this.textAlertButtonProperty.Value;
		}
		set
		{
			this.textAlertButtonProperty.Value = value;
		}
	}

	/// <summary>
	/// IsAlertButton and TextAlertButton are set separately, and the flag does not clear the text
	/// when it turns false.
	/// </summary>
	private readonly Property<bool> isAlertButtonProperty = new Property<bool>();

	public bool IsAlertButton
	{
		get
		{
			return this.isAlertButtonProperty.Value;
		}
		set
		{
			this.isAlertButtonProperty.Value = value;
		}
	}

	/// <summary>
	/// Reaches the controller through the static LobbySceneManager.Instance, so this must only run
	/// while that instance exists. If Instance or MainContextController is null, the call throws
	/// NullReferenceException.
	/// </summary>
	public void PressNoticeButton()
	{
		LobbySceneManager.Instance.MainContextController.PressItemNoticeButtonProfile(this);
	}
}
