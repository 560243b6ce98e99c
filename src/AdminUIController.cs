/*
 * Drives an admin panel's UI: Unity UI events call the public handlers here, which either set
 * flags and text on a data-bound AdminUIContext or forward the request to the AdminSceneManager
 * singleton. Start must run first, because it fetches the context that nearly every other method
 * uses. GoToManagmentState switches between the search and analytics views by clearing every view
 * flag and setting only the chosen one, then records the choice in _currentState. Currency
 * analytics turns day.month.year text from the context into Unix-epoch milliseconds before
 * requesting data. Credit, debit and wipe actions open a dialog, and only its confirm callback
 * performs the call.
 */
using System;
using DG.Tweening;
using Slash.Unity.DataBind.Core.Presentation;
using UnityEngine;
using UnityEngine.UI;

public class AdminUIController : MonoBehaviour
{
    public Dropdown PlatformDropdown;

    // PRIVATE MEMBERS: 

    private AdminUIContext _adminContext;

    /// <summary>
    /// Last date text accepted by OnInputCurrencyAnalyticsDate. There is one field for every
    /// InputField wired to that handler, and it is compared with the new text to tell typing from
    /// deleting.
    /// </summary>
    private string _lastDateText = string.Empty;

    /// <summary>
    /// Active view. It starts at the enum's default value and is changed only at the end of
    /// GoToManagmentState.
    /// </summary>
    private ManagmentState _currentState;

    // MONO BEHAVIOUR: 

    // Use this for initialization
    private void Start()
    {
        // The ContextHolder must sit on this same GameObject and hold an AdminUIContext, otherwise
        // the cast throws and _adminContext stays null for every later handler.
        var contextHolder = GetComponent<ContextHolder>();
        _adminContext = (AdminUIContext) contextHolder.Context;

        // Start app from searcing by ID
        GoToManagmentState(ManagmentState.SearchPlayerId);
    }

    // PUBLIC METHODS: 

    // PRAVAY PANEL: 

    // UBTTON POINTS: 

    public void ToggleSearchID(bool isOn)
    {
        // Only the on event acts and off events are ignored, so the view changes through whichever
        // toggle turned on. The other three view toggles follow the same pattern.
        if (isOn)
            GoToManagmentState(ManagmentState.SearchPlayerId);
    }

    public void ToggleSearchDEVID(bool isOn)
    {
        if (isOn)
            GoToManagmentState(ManagmentState.SearchPlayerDevId);
    }

    public void ToggleSearchSquad(bool isOn)
    {
        if (isOn)
            GoToManagmentState(ManagmentState.SearchSquad);
    }

    public void ToggleCurrencyAnalytics(bool isOn)
    {
        if (isOn)
            GoToManagmentState(ManagmentState.CurrencyAnalytics);
    }

    // CURRENCY CHOOSES: 

    public void ToggleCAMoney(bool isOn)
    {
        if (isOn)
        {
            // After any on event exactly one of the four currency flags is true. The three
            // handlers below set the same flags in the same way.
            _adminContext.IsCAMoney = true;
            _adminContext.IsCAMoneyBonus = false;
            _adminContext.IsCAGold = false;
            _adminContext.IsCAGoldBonus = false;
        }
    }

    public void ToggleCAMoneyBonus(bool isOn)
    {
        if (isOn)
        {
            _adminContext.IsCAMoney = false;
            _adminContext.IsCAMoneyBonus = true;
            _adminContext.IsCAGold = false;
            _adminContext.IsCAGoldBonus = false;
        }
    }

    public void ToggleCAGold(bool isOn)
    {
        if (isOn)
        {
            _adminContext.IsCAMoney = false;
            _adminContext.IsCAMoneyBonus = false;
            _adminContext.IsCAGold = true;
            _adminContext.IsCAGoldBonus = false;
        }
    }

    public void ToggleCAGoldBonus(bool isOn)
    {
        if (isOn)
        {
            _adminContext.IsCAMoney = false;
            _adminContext.IsCAMoneyBonus = false;
            _adminContext.IsCAGold = false;
            _adminContext.IsCAGoldBonus = true;
        }
    }

    // PLAYER MANAGMENT: 

    public void ButtonLoggin()
    {
        AdminSceneManager.Instance.OnLoggin();
    }

    public void InputPlayerIdEvent()
    {
        AdminSceneManager.Instance.OnInputLetterInPlayerID();
    }

    public void InputPlayerDevidEvent(string inputText)
    {
        AdminSceneManager.Instance.OnInputLetterInPlayerDevid(inputText);
    }

    public void ButtonSearchPlayerID()
    {
        AdminSceneManager.Instance.OnSearchPlayer();
    }

    public void ButtonLoadPlayerID()
    {
        AdminSceneManager.Instance.OnLoadPlayer();
    }

    // CURRENCY ANALYTICS: 

    /// <summary>
    /// Request currency analytics depend on user input parameters
    /// </summary>
    public void ButtonRequestAnalytics()
    {
        // Maps the exclusive flags to the enum by value: money gives 0, gold gives 1, money bonus
        // gives 2, and gold bonus, or no flag set, gives 3.
        var currencyType = (AnalyticsCurrencyType)
            (_adminContext.IsCAMoney ? 0 : _adminContext.IsCAMoneyBonus ? 2 :
                _adminContext.IsCAGold ? 1 : 3);

        var firstDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        // Each date must have exactly three dot-separated parts in day.month.year order. Only the
        // part count is checked before parsing.
        var startDateData = _adminContext.StartDateCA.Split('.');
        var finishDateData = _adminContext.FinishDateCA.Split('.');
        var filterDateData = _adminContext.FilterDateCA.Split('.');

        // A non-numeric part makes int.Parse throw, and an impossible day or month makes the
        // DateTime constructor throw, so neither case reaches these logged returns.
        if (startDateData.Length != 3)
        {
            Debug.LogErrorFormat("ButtonRequestAnalytics. Wrong format for start date");
            return;
        }

        if (finishDateData.Length != 3)
        {
            Debug.LogErrorFormat("ButtonRequestAnalytics. Wrong format for finish date");
            return;
        }

        if (filterDateData.Length != 3)
        {
            Debug.LogErrorFormat("ButtonRequestAnalytics. Wrong format for filter date");
            return;
        }

        // Index 2 is the year, 1 the month and 0 the day. The time is midnight UTC, so each value
        // is a whole number of days after the epoch.
        var startDate = new DateTime(int.Parse(startDateData[2]), int.Parse(startDateData[1]),
            int.Parse(startDateData[0]), 0, 0, 0, DateTimeKind.Utc);

        var finishDate = new DateTime(int.Parse(finishDateData[2]), int.Parse(finishDateData[1]),
            int.Parse(finishDateData[0]), 0, 0, 0, DateTimeKind.Utc);

        var filterDate = new DateTime(int.Parse(filterDateData[2]), int.Parse(filterDateData[1]),
            int.Parse(filterDateData[0]), 0, 0, 0, DateTimeKind.Utc);


        // Each day past the epoch adds 86,400,000 ms. The cast to long drops nothing, since whole
        // days give integral milliseconds.
        var startDateMilisec = (long) (startDate - firstDate).TotalMilliseconds;
        var finishDateMilisec = (long) (finishDate - firstDate).TotalMilliseconds;
        var filterDateMilisec = (long) (filterDate - firstDate).TotalMilliseconds;

        // Equal start and finish dates pass. The filter date is not compared with either one.
        if (startDate > finishDate)
        {
            Debug.LogErrorFormat("Start date is bigger than finish date!");
            return;
        }

        Debug.LogFormat("startDate: {0}. \n finishDate: {1}. \n filterDate: {2}.", startDateMilisec,
            finishDateMilisec, filterDateMilisec);
        AdminSceneManager.Instance.OnRequestAnalytics(currencyType, startDateMilisec, finishDateMilisec,
            filterDateMilisec);
    }

    public void OnInputCurrencyAnalyticsDate(InputField inputField)
    {
        // Nothing is formatted or remembered when the field is empty, ends with a dot, or already
        // has two dots. Because of this, _lastDateText keeps the last formatted text.
        if (inputField.text.Length == 0 || (inputField.text.Length >= 1 && inputField.text[inputField.text.Length - 1].Equals('.')) ||
            inputField.text.Split('.').Length >= 3)
            return;

        // A dot is appended only while the text grows. For example, typing "12" becomes "12." and
        // "12.34" becomes "12.34.". Backspacing "12.34." to "12.34" compares 6 with 5 and adds no
        // dot back.
        if (_lastDateText.Length <= inputField.text.Length)
        {
            if (inputField.text.Length == 2 || inputField.text.Length == 5)
            {
                inputField.text = string.Format("{0}.", inputField.text);
                inputField.ForceLabelUpdate();
                inputField.MoveTextEnd(false);
            }
        }

        // Remembers the accepted text so the next call can tell whether the user is deleting.
        _lastDateText = inputField.text;
    }

    // OUTPUT WINDOW: 

    public void AddMessageOutput(string message)
    {
        AdminSceneManager.Instance.AddMessageOutput(message);
    }


    // RESOURCE MANAGMENT: 

    public void ButtonCreditDollars()
    {
        Credit(ManagedCurrencyType.DOLLARS);
    }

    public void ButtonDebitDollars()
    {
        Debit(ManagedCurrencyType.DOLLARS);
    }

    public void ButtonCreditGold()
    {
        Credit(ManagedCurrencyType.GOLD);
    }

    public void ButtonDebitGold()
    {
        Debit(ManagedCurrencyType.GOLD);
    }

    public void ButtonCreditTickets()
    {
        Credit(ManagedCurrencyType.TICKETS);
    }

    public void ButtonDebitTickets()
    {
        Debit(ManagedCurrencyType.TICKETS);
    }

    public void ButtonCreditPoints()
    {
        Credit(ManagedCurrencyType.POINTS);
    }

    public void ButtonDebitPoints()
    {
        Debit(ManagedCurrencyType.POINTS);
    }

    public void ButtonCreditRating()
    {
        Credit(ManagedCurrencyType.RATING);
    }

    public void ButtonDebitRating()
    {
        Debit(ManagedCurrencyType.RATING);
    }

    // MIDDLE PANEL: 

    public void ButtonResetPlayer()
    {
        AdminSceneManager.Instance.ResetPlayer();
    }

    public void ButtonWipePlayer()
    {
        // WipePlayer runs only from the confirm callback. The cancel callback does nothing.
        MsgInfo.Open("Внимание! Удаление аккаунта!", "Учетная запись этого пользователя будет полность удалена. Купленные предметы за реальные деньги будут утрачены! \nОтветстенность за данное действие будет лежать на тебе.", () =>
            {
                AdminSceneManager.Instance.WipePlayer();
            }, () => { }, string.Empty);
        
    }

    // PRIVATE METHODS: 

    private void GoToManagmentState(ManagmentState state)
    {
        // Selecting the view that is already active returns here, so none of the resets below run
        // again.
        if(_currentState == state)
            return;
        
        // Hide all parts  
        if(_adminContext.IsShowCurrencyAnalytics) 
            _adminContext.IsShowCurrencyAnalytics = false;
        if(_adminContext.IsSearchPlayerByDevid) 
            _adminContext.IsSearchPlayerByDevid = false;
        if(_adminContext.IsSearchSquadByName) 
            _adminContext.IsSearchSquadByName = false;
        if(_adminContext.IsSearchPlayerById) 
            _adminContext.IsSearchPlayerById = false;
        // Every view flag is cleared before the switch, so a state with no case below leaves all
        // views hidden.
        _adminContext.IsSearchPlayer = false;

        // Show only supplied managment state
        switch (state)
        {
            case ManagmentState.CurrencyAnalytics:
                // Entering analytics always resets the currency choice to money, matching what
                // ToggleCAMoney sets.
                _adminContext.IsCAMoney = true;
                _adminContext.IsCAGold = false;
                _adminContext.IsCAMoneyBonus = false;
                _adminContext.IsCAGoldBonus = false;
                _adminContext.IsShowCurrencyAnalytics = true;
                           
                break;
            case ManagmentState.SearchPlayerDevId:
                _adminContext.IsSearchPlayerByDevid = true;
                _adminContext.IsSearchPlayer = true;
                _adminContext.IsSearchButtonActive = false;
                _adminContext.LoadedPlayerUIDText = string.Empty;
                // These two lines leave the text unchanged but write the property twice, first
                // with a trailing dash. A null value ends up as an empty string, since Format
                // renders null as empty.
                _adminContext.PlayerDEVIDText = string.Format("{0}-", _adminContext.PlayerDEVIDText);
                _adminContext.PlayerDEVIDText = _adminContext.PlayerDEVIDText.Remove(_adminContext.PlayerDEVIDText.Length - 1);
                AdminSceneManager.Instance.SetEnableResourcesManagmentPanel(false);
                break;
            case ManagmentState.SearchPlayerId:
                _adminContext.IsSearchPlayerById = true;
                _adminContext.IsSearchButtonActive = true;
                _adminContext.IsSearchPlayer = true;
                _adminContext.LoadedPlayerUIDText = string.Empty;
                _adminContext.PlayerIDText = string.Format("{0}-", _adminContext.PlayerIDText);
                _adminContext.PlayerIDText = _adminContext.PlayerIDText.Remove(_adminContext.PlayerIDText.Length - 1);
                AdminSceneManager.Instance.SetEnableResourcesManagmentPanel(false);
                break;
            case ManagmentState.SearchSquad:
                // The squad view only sets its own flag. It does not touch the search button, the
                // loaded player text or the resources panel.
                _adminContext.IsSearchSquadByName = true;
                break;
        }

        _currentState = state;
    }

    private void Credit(ManagedCurrencyType currencyType)
    {
        // The dialog title is the action word followed by GetCurrencyName's text. The confirm
        // callback passes the dialog's value on with the same currency type.
        MsgAdminChangeResource.Open(string.Format("{0} {1}", "Зачисление", GetCurrencyName(currencyType)), string.Empty, (val) =>
        {
            AdminSceneManager.Instance.CreditResource(currencyType, val);
        }, () => { });
    }

    private void Debit(ManagedCurrencyType currencyType)
    {
        MsgAdminChangeResource.Open(string.Format("{0} {1}", "Списание", GetCurrencyName(currencyType)), string.Empty, (val) =>
        {
            AdminSceneManager.Instance.DebitResource(currencyType, val);
        }, () => { });
    }

    public string GetCurrencyName(ManagedCurrencyType currencyType)
    {
        var currencyDescription = string.Empty;
        switch (currencyType)
        {
            case ManagedCurrencyType.DOLLARS:
                currencyDescription = "долларов";
                break;
            case ManagedCurrencyType.GOLD:
                currencyDescription = "золота";
                break;
            case ManagedCurrencyType.TICKETS:
                currencyDescription = "жетонов";
                break;
            case ManagedCurrencyType.POINTS:
                currencyDescription = "очков";
                break;
            case ManagedCurrencyType.RATING:
                currencyDescription = "рейтинга";
                break;
            default:
                // An unhandled enum value still yields a title: a marker followed by the value's
                // name.
                currencyDescription = "!не найдено! " + currencyType;
                break;
        }

        return currencyDescription;
    }

    public void OnClearOutputWindow()
    {
        // Clears the bound message list here and then the manager's own output window.
        _adminContext.ItemOutputMessage.Clear();
        AdminSceneManager.Instance.ClearOutputWindow();
    }

    /// <summary>
    /// A verticalNormalizedPosition of 0 is the bottom of the ScrollRect. The true argument runs
    /// the delay on unscaled time, so it still fires when Time.timeScale is 0.
    /// </summary>
    public void RefreshOutputWindow()
    {
        // Delay on 0.1 sec. is trick from https://forum.unity.com/threads/scrollrect-that-automatically-scrolls-to-the-bottom.588926/
        DOVirtual.DelayedCall(0.1f, () => AdminSceneManager.Instance.OutputScoll.verticalNormalizedPosition = 0f, true);
    }

    public void OnFillPlayerIDWithLoadedID()
    {
        // Copies the loaded player's UID into the search field. SearchPlayerId and
        // SearchPlayerDevId both clear that UID text on entry.
        _adminContext.PlayerIDText = _adminContext.LoadedPlayerUIDText;
    }

    public void KickSquadPlayer(bool isConfirm)
    {
        // This handler and the four below only store the toggle state on the context, and the
        // bound UI reads it from there.
        _adminContext.IsConfirmKickPlayerSquadInput = isConfirm;
    }

    public void ChangeSquadCommander(bool isConfirm)
    {
        _adminContext.IsConfirmChangeSquadCommanderInput = isConfirm;
    }

    public void ChangeSquadName(bool isConfirm)
    {
        _adminContext.IsConfirmChangeSquadNameInput = isConfirm;
    }

    public void ChangeSquadDesc(bool isConfirm)
    {
        _adminContext.IsConfirmChangeSquadDescInput = isConfirm;
    }

    public void ChangeSquadResource(bool isConfirm)
    {
        _adminContext.IsConfirmResourseCountSquadInput = isConfirm;
    }
}
