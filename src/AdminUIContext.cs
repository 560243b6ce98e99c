/*
 * Holds the state of an admin panel as data-bindable values: connection and login inputs, player
 * and squad search fields, flags that show or hide panels, currency analytics filters, and an
 * output text with an item list. Each public property reads and writes the Value of a private
 * Property object from Slash Data Bind, and that object is what passes each change on to bound
 * views. The class holds no logic of its own: other code and bindings read and write these
 * properties in any order. Until they are assigned, string properties read null, flags read false,
 * the alpha reads 0 and the colour is the all-zero default Color.
 */
using UnityEngine;
using Slash.Unity.DataBind.Core.Data;
using Slash.Unity.DataBind.Core.Presentation;

/// <summary>
/// Derives from the Data Bind Context type so that bindings can find these public properties by
/// name on the context.
/// </summary>
public class AdminUIContext : Context
{
    /// <summary>
    /// The four connection inputs are readonly fields, so the Property instances that bindings
    /// listen to are never replaced and only their Value changes.
    /// </summary>
    readonly Property<string> loginTextProperty = new Property<string>();
    readonly Property<string> passwordTextProperty = new Property<string>();
    readonly Property<string> ipAddressTextProperty = new Property<string>();
    readonly Property<string> portTextProperty = new Property<string>();

    /// <summary>
    /// Player lookup inputs by ID or DEVID, plus the UID of the loaded player. All three stay null
    /// until a view or controller writes them.
    /// </summary>
    readonly Property<string> playerIDTextProperty = new Property<string>();
    readonly Property<string> playerDEVIDTextProperty = new Property<string>();
    readonly Property<string> loadedPlayerUIDTextProperty = new Property<string>();

    /// <summary>
    /// A single string, so each assignment replaces the previous output instead of appending to it.
    /// </summary>
    readonly Property<string> outputTextProperty = new Property<string>();

    /// <summary>
    /// Created once and exposed without a setter. Callers add to or clear this same Collection
    /// instead of swapping it, which keeps bound lists attached to it.
    /// </summary>
    readonly Collection<AdminItemAccountData> itemOutputMessage = new Collection<AdminItemAccountData>();

    /// <summary>
    /// Visibility and mode flags. Every panel and search mode is off until code sets its flag true.
    /// </summary>
    readonly Property<bool> isCanChangeResourcesProperty = new Property<bool>();
    readonly Property<bool> isShowLoginPanelProperty = new Property<bool>();
    readonly Property<bool> isShowAccountPanelProperty = new Property<bool>();
    /// <summary>
    /// A float rather than a bool, so the panel can be partly transparent instead of only shown or
    /// hidden. It starts at 0.
    /// </summary>
    readonly Property<float> resourceManagmentPanelAlphaProperty = new Property<float>();
    /// <summary>
    /// The search mode flags are stored independently and nothing here keeps them mutually
    /// exclusive. If only one mode should be active, whoever sets one flag must clear the others.
    /// </summary>
    readonly Property<bool> isSearchPlayerProperty = new Property<bool>();
    readonly Property<bool> isSearchPlayerByIdProperty = new Property<bool>();
    readonly Property<bool> isSearchPlayerByDevidProperty = new Property<bool>();
    readonly Property<bool> isSearchSquadByNameProperty = new Property<bool>();

    /// <summary>
    /// Kept apart from IsShowCurrencyAnalytics. Nothing in this class links the two, so setting one
    /// never changes the other.
    /// </summary>
    readonly Property<bool> isCanShowCurrencyAnalyticsProperty = new Property<bool>();

    readonly Property<bool> isShowCurrencyAnalyticsProperty = new Property<bool>();
    /// <summary>
    /// Four currency toggles, each independent of the others, so any combination can be set,
    /// including none.
    /// </summary>
    readonly Property<bool> isCAMoneyProperty = new Property<bool>();
    readonly Property<bool> isCAMoneyBonusProperty = new Property<bool>();
    readonly Property<bool> isCAGoldProperty = new Property<bool>();
    readonly Property<bool> isCAGoldBonusProperty = new Property<bool>();

    /// <summary>
    /// The date range and filter are raw strings. Nothing here parses or validates them, so
    /// whatever text is entered reaches the reading code unchanged.
    /// </summary>
    readonly Property<string> startDateCAProperty = new Property<string>();
    readonly Property<string> finishDateCAProperty = new Property<string>();
    readonly Property<string> filterDateCAProperty = new Property<string>();

    readonly Property<bool> isPlayerIdLoadedProperty = new Property<bool>();
    readonly Property<bool> isSearchButtonActiveProperty = new Property<bool>();
    /// <summary>
    /// Holds a Unity Color, so a view can bind it straight to a graphic's colour without a
    /// converter. Its default has all four components at zero.
    /// </summary>
    readonly Property<Color> isPlayerOnlineColorProperty = new Property<Color>();

    /// <summary>
    /// Squad search inputs. IsIDSearchSquad is a separate flag, so the name and UUID fields both
    /// keep their text whichever search mode is chosen.
    /// </summary>
    readonly Property<string> squadNameInputProperty = new Property<string>();
    readonly Property<string> squadUUIDInputProperty = new Property<string>();
    readonly Property<bool> isIDSearchSquadProperty = new Property<bool>();

    /// <summary>
    /// Text inputs for squad edits. Each one is a string, including the resource count, so any
    /// number must be parsed by the code that applies the edit.
    /// </summary>
    readonly Property<string> kickPlayerSquadInputProperty = new Property<string>();
    readonly Property<string> changeSquadCommanderInputProperty = new Property<string>();
    readonly Property<string> changeSquadNameInputProperty = new Property<string>();
    readonly Property<string> changeSquadDescInputProperty = new Property<string>();
    readonly Property<string> resourseCountSquadInputProperty = new Property<string>();

    /// <summary>
    /// There is one confirmation flag per edit input above, paired by name. They are plain flags,
    /// so clearing one after its action runs is left to the caller.
    /// </summary>
    readonly Property<bool> isConfirmKickPlayerSquadInputProperty = new Property<bool>();
    readonly Property<bool> isConfirmChangeSquadCommanderInputProperty = new Property<bool>();
    readonly Property<bool> isConfirmChangeSquadNameInputProperty = new Property<bool>();
    readonly Property<bool> isConfirmChangeSquadDescInputProperty = new Property<bool>();
    readonly Property<bool> isConfirmResourseCountSquadInputProperty = new Property<bool>();

    /// <summary>
    /// The getter and setter forward straight to the Property's Value. Every property below follows
    /// the same pattern, with no validation, trimming or null handling.
    /// </summary>
    public string LoginText
    {
        get
        {
            return loginTextProperty.Value;
        }
        set
        {
            loginTextProperty.Value = value;
        }
    }

    public string PasswordText
    {
        get
        {
            return passwordTextProperty.Value;
        }
        set
        {
            passwordTextProperty.Value = value;
        }
    }

    public string IPAddressText
    {
        get
        {
            return ipAddressTextProperty.Value;
        }
        set
        {
            ipAddressTextProperty.Value = value;
        }
    }

    public string PortText
    {
        get
        {
            return portTextProperty.Value;
        }
        set
        {
            portTextProperty.Value = value;
        }
    }

    /// <summary>
    /// Kept apart from PlayerDEVIDText, and nothing here clears one when the other is written.
    /// </summary>
    public string PlayerIDText
    {
        get
        {
            return playerIDTextProperty.Value;
        }
        set
        {
            playerIDTextProperty.Value = value;
        }
    }

    public string PlayerDEVIDText
    {
        get
        {
            return playerDEVIDTextProperty.Value;
        }
        set
        {
            playerDEVIDTextProperty.Value = value;
        }
    }

    public string LoadedPlayerUIDText
    {
        get
        {
            return loadedPlayerUIDTextProperty.Value;
        }
        set
        {
            loadedPlayerUIDTextProperty.Value = value;
        }
    }

    public string OutputText
    {
        get
        {
            return outputTextProperty.Value;
        }
        set
        {
            outputTextProperty.Value = value;
        }
    }

    /// <summary>
    /// This read-only accessor returns the same Collection instance every time.
    /// </summary>
    public Collection<AdminItemAccountData> ItemOutputMessage
    {
        get
        {
            return itemOutputMessage;
        }
    }

    /// <summary>
    /// Starts false, so anything bound to it stays off until code sets it true.
    /// </summary>
    public bool IsCanChangeResources
    {
        get
        {
            return isCanChangeResourcesProperty.Value;
        }
        set
        {
            isCanChangeResourcesProperty.Value = value;
        }
    }

    /// <summary>
    /// IsShowLoginPanel and IsShowAccountPanel are independent. Both panels can be flagged visible
    /// at once unless the caller clears one when setting the other.
    /// </summary>
    public bool IsShowLoginPanel
    {
        get
        {
            return isShowLoginPanelProperty.Value;
        }
        set
        {
            isShowLoginPanelProperty.Value = value;
        }
    }

    public bool IsShowAccountPanel
    {
        get
        {
            return isShowAccountPanelProperty.Value;
        }
        set
        {
            isShowAccountPanelProperty.Value = value;
        }
    }

    public float ResourceManagmentPanelAlpha
    {
        get
        {
            return resourceManagmentPanelAlphaProperty.Value;
        }
        set
        {
            resourceManagmentPanelAlphaProperty.Value = value;
        }
    }

    public bool IsSearchPlayer
    {
        get
        {
            return isSearchPlayerProperty.Value;
        }
        set
        {
            isSearchPlayerProperty.Value = value;
        }
    }

    public bool IsSearchPlayerById
    {
        get
        {
            return isSearchPlayerByIdProperty.Value;
        }
        set
        {
            isSearchPlayerByIdProperty.Value = value;
        }
    }

    public bool IsSearchPlayerByDevid
    {
        get
        {
            return isSearchPlayerByDevidProperty.Value;
        }
        set
        {
            isSearchPlayerByDevidProperty.Value = value;
        }
    }

    public bool IsSearchSquadByName
    {
        get
        {
            return isSearchSquadByNameProperty.Value;
        }
        set
        {
            isSearchSquadByNameProperty.Value = value;
        }
    }

    public bool IsCanShowCurrencyAnalytics
    {
        get
        {
            return isCanShowCurrencyAnalyticsProperty.Value;
        }
        set
        {
            isCanShowCurrencyAnalyticsProperty.Value = value;
        }
    }

    public bool IsShowCurrencyAnalytics
    {
        get
        {
            return isShowCurrencyAnalyticsProperty.Value;
        }
        set
        {
            isShowCurrencyAnalyticsProperty.Value = value;
        }
    }

    public bool IsCAMoney
    {
        get
        {
            return isCAMoneyProperty.Value;
        }
        set
        {
            isCAMoneyProperty.Value = value;
        }
    }

    public bool IsCAMoneyBonus
    {
        get
        {
            return isCAMoneyBonusProperty.Value;
        }
        set
        {
            isCAMoneyBonusProperty.Value = value;
        }
    }

    public bool IsCAGold
    {
        get
        {
            return isCAGoldProperty.Value;
        }
        set
        {
            isCAGoldProperty.Value = value;
        }
    }

    public bool IsCAGoldBonus
    {
        get
        {
            return isCAGoldBonusProperty.Value;
        }
        set
        {
            isCAGoldBonusProperty.Value = value;
        }
    }

    /// <summary>
    /// StartDateCA and FinishDateCA are never compared here, so a finish date earlier than the
    /// start date is stored as given.
    /// </summary>
    public string StartDateCA
    {
        get
        {
            return startDateCAProperty.Value;
        }
        set
        {
            startDateCAProperty.Value = value;
        }
    }

    public string FinishDateCA
    {
        get
        {
            return finishDateCAProperty.Value;
        }
        set
        {
            finishDateCAProperty.Value = value;
        }
    }

    public string FilterDateCA
    {
        get
        {
            return filterDateCAProperty.Value;
        }
        set
        {
            filterDateCAProperty.Value = value;
        }
    }

    /// <summary>
    /// IsPlayerIdLoaded has no link to LoadedPlayerUIDText: writing the UID does not change this
    /// flag, so callers must update both together.
    /// </summary>
    public bool IsPlayerIdLoaded
    {
        get
        {
            return isPlayerIdLoadedProperty.Value;
        }
        set
        {
            isPlayerIdLoadedProperty.Value = value;
        }
    }

    public bool IsSearchButtonActive
    {
        get
        {
            return isSearchButtonActiveProperty.Value;
        }
        set
        {
            isSearchButtonActiveProperty.Value = value;
        }
    }

    public Color IsPlayerOnlineColor
    {
        get
        {
            return isPlayerOnlineColorProperty.Value;
        }
        set
        {
            isPlayerOnlineColorProperty.Value = value;
        }
    }

    public string SquadNameInput
    {
        get
        {
            return squadNameInputProperty.Value;
        }
        set
        {
            squadNameInputProperty.Value = value;
        }
    }

    public string SquadUUIDInput
    {
        get
        {
            return squadUUIDInputProperty.Value;
        }
        set
        {
            squadUUIDInputProperty.Value = value;
        }
    }

    public bool IsIDSearchSquad
    {
        get
        {
            return isIDSearchSquadProperty.Value;
        }
        set
        {
            isIDSearchSquadProperty.Value = value;
        }
    }

    public string KickPlayerSquadInput
    {
        get
        {
            return kickPlayerSquadInputProperty.Value;
        }
        set
        {
            kickPlayerSquadInputProperty.Value = value;
        }
    }

    public string ChangeSquadCommanderInput
    {
        get
        {
            return changeSquadCommanderInputProperty.Value;
        }
        set
        {
            changeSquadCommanderInputProperty.Value = value;
        }
    }

    public string ChangeSquadNameInput
    {
        get
        {
            return changeSquadNameInputProperty.Value;
        }
        set
        {
            changeSquadNameInputProperty.Value = value;
        }
    }

    public string ChangeSquadDescInput
    {
        get
        {
            return changeSquadDescInputProperty.Value;
        }
        set
        {
            changeSquadDescInputProperty.Value = value;
        }
    }

    /// <summary>
    /// A string, not a number. Text such as "abc" or "-5" is stored as is, and turning it into a
    /// count is up to the reader.
    /// </summary>
    public string ResourseCountSquadInput
    {
        get
        {
            return resourseCountSquadInputProperty.Value;
        }
        set
        {
            resourseCountSquadInputProperty.Value = value;
        }
    }

    public bool IsConfirmKickPlayerSquadInput
    {
        get
        {
            return isConfirmKickPlayerSquadInputProperty.Value;
        }
        set
        {
            isConfirmKickPlayerSquadInputProperty.Value = value;
        }
    }

    public bool IsConfirmChangeSquadCommanderInput
    {
        get
        {
            return isConfirmChangeSquadCommanderInputProperty.Value;
        }
        set
        {
            isConfirmChangeSquadCommanderInputProperty.Value = value;
        }
    }

    public bool IsConfirmChangeSquadNameInput
    {
        get
        {
            return isConfirmChangeSquadNameInputProperty.Value;
        }
        set
        {
            isConfirmChangeSquadNameInputProperty.Value = value;
        }
    }

    public bool IsConfirmChangeSquadDescInput
    {
        get
        {
            return isConfirmChangeSquadDescInputProperty.Value;
        }
        set
        {
            isConfirmChangeSquadDescInputProperty.Value = value;
        }
    }

    public bool IsConfirmResourseCountSquadInput
    {
        get
        {
            return isConfirmResourseCountSquadInputProperty.Value;
        }
        set
        {
            isConfirmResourseCountSquadInputProperty.Value = value;
        }
    }
}
