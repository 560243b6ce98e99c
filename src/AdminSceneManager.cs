/*
 * Runs an account admin panel: the operator logs in through the AdminSFSX2Manager singleton, then
 * looks up, loads and edits player accounts and squads, and every outcome is appended to an output
 * list bound to the UI. Start takes the data-bound context and controller from CanvasMain and
 * subscribes to the join and reset events, which OnDestroy removes again. Loading a player stores
 * the key that the credit, debit, reset and wipe calls send, and loading a squad stores the ID
 * that the squad name, description and rating edits require. Server calls are asynchronous with
 * callbacks where a result of 0 means success and any other value is printed as an error code.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;
using UnityEngine.UI;
using Slash.Unity.DataBind.Core.Presentation;
using DG.Tweening;

public class AdminSceneManager : MonoBehaviour 
{
    /// <summary>
    /// Assigned in Awake without any check, so a second instance in the scene replaces the first.
    /// </summary>
    public static AdminSceneManager Instance;
    public GameObject CanvasMain;
    public ScrollRect OutputScoll;
    /// <summary>
    /// Made interactable only after a squad loads successfully, and locked again when a lookup
    /// fails or has no input.
    /// </summary>
    public CanvasGroup PanelSquad;

	/// <summary>
	/// Taken from CanvasMain's ContextHolder in Start, so it is null before Start runs;
	/// SetEnableResourcesManagmentPanel checks for that.
	/// </summary>
	[HideInInspector]
	public AdminUIContext AdminUIContext;

	[HideInInspector]
	public AdminUIController AdminUIController;
    
    /// <summary>
    /// Read from AdminSFSX2Manager.Instance in Start, so that singleton must already exist when
    /// this Start runs.
    /// </summary>
    private AdminSFSX2Manager _netProvider;
    private AdminPanelState _state;

    /// <summary>
    /// Used by OnInputLetterInPlayerID: the search flag stays on up to PLAYER_SID_MIN_SIZE + 1
    /// characters, so 9 characters keeps it on and 10 turns it off.
    /// </summary>
    private const int PLAYER_SID_MIN_SIZE = 8;

    /// <summary>
    /// Running number shown before each account entry in AddAccountMessage; only ClearOutputWindow
    /// sets it back to zero.
    /// </summary>
    private int _outputAccountsCount;
    /// <summary>
    /// Dimmed alpha of the resource panel, used as the tween start when enabling and as the tween
    /// end when disabling.
    /// </summary>
    private float _initResourcesManagmentPanelAlpha = 0.4f;

    /// <summary>
    /// Shown through IsPlayerOnlineColor, depending on the isOnline flag of the loaded account.
    /// </summary>
    private Color _onlineColor = new Color(0f, 0.6549020f, 0.003921569f, 1f);
    private Color _offlineColor = new Color(0.7647059f, 0.11764706f, 0.11764706f, 1f);

    /// <summary>
    /// Key sent to the server for resource changes, reset and wipe; in DEVID mode it is the
    /// account's "id" field, while LoadedPlayerUIDText keeps the platform and devId string that
    /// appears in messages.
    /// </summary>
    private string _loadedPlayerUID = string.Empty;
    /// <summary>
    /// Set from the fetched squad's id; the squad name, description and rating edits do nothing
    /// while it is empty.
    /// </summary>
    private string _loadedSquadID = string.Empty;

    void Awake()
    {
        Instance = this;
        // Set in Awake so the language is in place before any Start reads localized text.
        Localization.InitLanguage("ru");
    }

    void Start () 
    {
        ContextHolder _contextHolder = CanvasMain.GetComponent<ContextHolder>();
        AdminUIContext = (AdminUIContext)_contextHolder.Context;
        // The controller is expected on the same GameObject as the ContextHolder.
        AdminUIController = _contextHolder.GetComponent<AdminUIController>();

        _netProvider = AdminSFSX2Manager.Instance;
        // Subscribed before InitDefaults; both handlers are removed in OnDestroy so the manager's
        // events stop calling into a destroyed object.
        _netProvider.ActionOnJoinAdminRoom += OnSuccessfullyJoinAdminRoom;
        _netProvider.ActionResetAdminConnection += OnResetAdminConnection;

        InitDefaults();
	}

    /// <summary>
    /// Returns the panel to login, dims and locks resource editing, and forgets the loaded player;
    /// it also runs whenever the connection is reset.
    /// </summary>
    private void InitDefaults()
    {
        GoToState(AdminPanelState.LOGIN);
        AdminUIContext.ResourceManagmentPanelAlpha = _initResourcesManagmentPanelAlpha;
        AdminUIContext.IsSearchPlayer = true;
        AdminUIContext.IsCanChangeResources = false;

        AdminUIContext.PlayerIDText = string.Empty;
        AdminUIContext.LoadedPlayerUIDText = string.Empty;

        _loadedPlayerUID = string.Empty;
       
        AdminUIController.OnClearOutputWindow();
    }

    /// <summary>
    /// The state is stored even when the switch has no case for it, in which case the panel flags
    /// stay as they were.
    /// </summary>
    public void GoToState(AdminPanelState newState)
    { 
        _state = newState;
        switch (_state)
        {
            case AdminPanelState.LOGIN:
                AdminUIContext.IsShowAccountPanel = false;
                AdminUIContext.IsShowLoginPanel = true;
                break;
            case AdminPanelState.ACCOUNT_MANAGMENT:
                AdminUIContext.IsShowLoginPanel = false;
                AdminUIContext.IsShowAccountPanel = true;
                // Currency analytics are shown only when the entered server address equals one
                // fixed string, using an exact, case-sensitive comparison with no trimming.
                AdminUIContext.IsCanShowCurrencyAnalytics = AdminUIContext.IPAddressText.Equals("203.0.113.10");
                break;
        }
    }

    /// <summary>
    /// Only starts the connection; the switch to account management happens later, when
    /// ActionOnJoinAdminRoom fires.
    /// </summary>
    public void OnLoggin()
    {
        _netProvider.StartAdminConnect(AdminUIContext.LoginText, AdminUIContext.PasswordText, AdminUIContext.IPAddressText, AdminUIContext.PortText);
    }

    private void OnSuccessfullyJoinAdminRoom()
    {
        GoToState(AdminPanelState.ACCOUNT_MANAGMENT);
    }

    /// <summary>
    /// Lists the accounts found without loading any of them, and only in by-ID mode; in DEVID mode
    /// the method does nothing.
    /// </summary>
    public void OnSearchPlayer()
    {
        if (AdminUIContext.IsSearchPlayerById)
        {
            _netProvider.AdminGetAccount(AdminUIContext.PlayerIDText, (int result, ISFSArray accountsList) =>
            {
                if (result == 0)
                {
                    AddAccountMessage(accountsList);
                }
                else
                {
                    AddMessageOutput(string.Format("Не найден ID: [{0}]. Код ошибки: {1}", AdminUIContext.PlayerIDText, result));
                }
            });
        }
    }

    public void OnLoadPlayer()
    {
        // Builds a key such as ":ABC:42" from dropdown option "abc" and devId "42"; the platform
        // is upper-cased and the key starts with a colon.
        string platformUIDPrefix = string.Format(":{0}:{1}", AdminUIController.PlatformDropdown.options[AdminUIController.PlatformDropdown.value].text.ToUpper(), AdminUIContext.PlayerDEVIDText);
        string fullPlayerId = AdminUIContext.IsSearchPlayerById ? AdminUIContext.PlayerIDText : platformUIDPrefix;


        // Repeat loads are blocked only in by-ID mode; a DEVID load always sends a new request.
        if (AdminUIContext.IsSearchPlayerById && !string.IsNullOrEmpty(AdminUIContext.LoadedPlayerUIDText) && AdminUIContext.LoadedPlayerUIDText == fullPlayerId)
        {
            AddMessageOutput(string.Format("ID: [{0}] уже загружен!", fullPlayerId));
            return;
        }

        _netProvider.AdminGetAccount(fullPlayerId, (int result, ISFSArray accountsList) =>
        {
            if (result == 0)
            {
                string fullPlayerUID = string.Empty;
                // In DEVID mode the accounts are printed so that the server "id" of the last
                // account can be captured for later account calls; in by-ID mode nothing is
                // printed here.
                if (AdminUIContext.IsSearchPlayerByDevid)
                {
                    fullPlayerUID = AddAccountMessage(accountsList);
                    if (string.IsNullOrEmpty(fullPlayerUID))
                    {
                        Debug.LogErrorFormat("OnLoadPlayer. FullUID for devId load is empty!");
                    }
                }

                AddMessageOutput(string.Format("Загружен: [{0}]", fullPlayerId));
                // Resource editing is unlocked on any success, even if the captured UID is empty.
                SetEnableResourcesManagmentPanel(true);

                AdminUIContext.LoadedPlayerUIDText = AdminUIContext.IsSearchPlayerById ? AdminUIContext.PlayerIDText : fullPlayerId;
                _loadedPlayerUID = AdminUIContext.IsSearchPlayerById ? AdminUIContext.PlayerIDText : fullPlayerUID;

                // With several accounts, the colour shows the last one's status; with none, the
                // previous colour stays.
                foreach (ISFSObject dataAccounts in accountsList)
                {
                    bool isOnline = dataAccounts.GetBool("isOnline");
                    AdminUIContext.IsPlayerOnlineColor = isOnline ? _onlineColor : _offlineColor;
                }
            }
            else
            {
                AddMessageOutput(string.Format("Невозможно загрузить ID: [{0}]. Код ошибки: {1}", fullPlayerId, result));
            }
        });
    }

    /// <summary>
    /// The echoed dates come from the context's text fields, but the request sends the numeric
    /// arguments, so the log shows what the fields contain rather than the values sent.
    /// </summary>
    public void OnRequestAnalytics(AnalyticsCurrencyType currencyType, long startDate, long finishDate, long filterDate)
    {
        AddMessageOutput(string.Format("-> Отправлен запрос для валюты: {0}. \n Дата начала: {1} \n Дата конца: {2} \n Дата фильтр: {3} \n Ожидание ответа...",
            currencyType,
            AdminUIContext.StartDateCA,
            AdminUIContext.FinishDateCA, 
            AdminUIContext.FilterDateCA));

        // The currency goes to the server as its enum name, and the callback receives a result
        // code and a float value.
        _netProvider.RequestAnalytics(startDate, finishDate, filterDate, currencyType.ToString(), (int result, float val) =>
        {
            Debug.LogFormat("RequestAnalytics. result: {0}. sum: {1}", result, val);
            if (result == 0)
            {
                AddMessageOutput(string.Format("<- Получен ответ для валюты: {0}. \n Сред. значение: [{1}]", currencyType, val));
            }
            else
            {
                AddMessageOutput(string.Format("Ошибка! Валюта: {0}. Код ошибки: {1}", currencyType, result));
            }
        });
    }

    public void OnInputLetterInPlayerID()
    {
        if (AdminUIContext.PlayerIDText.Length <= PLAYER_SID_MIN_SIZE + 1)
        {
            AdminUIContext.IsSearchPlayer = true;
        }
        else
        {
            AdminUIContext.IsSearchPlayer = false;
        }
    }

    public void OnInputLetterInPlayerDevid(string inputText)
    {
        // Any text in the DEVID field turns the search flag off; clearing the field turns it back
        // on.
        if (inputText.Length < 1)
        {
            AdminUIContext.IsSearchPlayer = true;
        }
        else
        {
            AdminUIContext.IsSearchPlayer = false;
        }
    }

    public void OnClickFullPlayerID(string playerID)
    {
        AdminUIContext.PlayerIDText = playerID;
    }

    /// <summary>
    /// Expects at least three colon-separated parts, as in ":ABC:42" giving "", "ABC", "42"; with
    /// fewer parts the index throws.
    /// </summary>
    public void OnClickFullPlayerDEVID(string playerDEVID)
    {
        string[] playerDevIdShots = playerDEVID.Split(':');
        AdminUIContext.PlayerDEVIDText = playerDevIdShots[2];

        // Selects the first option whose text exactly matches the platform part; if nothing
        // matches, the dropdown keeps its current value.
        for (int i = 0; i < AdminUIController.PlatformDropdown.options.Count; i++)
        {
            Dropdown.OptionData option = AdminUIController.PlatformDropdown.options[i];
            if (option.text.Equals(playerDevIdShots[1]))
            {
                AdminUIController.PlatformDropdown.value = i;
                break;
            }
        }
    }

    /// <summary>
    /// Adds a plain text entry and refreshes the view right away so the new line is shown.
    /// </summary>
    public void AddMessageOutput(string message)
    {
        AdminItemAccountData usualMessage = new AdminItemAccountData()
        {
            IsUsualMessage = true,
            TextPlayerInfo = message
        };

        AdminUIContext.ItemOutputMessage.Add(usualMessage);

        AdminUIController.RefreshOutputWindow();
    }

    /// <summary>
    /// Turns each account object into a numbered entry whose fields are written as text, then
    /// refreshes once; it returns the "id" of the last account, or an empty string for an empty
    /// array.
    /// </summary>
    public string AddAccountMessage(ISFSArray players)
    {
        Debug.LogFormat("AddAccountMessage. playersCount: {0}", players.Count);

        string strFullUID = string.Empty;
        foreach (ISFSObject json in players)
        {
            _outputAccountsCount++;

            string textJson = string.Empty;
            List<string> dataKeys = new List<string>(json.GetKeys());
            // Sorting the keys prints the fields in alphabetical order, so every entry has the
            // same layout.
            dataKeys.Sort();
            strFullUID = json.GetUtfString("id");
            AdminItemAccountData usualMessage = new AdminItemAccountData()
            {
                PlayerIdName = string.Format("{0}. Player {1}:", _outputAccountsCount, AdminUIContext.IsSearchPlayerById ? "ID" : "DEVID"),
                IsUsualMessage = false,
                PlayerId = AdminUIContext.IsSearchPlayerById ? strFullUID : json.GetUtfString("devId"),
                FullPlayerUID = strFullUID,
            };
                
            // Collects the text in chunks, and each chunk becomes its own input-field item on the
            // entry.
            InputFieldCountextData infd = new InputFieldCountextData();

            foreach (string _data in dataKeys)
            {
                // Top-level arrays are expanded line by line; any other field is written as "key:
                // value".
                if (json.GetData(_data).Type == (int)SFSDataType.SFS_ARRAY)
                {
                    SFSArray sfsArray = (SFSArray)json.GetData(_data).Data;
                    textJson += _data + ": \n";

                    // Elements of "unlocks" are read as strings; elements of every other array are
                    // read as SFSObject, and the foreach casts each one to that type.
                    if (_data.Equals("unlocks"))
                    {
                        foreach (string dataHero in sfsArray)
                        {
                            textJson += "\t" + dataHero + ": \n";
                        }
                    }
                    else
                    {
                        foreach (SFSObject dataHero in sfsArray)
                        {
                            foreach (string keys in dataHero.GetKeys())
                            {
                                // Arrays nested one level down print each element on its own line,
                                // indented with two tabs.
                                if (dataHero.GetData(keys).Type == (int)SFSDataType.SFS_ARRAY)
                                {
                                    SFSArray parseCheck = (SFSArray)dataHero.GetData(keys).Data;
                                    textJson += "\t" + keys + ": \n";
                                    for (int i = 0; i < parseCheck.Size(); i++)
                                    {
                                        object element = parseCheck.GetElementAt(i);
                                        textJson += "\t\t" + element.ToString() + "\n";
                                    }

                                }
                                else
                                {
                                    textJson += "\t" + keys + ": " + dataHero.GetData(keys).Data.ToString() + "\n";
                                    // The size check runs only after a nested scalar line, so a
                                    // chunk can go past 15000 characters by that one line: at
                                    // 14990 characters, adding 30 gives 15020 and the chunk is
                                    // closed.
                                    if (textJson.Length > 15000)
                                    {
                                        infd.TextOutput = string.Format("{0}", textJson);
                                        usualMessage.InputFieldsItems.Add(infd);
                                        infd = new InputFieldCountextData();
                                        textJson = string.Empty;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    textJson += _data + ": " + json.GetData(_data).Data.ToString() + "\n";
                }
            }

            // The remaining text becomes the last chunk, even when it is empty.
            infd.TextOutput = string.Format("{0}", textJson);
            usualMessage.InputFieldsItems.Add(infd);
            AdminUIContext.ItemOutputMessage.Add(usualMessage);
            Canvas.ForceUpdateCanvases();
        }
        
        AdminUIController.RefreshOutputWindow();

        return strFullUID;
    }

    /// <summary>
    /// Only builds the text; the caller adds it to the output. Avatar ids are joined with "; ", and
    /// each member block starts with a separator line.
    /// </summary>
    public string AddMessageSquad(SquadData data, List<SquadUserData> players)
    {
        string textJson = string.Empty;

        textJson += "id: " + data.id + "\n";
        textJson += "name: " + data.name + "\n";
        textJson += "type: " + data.type + "\n";
        textJson += "members: " + data.members + "\n";
        textJson += "capacity: " + data.capacity + "\n";
        textJson += "description: " + data.description + "\n";
        textJson += "avatar: " + data.avatar + "\n";
        textJson += "skillRating: " + data.skillRating + "\n";

        textJson += "avatars: ";
        foreach (AvatarsDeserializeData avatar in data.avatars)
        {
            textJson += avatar.id + "; ";
        }
        textJson += "\n";


        textJson += "weekPoints: " + data.weekPoints + "\n";
        textJson += "totalPoints: " + data.totalPoints + "\n";

        
        foreach (SquadUserData plauer in players)
        {
            textJson += "---info member---" + "\n";
            textJson += "id: " + plauer.id + "\n";
            textJson += "name: " + plauer.name + "\n";
            textJson += "uid: " + plauer.uid + "\n";
            textJson += "rank: " + plauer.rank + "\n";

            textJson += "avatar: " + plauer.avatar + "\n";
            textJson += "banner: " + plauer.banner + "\n";
            textJson += "points: " + plauer.points + "\n";
            textJson += "online: " + plauer.online + "\n";
            textJson += "weekPoints: " + plauer.weekPoints + "\n";
            textJson += "totalPoints: " + plauer.totalPoints + "\n";
            textJson += "version: " + plauer.version + "\n";
        }

        return textJson;
    }

    public void SetEnableResourcesManagmentPanel(bool isEnable)
    {
        // Returns quietly if it is called before Start has taken the context.
        if (AdminUIContext == null)
            return;
        if (isEnable)
        {
            AdminUIContext.IsCanChangeResources = true;
            // Fades from the dimmed alpha to 1 over 0.5 s; disabling fades back over 1 s.
            DOVirtual.Float(_initResourcesManagmentPanelAlpha, 1f, 0.5f, (float valueUpdate) => { AdminUIContext.ResourceManagmentPanelAlpha = valueUpdate; });
        }
        else
        {
            AdminUIContext.IsCanChangeResources = false;
            DOVirtual.Float(1f, _initResourcesManagmentPanelAlpha, 1f, (float valueUpdate) => { AdminUIContext.ResourceManagmentPanelAlpha = valueUpdate; });
        }
    }

    #region =================== ACCOUNT MANAGMENT ===================
    /// <summary>
    /// Amounts of zero or less are ignored without a message; the amount is sent as a positive
    /// delta.
    /// </summary>
    public void CreditResource(ManagedCurrencyType currency, int value)
    {
        if (value <= 0)
        { 
            return; 
        }

        _netProvider.AdminChangeResource(_loadedPlayerUID, GetServerCurrency(currency), value, (int result) =>
        {
            if (result == 0)
            {
                AddMessageOutput(string.Format("Зачислено {0} {1} для ID: [{2}]", value, AdminUIController.GetCurrencyName(currency), AdminUIContext.LoadedPlayerUIDText));
            }
            else
            {
                AddMessageOutput(string.Format("Неудалось зачислить {0} {1} для ID: [{2}]. Код ошибки: {3}", value, AdminUIController.GetCurrencyName(currency), AdminUIContext.LoadedPlayerUIDText, result));
            }
        });
    }

    public void DebitResource(ManagedCurrencyType currency, int value)
    {
        if (value <= 0)
        {
            return;
        }

        // The same server call as in CreditResource, with the amount negated so the server
        // subtracts it.
        _netProvider.AdminChangeResource(_loadedPlayerUID, GetServerCurrency(currency), -value, (int result) =>
        {
            if (result == 0)
            {
                AddMessageOutput(string.Format("Cнято {0} {1} с ID: [{2}]", value, AdminUIController.GetCurrencyName(currency), AdminUIContext.LoadedPlayerUIDText));
            }
            else
            {
                AddMessageOutput(string.Format("Неудалось cнять {0} {1} с ID: [{2}]. Код ошибки: {3}", value, AdminUIController.GetCurrencyName(currency), AdminUIContext.LoadedPlayerUIDText, result));
            }
        });
    }

    /// <summary>
    /// Maps the panel's currency types to the server's resource keys; a type with no case is logged
    /// and gives an empty string.
    /// </summary>
    private string GetServerCurrency(ManagedCurrencyType managedCurrency)
    {
        string result = string.Empty;

        switch (managedCurrency)
        {
            case ManagedCurrencyType.DOLLARS:
                result = "money";
                break;
            case ManagedCurrencyType.GOLD:
                result = "real";
                break;
            case ManagedCurrencyType.TICKETS:
                result = "token";
                break;
            case ManagedCurrencyType.POINTS:
                result = "point";
                break;
            case ManagedCurrencyType.RATING:
                result = "rating";
                break;
            default:
                Debug.LogError("На найден тип управляемых ресурсов для сервера " + managedCurrency);
                break;
        }

        return result;
    }

    private void OnResetAdminConnection()
    {
        InitDefaults();
    }

    /// <summary>
    /// Restarts account numbering at 1; the output list itself is not touched here.
    /// </summary>
    public void ClearOutputWindow()
    {
        _outputAccountsCount = 0;
    }

    /// <summary>
    /// Sends _loadedPlayerUID, while the messages show LoadedPlayerUIDText.
    /// </summary>
    public void ResetPlayer()
    {
        _netProvider.AdminResetAccount(_loadedPlayerUID, (int result) =>
        {
            if (result == 0)
            {
                AddMessageOutput(string.Format("Аккаунт с ID: [{0}] сброшен!", AdminUIContext.LoadedPlayerUIDText));
            }
            else
            {
                AddMessageOutput(string.Format("Не удалось сбросить аккаунт [{0}]. Код ошибки: {1}", AdminUIContext.LoadedPlayerUIDText, result));
            }
        });
    }

    public void WipePlayer()
    {
        _netProvider.AdminWipeAccount(_loadedPlayerUID, (int result) =>
        {
            if (result == 0)
            {
                AddMessageOutput(string.Format("Аккаунт с ID: [{0}] удален!", AdminUIContext.LoadedPlayerUIDText));
            }
            else
            {
                AddMessageOutput(string.Format("Не удалось удалить аккаунт [{0}]. Код ошибки: {1}", AdminUIContext.LoadedPlayerUIDText, result));
            }
        });
    }

    /// <summary>
    /// Only one search field is used, chosen by IsIDSearchSquad; if that field is empty, no request
    /// is sent and the squad selection is cleared.
    /// </summary>
    public void GetSquad()
    {
        string idSquad = AdminUIContext.IsIDSearchSquad ? AdminUIContext.SquadUUIDInput : string.Empty;
        string nameSquad = !AdminUIContext.IsIDSearchSquad ? AdminUIContext.SquadNameInput : string.Empty;

        if (!string.IsNullOrEmpty(idSquad) || !string.IsNullOrEmpty(nameSquad))
        {
            _netProvider.AdminGetSquad(idSquad, nameSquad, ShowResultGetSquad);
        }
        else
        {
            _loadedSquadID = string.Empty;
            PanelSquad.interactable = false;
        }
    }

    private void ShowResultGetSquad(int result, SquadData data, List<SquadUserData> players)
    {
        // Success needs a result of 0 and both data and players to be non-null; anything else
        // clears the selection and locks the squad panel.
        if (result == 0 && data != null && players != null)
        {
            _loadedSquadID = data.id;
            PanelSquad.interactable = true;
            var squadItem = new AdminItemAccountData() {
                TextPlayerInfo = AddMessageSquad(data, players)
            };
            AdminUIContext.ItemOutputMessage.Add(squadItem);
        }
        else
        {
            string textError = string.Format("Не удалось загрузить отряд. Код ошибки: {0}", result);
            _loadedSquadID = string.Empty;
            PanelSquad.interactable = false;

            AddMessageOutput(textError);
        }
    }

    public void KickSquadPlayer()
    {
        Debug.LogError("KickSquadPlayer");
        // Sends only the typed player ID; this call does not use _loadedSquadID.
        string playerID = AdminUIContext.KickPlayerSquadInput;
        if (!string.IsNullOrEmpty(playerID))
        {
            _netProvider.AdminKickSquadPlayer(playerID, ShowResultKickSquadPlayer);
        }
    }

    private void ShowResultKickSquadPlayer(int result)
    {
        // The confirm flag is cleared either way, but the input is cleared only on success, so a
        // failed value stays in the field for another attempt.
        AdminUIContext.IsConfirmKickPlayerSquadInput = false;
        if (result == 0)
        {
            AddMessageOutput("Игрок исключен: " + AdminUIContext.KickPlayerSquadInput);
            AdminUIContext.KickPlayerSquadInput = string.Empty;
        }
        else
        {
            string textError = string.Format("Не удалось исключить игрока: {0}\nКод ошибки: {1}", AdminUIContext.KickPlayerSquadInput, result);
            AddMessageOutput(textError);
        }
    }

    public void ChangeSquadCommander()
    {
        string playerID = AdminUIContext.ChangeSquadCommanderInput;
        if (!string.IsNullOrEmpty(playerID))
        {
            _netProvider.AdminChangeSquadCommander(playerID, ShowResultChangeSquadCommander);
        }
    }

    private void ShowResultChangeSquadCommander(int result)
    {
        // Clears the confirm flag either way, and clears the input only on success.
        AdminUIContext.IsConfirmChangeSquadCommanderInput = false;
        if (result == 0)
        {
            AddMessageOutput("Игрок назначен командиром: " + AdminUIContext.ChangeSquadCommanderInput);
            AdminUIContext.ChangeSquadCommanderInput = string.Empty;
        }
        else
        {
            string textError = string.Format("Не удалось назначить командиром: {0}\nКод ошибки: {1}", AdminUIContext.ChangeSquadCommanderInput, result);
            AddMessageOutput(textError);
        }
    }

    public void ChangeSquadName()
    {
        string newName = AdminUIContext.ChangeSquadNameInput;
        // Sends nothing, and shows no message, unless a squad is loaded, the name is not empty,
        // and Utils.ValidationsName accepts it with bounds 3 and 10.
        if (!string.IsNullOrEmpty(_loadedSquadID) && !string.IsNullOrEmpty(newName) && Utils.ValidationsName(newName, 3, 10))
        {
            _netProvider.AdminChangeSquadName(_loadedSquadID, newName, ShowResultChangeSquadName);
        }
    }

    private void ShowResultChangeSquadName(int result)
    {
        AdminUIContext.IsConfirmChangeSquadNameInput = false;
        if (result == 0)
        {
            AddMessageOutput("Имя изменено на: " + AdminUIContext.ChangeSquadNameInput);
            AdminUIContext.ChangeSquadNameInput = string.Empty;
        }
        else
        {
            string textError = string.Format("Не удалось изменить имя на: {0}\nКод ошибки: {1}", AdminUIContext.ChangeSquadNameInput, result);
            AddMessageOutput(textError);
        }
    }

    public void ChangeSquadDesc()
    {
        string newDesc = AdminUIContext.ChangeSquadDescInput;
        // Same rules as the name change, using Utils.ValidationsSquadSlogan with bounds 3 and 40.
        if (!string.IsNullOrEmpty(_loadedSquadID) && !string.IsNullOrEmpty(newDesc) && Utils.ValidationsSquadSlogan(newDesc, 3, 40))
        {
            _netProvider.AdminChangeSquadDesc(_loadedSquadID, newDesc, ShowResultChangeSquadDesc);
        }
    }

    private void ShowResultChangeSquadDesc(int result)
    {
        AdminUIContext.IsConfirmChangeSquadDescInput = false;
        if (result == 0)
        {
            AddMessageOutput("Девиз изменен на: " + AdminUIContext.ChangeSquadDescInput);
            AdminUIContext.ChangeSquadDescInput = string.Empty;
        }
        else
        {
            string textError = string.Format("Не удалось изменить девиз на: {0}\nКод ошибки: {1}", AdminUIContext.ChangeSquadDescInput, result);
            AddMessageOutput(textError);
        }
    }

    public void ChangeSquadResource()
    {
        string type = "rating";
        int val = 0;
        // Always changes "rating"; text that does not parse leaves val at 0, and a 0 is never
        // sent, while "-5" sends -5.
        int.TryParse(AdminUIContext.ResourseCountSquadInput, out val);
        if (!string.IsNullOrEmpty(_loadedSquadID) && val != 0)
        {
            _netProvider.AdminChangeSquadResource(_loadedSquadID, type, val, ShowResultChangeSquadResource);
        }
    }

    private void ShowResultChangeSquadResource(int result)
    {
        // The confirm flag is cleared either way; the input is cleared only on success.
        AdminUIContext.IsConfirmResourseCountSquadInput = false;
        if (result == 0)
        {
            AddMessageOutput("Рейтинг изменен на: " + AdminUIContext.ResourseCountSquadInput);
            AdminUIContext.ResourseCountSquadInput = string.Empty;
        }
        else
        {
            string textError = string.Format("Не удалось изменить рейтинг на: {0}\nКод ошибки: {1}", AdminUIContext.ResourseCountSquadInput, result);
            AddMessageOutput(textError);
        }
    }
    #endregion

    private void OnDestroy()
    {
        _netProvider.ActionOnJoinAdminRoom -= OnSuccessfullyJoinAdminRoom;
        _netProvider.ActionResetAdminConnection -= OnResetAdminConnection;
    }
}
