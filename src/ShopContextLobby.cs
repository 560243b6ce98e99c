/*
 * Drives the lobby shop screen. It owns bindable item lists for each currency and cosmetic
 * category, one visibility flag per shop window, and the sub-menu tab list. AddItemSubMenu
 * rebuilds the tabs from a TabsSubMenu list and then opens the money tab through ChooseTab, which
 * shows at most one window and schedules a reset of the shared slider. SetColorSubmenu highlights
 * a tab label by ID and is independent of ChooseTab, which does not touch label colors.
 */
using System.Collections.Generic;
using DG.Tweening;
using Slash.Unity.DataBind.Core.Data;
using Slash.Unity.DataBind.Core.Presentation;
using UnityEngine;

public class ShopContextLobby : BaseStateContextLobby
{
    /// <summary>
    /// Item lists per shop section; they are readonly and exposed by reference, so contents are
    /// filled elsewhere and bound views follow the changes.
    /// </summary>
    private readonly Collection<ShopItemData> itemsDonate = new Collection<ShopItemData>();
    private readonly Collection<ShopItemData> itemsCoin = new Collection<ShopItemData>();
    private readonly Collection<ShopItemData> itemsTikets = new Collection<ShopItemData>();
    private readonly Collection<ShopItemData> itemsOffers = new Collection<ShopItemData>();

    private readonly Collection<ShopAvatarItemData> itemsRealAvatars = new Collection<ShopAvatarItemData>();
    private readonly Collection<ShopAvatarItemData> itemsMoneyAvatars = new Collection<ShopAvatarItemData>();
    private readonly Collection<ShopAvatarItemData> itemsFreeAvatars = new Collection<ShopAvatarItemData>();
    
    private readonly Collection<ShopEmblemItemData> itemsRealEmblems = new Collection<ShopEmblemItemData>();
    private readonly Collection<ShopEmblemItemData> itemsMoneyEmblems = new Collection<ShopEmblemItemData>();
    private readonly Collection<ShopEmblemItemData> itemsFreeEmblems = new Collection<ShopEmblemItemData>();

    /// <summary>
    /// One visibility flag per window; ChooseTab clears all six before setting one, so at most one
    /// is true after it returns.
    /// </summary>
    private readonly Property<bool> toggleMoneyWindowsProperty = new Property<bool>();
    private readonly Property<bool> toggleRealWindowsProperty = new Property<bool>();
    private readonly Property<bool> toggleTicketsWindowsProperty = new Property<bool>();
    private readonly Property<bool> toggleOffersWindowsProperty = new Property<bool>();
    private readonly Property<bool> toggleAvatarsWindowsProperty = new Property<bool>();
    private readonly Property<bool> toggleEmblemsWindowsProperty = new Property<bool>();
    
    /// <summary>
    /// CurrentTab is a bindable value that nothing in this class sets or reads.
    /// </summary>
    private readonly Property<int> currentTabProperty = new Property<int>();
    /// <summary>
    /// Shared slider position across windows; ChooseTab sets it to 0 half a second after a tab
    /// change.
    /// </summary>
    private readonly Property<float> sliderGenericValueProperty = new Property<float>();
    public override StateTypeLobby State
    {
        get { return StateTypeLobby.ShopContextLobby; }
    }

    public Collection<ShopItemData> ItemsDonate
    {
        get { return itemsDonate; }
    }

    public Collection<ShopItemData> ItemsCoin
    {
        get { return itemsCoin; }
    }

    public Collection<ShopItemData> ItemsTikets
    {
        get { return itemsTikets; }
    }

    public Collection<ShopItemData> ItemsOffers
    {
        get { return itemsOffers; }
    }

    public Collection<ShopAvatarItemData> ItemsRealAvatars
    {
        get { return itemsRealAvatars; }
    }

    public Collection<ShopAvatarItemData> ItemsMoneyAvatars
    {
        get { return itemsMoneyAvatars; }
    }

    public Collection<ShopAvatarItemData> ItemsFreeAvatars
    {
        get { return itemsFreeAvatars; }
    }

    public Collection<ShopEmblemItemData> ItemsRealEmblems
    {
        get { return itemsRealEmblems; }
    }

    public Collection<ShopEmblemItemData> ItemsMoneyEmblems
    {
        get { return itemsMoneyEmblems; }
    }

    public Collection<ShopEmblemItemData> ItemsFreeEmblems
    {
        get { return itemsFreeEmblems; }
    }

    public bool ToggleMoneyWindows
    {
        get { return toggleMoneyWindowsProperty.Value;}
        set { toggleMoneyWindowsProperty.Value = value; }
    }

    public bool ToggleRealWindows
    {
        get { return toggleRealWindowsProperty.Value; }
        set { toggleRealWindowsProperty.Value = value; }
    }

    public bool ToggleTicketsWindows
    {
        get { return toggleTicketsWindowsProperty.Value; }
        set { toggleTicketsWindowsProperty.Value = value; }
    }
    
    public bool ToggleOffersWindows
    {
        get { return toggleOffersWindowsProperty.Value; }
        set { toggleOffersWindowsProperty.Value = value; }
    }
    
    public bool ToggleAvatarsWindows
    {
        get { return toggleAvatarsWindowsProperty.Value; }
        set { toggleAvatarsWindowsProperty.Value = value; }
    }
    
    public bool ToggleEmblemsWindows
    {
        get { return toggleEmblemsWindowsProperty.Value; }
        set { toggleEmblemsWindowsProperty.Value = value; }
    }

    public int CurrentTab
    {
        get { return currentTabProperty.Value;}
        set { currentTabProperty.Value = value;}
    }
    
    public float SliderGenericValue
    {
        get { return sliderGenericValueProperty.Value; }
        set { sliderGenericValueProperty.Value = value; }
    }

    private readonly Collection<SubMenuContextData> itemsSubMenu = new Collection<SubMenuContextData>();

    public Collection<SubMenuContextData> ItemsSubMenu
    {
        get { return itemsSubMenu; }
    }

    /// <summary>
    /// Replaces the whole tab list. Each TabsSubMenu becomes a gray, unselected entry with IsClose
    /// false and a lowercase localized label; for example, a nameTab that resolves to "Coins" gives
    /// the label "coins".
    /// </summary>
    public void AddItemSubMenu(List<TabsSubMenu> listTabSubMenu)
    {
        // Clearing first keeps repeated calls from stacking duplicate tabs.
        ItemsSubMenu.Clear();
        foreach (var item in listTabSubMenu)
        {
            ItemsSubMenu.Add(new SubMenuContextData()
            {
                Id = item.idTab,
                IdS = item.idContainer,
                Label = Localization.CheckKey(item.nameTab).ToLower(),
                ColorText = Color.gray,
                IsClose = false,
                IsChoose = false,
                TabType = item.TabType
            });
        }

        // The money tab is opened by default. List.Find returns the type's default value when no
        // tab has TabType money, and that value is then passed to ChooseTab.
        ChooseTab(listTabSubMenu.Find(tab => tab.TabType == SubTabType.money));
    }

    /// <summary>
    /// Takes a tab descriptor and uses only its TabType; Id and label colors are not changed here.
    /// </summary>
    public void ChooseTab(TabsSubMenu currentTab)
    {
        // Resetting every flag first means a tab type with no case below leaves all windows
        // hidden.
        ToggleOffersWindows = false;
        ToggleMoneyWindows = false;
        ToggleRealWindows = false;
        ToggleTicketsWindows = false;
        ToggleAvatarsWindows = false;
        ToggleEmblemsWindows = false;

        switch (currentTab.TabType)
        {
            case SubTabType.offers:
                ToggleOffersWindows = true;
                break;
            case SubTabType.money:
                ToggleMoneyWindows = true;
                break;
            case SubTabType.real:
                ToggleRealWindows = true;
                break;
            case SubTabType.tickets:
                ToggleTicketsWindows = true;
                break;
            case SubTabType.avatars:
                ToggleAvatarsWindows = true;
                break;
            case SubTabType.emblems:
                ToggleEmblemsWindows = true;
                break;
        }

        // DOTween delayed callback: after 0.5 seconds SliderGenericValue becomes 0. Quick tab
        // switches queue one callback each, and each one resets the slider when it fires.
        DOVirtual.DelayedCall(0.5f, () =>
        {
            SliderGenericValue = 0;
        });
    }

    /// <summary>
    /// Sets every submenu entry to gray, then white for entries whose Id equals IDItem. If no Id
    /// matches, all stay gray; if several share that Id, all of them turn white.
    /// </summary>
    public void SetColorSubmenu(int IDItem)
    {
        foreach (var submenu in ItemsSubMenu)
        {
            submenu.ColorText = Color.gray;
            if (submenu.Id == IDItem)
            {
                submenu.ColorText = Color.white;
            }
        }
    }
}
