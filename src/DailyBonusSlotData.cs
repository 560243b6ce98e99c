/*
 * Holds the bound state for one day slot in a daily bonus list. Bound values go through
 * Property<T> fields and raise change notifications, while the day number is kept as a plain
 * field. The flags, the reward texts and the alpha are independent, and none of them is computed
 * from another.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class DailyBonusSlotData : Context
{
	/// <summary>
	/// This is a plain public field, not a Property&lt;T&gt;, so writing it raises no change
	/// notification and bound views do not see it. DayText is the bound copy and must be set on its
	/// own.
	/// </summary>
	public int DayNumberInt;

	private readonly Property<Sprite> imageUnlockProperty = new Property<Sprite>();

	public Sprite ImageUnlock
	{
		get
		{
			return this.imageUnlockProperty.Value;
		}
		set
		{
			this.imageUnlockProperty.Value = value;
		}
	}

	private readonly Property<bool> isShowUnlockProperty = new Property<bool>();

	public bool IsShowUnlock
	{
		get
		{
			return this.isShowUnlockProperty.Value;
		}
		set
		{
			this.isShowUnlockProperty.Value = value;
		}
	}

	/// <summary>
	/// IsToday, IsAnniversary and IsChecked are separate flags: setting one never clears another,
	/// so a slot can have any combination of them.
	/// </summary>
	private readonly Property<bool> isTodayProperty = new Property<bool>();

	public bool IsToday
	{
		get
		{
			return this.isTodayProperty.Value;
		}
		set
		{
			this.isTodayProperty.Value = value;
		}
	}

	private readonly Property<bool> isAnniversaryProperty = new Property<bool>();

	public bool IsAnniversary
	{
		get
		{
			return this.isAnniversaryProperty.Value;
		}
		set
		{
			this.isAnniversaryProperty.Value = value;
		}
	}

	private readonly Property<bool> isCheckedProperty = new Property<bool>();

	public bool IsChecked
	{
		get
		{
			return this.isCheckedProperty.Value;
		}
		set
		{
			this.isCheckedProperty.Value = value;
		}
	}

	private readonly Property<string> titleTextProperty = new Property<string>();

	public string TitleText
	{
		get
		{
			return this.titleTextProperty.Value;
		}
		set
		{
			this.titleTextProperty.Value = value;
		}
	}

	/// <summary>
	/// MoneyText, GoldText and TicketsText are finished strings with no numeric counterpart stored
	/// here, so any amount must be formatted before assignment.
	/// </summary>
	private readonly Property<string> moneyTextProperty = new Property<string>();

	public string MoneyText
	{
		get
		{
			return this.moneyTextProperty.Value;
		}
		set
		{
			this.moneyTextProperty.Value = value;
		}
	}

	private readonly Property<string> goldTextProperty = new Property<string>();

	public string GoldText
	{
		get
		{
			return this.goldTextProperty.Value;
		}
		set
		{
			this.goldTextProperty.Value = value;
		}
	}

	private readonly Property<string> ticketsTextProperty = new Property<string>();

	public string TicketsText
	{
		get
		{
			return this.ticketsTextProperty.Value;
		}
		set
		{
			this.ticketsTextProperty.Value = value;
		}
	}

	private readonly Property<string> dayTextProperty = new Property<string>();

	public string DayText
	{
		get
		{
			return this.dayTextProperty.Value;
		}
		set
		{
			this.dayTextProperty.Value = value;
		}
	}

	private readonly Property<string> unlockTypeProperty = new Property<string>();

	public string UnlockType
	{
		get
		{
			return this.unlockTypeProperty.Value;
		}
		set
		{
			this.unlockTypeProperty.Value = value;
		}
	}

	/// <summary>
	/// The setter stores the value as given, with no clamping, so a caller must keep it within the
	/// 0 to 1 range that Unity alpha values use.
	/// </summary>
	private readonly Property<float> resourcesAlphaProperty = new Property<float>();

	public float ResourcesAlpha
	{
		get
		{
			return this.resourcesAlphaProperty.Value;
		}
		set
		{
			this.resourcesAlphaProperty.Value = value;
		}
	}

	/// <summary>
	/// This color is separate from every flag, so setting IsToday or IsChecked does not change it.
	/// </summary>
	private readonly Property<Color> daySubmenuColorProperty = new Property<Color>();

	public Color DaySubmenuColor
	{
		get
		{
			return this.daySubmenuColorProperty.Value;
		}
		set
		{
			this.daySubmenuColorProperty.Value = value;
		}
	}
}
