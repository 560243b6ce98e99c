/*
 * Exposes a single bound color, ColorActive, stored through a Property<T> field so bound graphics
 * are notified when it changes.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class ItemCountLeftCamData : Context
{
	private readonly Property<Color> colorActiveProperty = new Property<Color>();

	public Color ColorActive
	{
		get
		{
			return this.colorActiveProperty.Value;
		}
		set
		{
			this.colorActiveProperty.Value = value;
		}
	}
}
