/*
 * Holds the bound state for one item in the pre-battle tab lists (tickets, equipment or weapon
 * camouflage) and routes clicks to the matching lobby controller. TabType selects the route, ID
 * names the item for equipment and weapon, and TextPackCount with Price describe a ticket pack.
 * SelectItem and BuyItem each check flags first and return early, and their checks differ. Every
 * route goes through the static LobbySceneManager.Instance, so that instance and its controllers
 * must exist when a click arrives.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class ItemPreStartBattleData : Context
{
	/// <summary>
	/// A string key that is passed unchanged to the camouflage controllers. It is not used on the
	/// tickets tab.
	/// </summary>
	private readonly Property<string> idProperty = new Property<string>();

	public string ID
	{
		get
		{
			return this.idProperty.Value;
		}
		set
		{
			this.idProperty.Value = value;
		}
	}

	private readonly Property<string> textTitleProperty = new Property<string>();

	public string TextTitle
	{
		get
		{
			return this.textTitleProperty.Value;
		}
		set
		{
			this.textTitleProperty.Value = value;
		}
	}

	private readonly Property<Color> colorTitleProperty = new Property<Color>();

	public Color ColorTitle
	{
		get
		{
			return this.colorTitleProperty.Value;
		}
		set
		{
			this.colorTitleProperty.Value = value;
		}
	}

	private readonly Property<Texture2D> camouflageTexture2DProperty = new Property<Texture2D>();

	public Texture2D CamouflageTexture2D
	{
		get
		{
			return this.camouflageTexture2DProperty.Value;
		}
		set
		{
			this.camouflageTexture2DProperty.Value = value;
		}
	}

	private readonly Property<Sprite> imageIconProperty = new Property<Sprite>();

	public Sprite ImageIcon
	{
		get
		{
			return this.imageIconProperty.Value;
		}
		set
		{
			this.imageIconProperty.Value = value;
		}
	}

	private readonly Property<Color> colorPriceBackgroundProperty = new Property<Color>();

	public Color ColorPriceBackground
	{
		get
		{
			return this.colorPriceBackgroundProperty.Value;
		}
		set
		{
			this.colorPriceBackgroundProperty.Value = value;
		}
	}

	private readonly Property<Sprite> imagePriceIconProperty = new Property<Sprite>();

	public Sprite ImagePriceIcon
	{
		get
		{
			return this.imagePriceIconProperty.Value;
		}
		set
		{
			this.imagePriceIconProperty.Value = value;
		}
	}

	private readonly Property<Sprite> ImageUnlockConditionIconProperty = new Property<Sprite>();

	public Sprite ImageUnlockConditionIcon
	{
		get
		{
			return this.ImageUnlockConditionIconProperty.Value;
		}
		set
		{
			this.ImageUnlockConditionIconProperty.Value = value;
		}
	}

	private readonly Property<bool> isShowUnlockConditionIconProperty = new Property<bool>();

	public bool IsShowUnlockConditionIcon
	{
		get
		{
			return this.isShowUnlockConditionIconProperty.Value;
		}
		set
		{
			this.isShowUnlockConditionIconProperty.Value = value;
		}
	}

	private readonly Property<string> unlockConditionTextProperty = new Property<string>();

	public string UnlockConditionText
	{
		get
		{
			return this.unlockConditionTextProperty.Value;
		}
		set
		{
			this.unlockConditionTextProperty.Value = value;
		}
	}

	/// <summary>
	/// Despite its name, this is an int holding the number of tickets in the pack, and it is passed
	/// as the count to BuyTicketsPack.
	/// </summary>
	private readonly Property<int> textPackCountProperty = new Property<int>();

	public int TextPackCount
	{
		get
		{
			return this.textPackCountProperty.Value;
		}
		set
		{
			this.textPackCountProperty.Value = value;
		}
	}

	/// <summary>
	/// TextPrice is the display string, and Price below is the int that is actually sent when
	/// buying. Nothing keeps the two in step.
	/// </summary>
	private readonly Property<string> textPriceProperty = new Property<string>();

	public string TextPrice
	{
		get
		{
			return this.textPriceProperty.Value;
		}
		set
		{
			this.textPriceProperty.Value = value;
		}
	}

	private readonly Property<int> priceProperty = new Property<int>();

	public int Price
	{
		get
		{
			return this.priceProperty.Value;
		}
		set
		{
			this.priceProperty.Value = value;
		}
	}

	/// <summary>
	/// IsCamouflageLocked and IsCamouflageActive gate BuyItem on every tab, including tickets, so a
	/// ticket item must keep both false to stay buyable.
	/// </summary>
	private readonly Property<bool> isCamouflageLockedProperty = new Property<bool>();

	public bool IsCamouflageLocked
	{
		get
		{
			return this.isCamouflageLockedProperty.Value;
		}
		set
		{
			this.isCamouflageLockedProperty.Value = value;
		}
	}

	private readonly Property<bool> isCamouflageActiveProperty = new Property<bool>();

	public bool IsCamouflageActive
	{
		get
		{
			return this.isCamouflageActiveProperty.Value;
		}
		set
		{
			this.isCamouflageActiveProperty.Value = value;
		}
	}

	private readonly Property<bool> isButtonActiveProperty = new Property<bool>();

	public bool IsButtonActive
	{
		get
		{
			return this.isButtonActiveProperty.Value;
		}
		set
		{
			this.isButtonActiveProperty.Value = value;
		}
	}

	/// <summary>
	/// This flag gates only SelectItem. BuyItem ignores it.
	/// </summary>
	private readonly Property<bool> isItemSelectedProperty = new Property<bool>();

	public bool IsItemSelected
	{
		get
		{
			return this.isItemSelectedProperty.Value;
		}
		set
		{
			this.isItemSelectedProperty.Value = value;
		}
	}

	/// <summary>
	/// The tab type alone decides which controller method SelectItem and BuyItem call. A value
	/// outside the three handled cases makes both methods do nothing.
	/// </summary>
	private readonly Property<PreStartBattleTabState> tabTypeProperty = new Property<PreStartBattleTabState>();

	public PreStartBattleTabState TabType
	{
		get
		{
			return this.tabTypeProperty.Value;
		}
		set
		{
			this.tabTypeProperty.Value = value;
		}
	}

	/// <summary>
	/// If the item is already selected, the method returns at once and does nothing. Otherwise the
	/// tickets tab buys a pack immediately, for example TextPackCount 10 and Price 50 calls
	/// BuyTicketsPack(10, 50). The equipment and weapon tabs share one call that passes the tab
	/// type along with ID.
	/// </summary>
	public void SelectItem()
	{
		if (this.IsItemSelected)
		{
			return;
		}
		switch (this.TabType)
		{
		case PreStartBattleTabState.tickets:
			LobbySceneManager.Instance.InBattleContextController.BuyTicketsPack(this.TextPackCount, this.Price);
			break;
		case PreStartBattleTabState.equipment:
		case PreStartBattleTabState.weapon:
			LobbySceneManager.Instance.InBattleContextController.ActionSelectPreStartCamouflage(this.TabType, this.ID);
			break;
		}
	}

	/// <summary>
	/// Returns early if the item is either active or locked. Otherwise the tickets tab makes the
	/// same BuyTicketsPack call as SelectItem, while equipment and weapon go to separate
	/// controllers, each given only ID.
	/// </summary>
	public void BuyItem()
	{
		if (this.IsCamouflageActive || this.IsCamouflageLocked)
		{
			return;
		}
		switch (this.TabType)
		{
		case PreStartBattleTabState.tickets:
			LobbySceneManager.Instance.InBattleContextController.BuyTicketsPack(this.TextPackCount, this.Price);
			break;
		case PreStartBattleTabState.equipment:
			LobbySceneManager.Instance.EquipmentContextController.PressButtonBuyCam(this.ID);
			break;
		case PreStartBattleTabState.weapon:
			LobbySceneManager.Instance.WeaponContextController.PressButtonBuyCam(this.ID);
			break;
		}
	}
}
