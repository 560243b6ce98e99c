/*
 * Holds one bound name and value pair for an item preview's info list, each stored as a string
 * through a Property<T> field with no formatting applied here.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class ItemPreviewInfoData : Context
{
	private readonly Property<string> infoNameProperty = new Property<string>();

	public string InfoName
	{
		get
		{
			return this.infoNameProperty.Value;
		}
		set
		{
			this.infoNameProperty.Value = value;
		}
	}

	private readonly Property<string> infoValueProperty = new Property<string>();

	public string InfoValue
	{
		get
		{
			return this.infoValueProperty.Value;
		}
		set
		{
			this.infoValueProperty.Value = value;
		}
	}
}
