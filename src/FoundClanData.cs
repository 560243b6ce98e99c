/*
 * Holds the bound data for one clan entry in a list: an Image, a title string and a members
 * string, each stored through a Property<T> field.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine.UI;

public class FoundClanData : Context
{
	/// <summary>
	/// Stores a UnityEngine.UI.Image component reference, not a Sprite, so a binding receives the
	/// component itself.
	/// </summary>
	private readonly Property<Image> imageClanProperty = new Property<Image>();

	public Image ImageClan
	{
		get
		{
			return this.imageClanProperty.Value;
		}
		set
		{
			this.imageClanProperty.Value = value;
		}
	}

	private readonly Property<string> titleClanProperty = new Property<string>();

	public string TitleClan
	{
		get
		{
			return this.titleClanProperty.Value;
		}
		set
		{
			this.titleClanProperty.Value = value;
		}
	}

	private readonly Property<string> membersClanProperty = new Property<string>();

	public string MembersClan
	{
		get
		{
			return this.membersClanProperty.Value;
		}
		set
		{
			this.membersClanProperty.Value = value;
		}
	}
}
