/*
 * Keeps one scene-wide controller that queues modal windows and shows them one at a time over a
 * dimmed backdrop. AddWindow records each request as a ModaleWindowData and either queues it,
 * shows it at once, or, when high priority, puts it ahead of the current window. Show instantiates
 * the prefab from GetObjectForType under the parent chosen by GetParentCanvas, and Close shrinks
 * the window before DestroyAndCheck moves on to the next one. While the lobby model reports a
 * battle result on screen, queued windows wait until its close event calls OnCloseBattleResult.
 * The queue, the current window, the active flag and the running tweens are shared by all of these
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Класс для управления моделными окнами
/// </summary>
public class ModaleWindowsController : MonoBehaviour
{
    /// <summary>
    /// Invoked once the queue has emptied after a wait for the battle result to close, right after
    /// the subscription to that close event is removed.
    /// </summary>
    public Action ActionFinishModaleWindowAfterBattleResult = () => { };
    
    /// <summary>
    /// Invoked every time Show puts a window on screen, including a window resumed after a
    /// high-priority one.
    /// </summary>
    public Action ActionOpenModaleWindow = () => { };
    
    /// <summary>
    /// Cached by the Instance getter; HasInstance reads it without triggering a lookup.
    /// </summary>
    private static ModaleWindowsController _instance;
    
    /// <summary>
    /// The parent back battle result window.
    /// </summary>
    public Transform ParentBackBattleResultWindow;
    
    /// <summary>
    /// The parent forward bate result window.
    /// </summary>
    public Transform ParentForwardBatteResultWindow;
    
    /// <summary>
    /// The parent forward loading screen window.
    /// </summary>
    public Transform ParentForwardLoadingScreenWindow;
    
    /// <summary>
    /// Dimming backdrop shared by all windows; Show moves it under the current window's parent as
    /// first sibling so it draws behind that window.
    /// </summary>
    public GameObject ImageBack;
    public GameObject Error;
    public GameObject ErrorNoButton;
    public GameObject InfoSystem;
    public GameObject InfoFrontLoadingScreenSystem;
    public GameObject InfoTutorial;
    public GameObject InfoGameCenter;
    public GameObject NotEnoughResource;
    public GameObject Warning;
    public GameObject SetplayerName;
    public GameObject UpgradeStartOther;
    public GameObject EnergyResp;
    public GameObject BattleEnergyResp;
    public GameObject AwardTickets;
    public GameObject AbilityUnlock;
    public GameObject YouKikedFromSquad;
    public GameObject News;
    public GameObject NewMastering;
    public GameObject AwardLevel;
    public GameObject VersionNew;
    public GameObject AwardCup;
    public GameObject AdminChangeResource;
    public GameObject ShowAdvertisement;
    public GameObject FinishAdvertisement;
    public GameObject NewsStartCup;
    public GameObject NewOffers;
    public GameObject InappPurchase;
    public GameObject NewLeague;
    public GameObject NewSquadLeague;
    public GameObject TournamentQualification;
    public GameObject VipDailyIncome;
    public GameObject VipPurchase;
    public GameObject VipSubscriptionCanceled;
    public GameObject PurchaseVipDailyIncome;
    public GameObject VipEnds;
    public GameObject VipFinished;
    public GameObject DailyVisitAward;
    public GameObject VipSubscriptionActive;
    public GameObject UnlockLocation;
    public GameObject UnlockTournaments;
    public GameObject InfoTwoButtons;
    public MsgProgressIndicator ProgressBar;

    #region Variables

    /// <summary>
    /// Последнее отобразившееся окно
    /// </summary>
    public ModaleWindowData LastModaleWindow;

    /// <summary>
    /// Поля окон, требующих действия от игрока
    /// </summary>
    private readonly List<ModaleWindowData> _modaleWindowsList = new List<ModaleWindowData>();

    /// <summary>
    /// Отображается ли сейчас окно
    /// </summary>
    private bool _isActiveModaleWindow;

    /// <summary>
    /// Последний запущенный таймер закрытия окна
    /// </summary>
    private Tween _lastModaleWindowCloseTween;

    /// <summary>
    /// The hide background image tween.
    /// </summary>
    private Tween _hideBackgroundImageTween;

    /// <summary>
    /// The initial alpha of the background image.
    /// </summary>
    private float _backgroundAlpha;

    /// <summary>
    /// The is wait battle result close.
    /// </summary>
    private bool _isWaitBattleResultClose;

    /// <summary>
    /// Serialises the Instance getter so the scene search and the prefab creation run at most once
    /// at a time.
    /// </summary>
    private static object _lock = new object();

    /// <summary>
    /// Set in OnApplicationQuit so Instance stops finding or creating a controller during shutdown
    /// and returns whatever is cached, possibly null.
    /// </summary>
    private static bool isQuitingProcess = false;
    #endregion

    /// <summary>
    /// Gets the instance.
    /// </summary>
    public static ModaleWindowsController Instance
    {
        get
        {
            lock (_lock)
            {
                // The scene search and the prefab creation happen only when nothing is cached.
                if (_instance == null && !isQuitingProcess)
                {
                    _instance = (ModaleWindowsController)FindObjectOfType(typeof(ModaleWindowsController));

                    // With several controllers in the scene, the first one found is cached and
                    // returned after the error is logged.
                    if (FindObjectsOfType(typeof(ModaleWindowsController)).Length > 1)
                    {
                        Debug.LogError(
                            "someting went really wrong  - there should never be more than 1 singleton! Re-openning the scene might fix it.");
                        return _instance;
                    }

                    if (_instance == null)
                    {
                        // No controller in the scene: the "CanvasModaleWindow" prefab is loaded
                        // from Resources and the controller is taken from it or its children.
                        var singleton = Instantiate(Resources.Load("CanvasModaleWindow")) as GameObject;
                        var newInstance = singleton.GetComponentInChildren<ModaleWindowsController>();
                        
                        if (newInstance)
                        {
                            _instance = newInstance;
                        }
                        else
                        {
                            Debug.LogError("ModaleWindowsController not found in created CanvasModaleWindow");
                        }                        
                    }
                    else
                    {
                        Debug.Log("using instance already created: " + _instance.gameObject.name);
                    }
                }

                return _instance;
            }
        }
    }

    /// <summary>
    /// Gets the has instance.
    /// </summary>
    public static bool HasInstance
    {
        get
        {
            // Unlike Instance, this never searches the scene or creates the prefab.
            return _instance != null;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is active modale window.
    /// </summary>
    public bool IsActiveModaleWindow
    {
        get { return _isActiveModaleWindow; }
    }

    private void OnApplicationQuit()
    {
        isQuitingProcess = true;
    }

    private void Awake()
    {
        // The backdrop's starting alpha is stored so Show can restore it after
        // StartHideBackgroundImageTween has faded it to zero.
        _backgroundAlpha = ImageBack.GetComponent<Image>().color.a;
    }

    /// <summary>
    /// Возвращает ссылку на префаб, по типу окна
    /// </summary>
    /// <returns>Ссылка на префаб</returns>
    /// <param name="type">Тип окна</param>
    public GameObject GetObjectForType(TypeModaleWindow type)
    {
        // Any type without a case below leaves this null.
        GameObject reference = null;

        switch (type)
        {
            case TypeModaleWindow.Error:
                reference = Error;
                break;
            case TypeModaleWindow.ErrorNoButton:
                reference = ErrorNoButton;
                break;
            case TypeModaleWindow.InfoSystem:
                reference = InfoSystem;
                break;
            case TypeModaleWindow.InfoTutorial:
                reference = InfoTutorial;
                break;
            case TypeModaleWindow.InfoGameCenter:
                reference = InfoGameCenter;
                break;
            case TypeModaleWindow.NotEnoughResource:
                reference = NotEnoughResource;
                break;
            case TypeModaleWindow.Warning:
                reference = Warning;
                break;
            case TypeModaleWindow.SetplayerName:
                reference = SetplayerName;
                break;
            case TypeModaleWindow.UpgradeStartOther:
                reference = UpgradeStartOther;
                break;
            case TypeModaleWindow.EnergyResp:
                reference = EnergyResp;
                break;
            case TypeModaleWindow.BattleEnergyResp:
                reference = BattleEnergyResp;
                break;
            case TypeModaleWindow.AwardTickets:
                reference = AwardTickets;
                break;
            case TypeModaleWindow.AbilityUnlock:
                reference = AbilityUnlock;
                break;
            case TypeModaleWindow.YouKikedFromSquad:
                reference = YouKikedFromSquad;
                break;
            case TypeModaleWindow.News:
                reference = News;
                break;
            case TypeModaleWindow.NewMastering:
                reference = NewMastering;
                break;
            case TypeModaleWindow.AwardLevel:
                reference = AwardLevel;
                break;
            case TypeModaleWindow.VersionNew:
                reference = VersionNew;
                break;
            case TypeModaleWindow.AwardCup:
                reference = AwardCup;
                break;
            case TypeModaleWindow.AdminChangeResource:
                reference = AdminChangeResource;
                break;
            case TypeModaleWindow.ShowAdvertisement:
                reference = ShowAdvertisement;
                break;
            case TypeModaleWindow.FinishAdvertisement:
                reference = FinishAdvertisement;
                break;
            case TypeModaleWindow.NewsStartCup:
                reference = NewsStartCup;
                break;
            case TypeModaleWindow.NewOffers:
                reference = NewOffers;
                break;
            case TypeModaleWindow.InappPurchase:
                reference = InappPurchase;
                break;
            case TypeModaleWindow.NewLeague:
                reference = NewLeague;
                break;
            case TypeModaleWindow.NewSquadLeague:
                reference = NewSquadLeague;
                break;
            case TypeModaleWindow.TournamentQualification:
                reference = TournamentQualification;
                break;
            case TypeModaleWindow.VipDailyIncome:
                reference = VipDailyIncome;
                break;
            case TypeModaleWindow.VipPurchase:
                reference = VipPurchase;
                break;
            case TypeModaleWindow.VipSubscriptionCanceled:
                reference = VipSubscriptionCanceled;
                break;
            case TypeModaleWindow.PurchaseVipDailyIncome:
                reference = PurchaseVipDailyIncome;
                break;
            case TypeModaleWindow.VipEnds:
                reference = VipEnds;
                break;
            case TypeModaleWindow.VipFinished:
                reference = VipFinished;
                break;
            case TypeModaleWindow.DailyVisitAward:
                reference = DailyVisitAward;
                break;
            case TypeModaleWindow.VipSubscriptionActive:
                reference = VipSubscriptionActive;
                break;
            case TypeModaleWindow.UnlockLocation:
                reference = UnlockLocation;
                break;
            case TypeModaleWindow.UnlockTournaments:
                reference = UnlockTournaments;
                break;
            case TypeModaleWindow.InfoFrontLoadingScreenSystem:
                reference = InfoFrontLoadingScreenSystem;
                break;
            case TypeModaleWindow.InfoTwoButtons:
                reference = InfoTwoButtons;
                break;
        }
        return reference;
    }

    /// <summary>
    /// Backdrop starts hidden; Show turns it on with the first window.
    /// </summary>
    void OnEnable()
    {
        // Прячем задний фон
        ImageBack.SetActive(false);
    }

    /// <summary>
    /// Метод добавляет информационные поля в список для обработки
    /// </summary>
    /// <param name="msg">Параметр информационного окна</param>
    /// <param name="type">Тип отображаемого окна</param>
    /// /// <param name="isHighPriority">Принудительная высокий приоритет для окна(debug, актуально когда поверх открыто BattleResult)</param>
    /// /// <param name="isShowForwardBattleResult">Отображать окно выше BattleResult, по умолчанию false</param>
    public void AddWindow(object msg, TypeModaleWindow type, bool isHighPriority = false, bool isShowForwardBattleResult = false, bool closeOtherWindows = false, bool needCacheOff = false)
    {

        // The id is the queue length when the window is added, e.g. 0 for the first window added
        // while the queue is empty.
        var windowInfo = new ModaleWindowData
        {
            window = msg,
            type = type,
            id = _modaleWindowsList.Count,
            isLobby = SceneManager.GetActiveScene().name == "Lobby",
            isHighPriority = isHighPriority,
            isShowForwardBattleResult = isShowForwardBattleResult
        };

        // The battle-result close event is subscribed to only once per wait; DestroyAndCheck
        // unsubscribes and clears the flag when the queue empties.
        if (_isWaitBattleResultClose == false)
        {
            // Only windows not meant to sit above the battle result start the wait.
            if (MonoBehaviourSingleton<GameEnvironment>.HasInstance == true && MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel != null && MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.IsShowingBattleResult() == true && isShowForwardBattleResult == false)
            {
                _isWaitBattleResultClose = true;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ActionCloseBattleResult += OnCloseBattleResult;
            }
        }

        // High-priority windows skip the normal queue and may interrupt the window on screen.
        if (isHighPriority == true)
        {
            ShowHighPriority(windowInfo);
        }
        else
        {
            _modaleWindowsList.Add(windowInfo);
            if (_isActiveModaleWindow == false)
            {
                // Shows at once when there is no environment or lobby model, when no battle result
                // is showing, or when the window is meant to sit above the battle result;
                // otherwise it waits in the queue.
                if (MonoBehaviourSingleton<GameEnvironment>.HasInstance == false || MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel == null || (MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel != null && MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.IsShowingBattleResult() == false || isShowForwardBattleResult == true))
                {
                    // A forward window is passed in directly so it shows even with older entries
                    // ahead of it; otherwise the queue head is shown.
                    Show(isShowForwardBattleResult == true ? windowInfo : null);
                }
            }
        }
    }
    
    /// <summary>
    /// Вывод окна
    /// </summary>
    void Show(ModaleWindowData modaleWindowData = null)
    {
        // With no argument the queue must be non-empty, since First() throws
        // InvalidOperationException on an empty list.
        LastModaleWindow = modaleWindowData == null ? _modaleWindowsList.First() : modaleWindowData;
        if (LastModaleWindow != null)
        {
            ActionOpenModaleWindow();
            _isActiveModaleWindow = true;
            
            // A window interrupted by ShowHighPriority keeps its objectWindow, so it is
            // reactivated here instead of being created again.
            GameObject newWindow = LastModaleWindow.objectWindow;
            if (newWindow == null)
            {
                Transform parentCanvas = GetParentCanvas(LastModaleWindow);
                newWindow = Instantiate(GetObjectForType(LastModaleWindow.type), parentCanvas);
                // The backdrop follows the new window's parent and becomes its first sibling, so
                // it draws behind every window under that parent.
                ImageBack.transform.SetParent(parentCanvas);
				ImageBack.transform.SetAsFirstSibling();

                LastModaleWindow.objectWindow = newWindow;
            }
            else
            {
                ImageBack.transform.SetParent(newWindow.transform.parent);
				ImageBack.transform.SetAsFirstSibling();
            }

            // Covers a resumed window that ShowHighPriority deactivated after scaling it down.
            if (newWindow.activeInHierarchy == false)
            {
                newWindow.SetActive(true);
            }
            
            // Если у картинки с затемнением запущен отключающий таймер, то выключаем таймер
            if (_hideBackgroundImageTween != null && _hideBackgroundImageTween.IsActive() == true)
            {
                // Otherwise a fade started by an earlier close would finish and deactivate the
                // backdrop under the window now being shown.
                _hideBackgroundImageTween.Kill();
            }
            // Выводим заставку затемнения заднего фона окна
            var backImage = ImageBack.GetComponent<Image>();
            // Alpha is reset to the value saved in Awake because a fade may have left it at zero.
            backImage.color = new Color(backImage.color.r, backImage.color.g, backImage.color.b, _backgroundAlpha);
            ImageBack.SetActive(true);

            // Removes the shown entry wherever it sits, so a forward window passed in directly
            // leaves the queue as well.
            _modaleWindowsList.Remove(LastModaleWindow);
        }
    }

    /// <summary>
    /// The get parent canvas.
    /// </summary>
    /// <param name="windowData">The window data.</param>
    /// <returns>The <see cref="Transform"/>.</returns>
    private Transform GetParentCanvas(ModaleWindowData windowData)
    {
        // Error, no-button error, loading-screen info and new-version windows always use the
        // top-most parent and ignore the forward flag.
        if (windowData.type == TypeModaleWindow.Error
            || windowData.type == TypeModaleWindow.ErrorNoButton
            || windowData.type == TypeModaleWindow.InfoFrontLoadingScreenSystem
            || windowData.type == TypeModaleWindow.VersionNew)
        {
            return ParentForwardLoadingScreenWindow;
        }

        // Other windows go above or below the battle result according to the flag set in
        // AddWindow.
        return windowData.isShowForwardBattleResult ? ParentForwardBatteResultWindow : ParentBackBattleResultWindow;
    }

    /// <summary>
    /// Вывод высоко приоритетного окна. Любое окно прерывается и отображается окно принудительно, по окончании отображения, продолжается вывод предыдущего окна
    /// </summary>
    /// <param name="windowInfo">Информация об окне.</param>
    void ShowHighPriority(ModaleWindowData windowInfo)
    {
        // Если есть таймер закрытия текущего окна
        if (_lastModaleWindowCloseTween != null && _lastModaleWindowCloseTween.IsActive() == true)
        {
            // То уничтожаем окно вместо плавного закрытия
            // Завершаем твин
            // Завершаем обработку окна
            DestroyLastModaleWindow();
            // The window is destroyed first, and killing the tween stops its OnComplete, so
            // DestroyAndCheck cannot run for it later.
            _lastModaleWindowCloseTween.Kill();
            // With the closing window gone, nothing counts as shown, so the new window is
            // displayed at once below.
            _isActiveModaleWindow = false;
        }

        // The new window goes to the head of the queue.
        _modaleWindowsList.Insert(0, windowInfo);

        // Если нет отображаемого окна, то сразу выводим
        if (_isActiveModaleWindow == false)
        {
            Show();
        }
        else
        {
			// The interrupted window goes second so it resumes right after the new one; e.g. with
			// A on screen and queue [B, C], adding H gives [H, A, B, C].
			_modaleWindowsList.Insert(1, LastModaleWindow);
            // Выключаем прерываемое окно плавно, после отображаем
            LastModaleWindow.objectWindow.transform.DOScale(0, 0.15f).OnComplete(() =>
            {
                // The interrupted window is hidden, not destroyed, so Show can reactivate its
                // existing objectWindow later.
                LastModaleWindow.objectWindow.gameObject.SetActive(false);
                // The argument-less Show takes the head of the queue, which is the high-priority
                // window inserted above.
                Show();
            });
        }
    }

    /// <summary>
    /// Закрыть текущее окно плавно
    /// </summary>
    public void Close()
    {
        // A second Close during the scale-down starts no second one, whose DestroyAndCheck would
        // destroy the next window.
        if (LastModaleWindow != null && !_lastModaleWindowCloseTween.IsActive())
        {
            // Shrinks over 0.15 seconds; the tween is kept so ShowHighPriority and CloseAll can
            // cut it short.
            _lastModaleWindowCloseTween = LastModaleWindow.objectWindow.transform.DOScale(0, 0.15f).OnComplete(DestroyAndCheck);
        }
    }

    /// <summary>
    /// Уничтожить окно и выпоолнить проверку на след окно в очереди
    /// </summary>
    private void DestroyAndCheck()
    {
        // The closed window is destroyed even though LastModaleWindow still refers to its data
        // until Show replaces it.
        DestroyLastModaleWindow();
        if (_modaleWindowsList.Count > 0)
        {
            // Windows still queued are held back while a battle result is shown;
            // OnCloseBattleResult shows them once it closes.
            if (MonoBehaviourSingleton<GameEnvironment>.HasInstance == false || !MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.IsShowingBattleResult())
            {
                Show();
            }
            else
            {
                // The backdrop fades and the active flag clears so OnCloseBattleResult, which
                // needs the flag false, can resume the queue.
                StartHideBackgroundImageTween();
                _isActiveModaleWindow = false;
            }
        }
        else
        {
            StartHideBackgroundImageTween();
            _isActiveModaleWindow = false;
            // The queue is empty, so the battle-result wait ends here and the finish action is
            // fired.
            if (_isWaitBattleResultClose == true)
            {
                _isWaitBattleResultClose = false;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ActionCloseBattleResult -= OnCloseBattleResult;
                ActionFinishModaleWindowAfterBattleResult();
            }
        }
    }

    private void DestroyLastModaleWindow()
    {
        // Unity's Destroy takes effect at the end of the frame.
        Destroy(LastModaleWindow.objectWindow);
        
    }

    /// <summary>
    /// Очистить все окна, которые сейчас выводятся и окна в очереди.
    /// </summary>
    public void CloseAll()
    {
        if (_lastModaleWindowCloseTween != null && _lastModaleWindowCloseTween.IsActive() == true)
        {
            // The scale-down is brought to its end before the tween is killed.
            _lastModaleWindowCloseTween.Complete();
            _lastModaleWindowCloseTween.Kill();
        }
		
		// The backdrop is moved out of the window parents first, because the loops below destroy
		// every child of those parents and it may be one of them.
		ImageBack.transform.SetParent(transform.parent);
		ImageBack.SetActive(false);
        _modaleWindowsList.Clear();
        LastModaleWindow = null;

        // The count is read once; Destroy is deferred, so the children stay in place and
        // GetChild(i) indices remain valid through the loop.
        int childCount = ParentBackBattleResultWindow.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Destroy(ParentBackBattleResultWindow.GetChild(i).gameObject);
        }

        childCount = ParentForwardBatteResultWindow.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Destroy(ParentForwardBatteResultWindow.GetChild(i).gameObject);
        }

        childCount = ParentForwardLoadingScreenWindow.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Destroy(ParentForwardLoadingScreenWindow.GetChild(i).gameObject);
        }

        // With the queue cleared and all windows destroyed, the next AddWindow shows its window at
        // once.
        _isActiveModaleWindow = false;
    }

    /// <summary>
    /// The start hide background image tween.
    /// </summary>
    private void StartHideBackgroundImageTween()
    {
        // A fade still playing is killed so two tweens do not run on the backdrop at once.
        if (_hideBackgroundImageTween != null && _hideBackgroundImageTween.IsPlaying() == true)
        {
            _hideBackgroundImageTween.Kill();
        }

        // Fades the backdrop to zero alpha over 0.1 seconds, then deactivates it; Show kills this
        // tween if a window appears first.
        _hideBackgroundImageTween = ImageBack.GetComponent<Image>().DOFade(0f, 0.1f).OnComplete(() => ImageBack.SetActive(false));
    }

    private void OnCloseBattleResult()
    {
        // Resumes a queue that DestroyAndCheck or AddWindow left waiting while the battle result
        // was shown.
        if (_modaleWindowsList.Count > 0 && _isActiveModaleWindow == false)
        {
            Show();
        }
    }
}
