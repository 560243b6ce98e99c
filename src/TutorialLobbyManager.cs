/*
 * Runs the lobby tutorial as a finite state machine whose stage objects are kept in a table keyed
 * by ETutorialStageType, each stage carrying a number that matches the player's saved
 * tutorialStep. Awake subscribes to shop, player, weapon-upgrade and lobby-scene events and starts
 * the machine at TutorialStartState; Start then restores the real stage from saved progress,
 * battle count and rank. After that, button clicks, purchase callbacks and upgrade events advance
 * stages, toggle hint dialogs on MainContext and send tutorial analytics. Most handlers do nothing
 * once the rank level is above 5, and OnDestroy removes every subscription made in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Slash.Unity.DataBind.Core.Presentation;
using UnityEngine;

public class TutorialLobbyManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other lobby code can reach the current manager; each newly awakened instance
    /// overwrites it.
    /// </summary>
    public static TutorialLobbyManager Instance;

    /// <summary>
    /// StateMachine which control tutorial states
    /// </summary>
    private FiniteStateMachine<TutorialLobbyManager> _fsm;

    /// <summary>
    /// Canvas whose ContextHolder supplies MainContext in Awake.
    /// </summary>
    public GameObject CanvasTitorial;

    /// <summary>
    /// Hidden while the lobby is locked for the upgrade or armor step, and shown again once the
    /// first armor is bought.
    /// </summary>
    public GameObject PanelTop;
    public GameObject PanelDown;
    /// <summary>
    /// Hidden in Awake and shown when a tutorial step locks the lobby; the weapon and equipment
    /// clicks hide it again.
    /// </summary>
    public GameObject PanelSplashScreen;
    public GameObject PanelInfoGun;
    public GameObject PanelCamouflage;
    public GameObject PanelSubMenuScroll;
    public GameObject PanelButtonBuy;
    public GameObject PanelButtonBuyCam;
    public GameObject PanelButtonEquipmentBuy;
    /// <summary>
    /// Visibility is decided by CheckTutorialStep from the battle count and the name-change flag,
    /// and SetPlayerName turns it on.
    /// </summary>
    public GameObject PanelChangeName;
    public GameObject PanelTabLineModel;

    /// <summary>
    /// MainContext tutorial
    /// </summary>
    [HideInInspector]
    public TutorialUIContext MainContext;

    /// <summary>
    /// Inspector value in seconds, default 2.0.
    /// </summary>
    [Header("Время сокрытия окна диалога")] public float HideDialogTimeOut = 2.0f;

    /// <summary>
    /// Stage table shared by SetState and CheckTutorialStep; each state object is built once and
    /// reused on every change to its stage. The first constructor argument is the number compared
    /// with the saved tutorialStep. The numbers are not contiguous (1, 2, 3, 4, 7, 9, 10, 12, 17),
    /// so a saved step such as 5 finds no entry and leaves the stage unchanged.
    /// </summary>
    private readonly IDictionary<ETutorialStageType, TutorialStateBase> _dicFsmState =
        new Dictionary<ETutorialStageType, TutorialStateBase>
        {
            {
                ETutorialStageType.TutorialStartState,
                new TutorialStartState(1, ETutorialStageType.TutorialStartState, false)
            },
            {
                ETutorialStageType.TutorialShowWeaponOnly,
                new TutorialShowWeaponOnly(2, ETutorialStageType.TutorialShowWeaponOnly, true)
            },
            {
                ETutorialStageType.TutorialBuyWeaponOnly,
                new TutorialBuyWeaponOnly(3, ETutorialStageType.TutorialBuyWeaponOnly, true)
            },
            {
                ETutorialStageType.TutorialBuyCamouflageOnly,
                new TutorialBuyCamouflageOnly(4, ETutorialStageType.TutorialBuyCamouflageOnly, true)
            },
            {
                ETutorialStageType.TutorialShowBattleOnly,
                new TutorialShowBattleOnly(7, ETutorialStageType.TutorialShowBattleOnly, true)
            },
            {
                ETutorialStageType.TutorialBuyFirstArmorAndUpgrade,
                new TutorialBuyFirstArmorAndUpgrade(9, ETutorialStageType.TutorialBuyFirstArmorAndUpgrade, true)
            },
            {
                ETutorialStageType.TutorialStartWeaponUpgrade,
                new TutorialStartWeaponUpgrade(10, ETutorialStageType.TutorialStartWeaponUpgrade, true)
            },
            {
                ETutorialStageType.TutorialEndWeaponUpgrade,
                new TutorialEndWeaponUpgrade(12, ETutorialStageType.TutorialEndWeaponUpgrade, true)
            },                    
            {
                ETutorialStageType.TutorialComplete,
                new TutorialComplete(17, ETutorialStageType.TutorialComplete, true)
            }
        };

    /// <summary>
    /// Set true only by ButtonInBattle_Click during TutorialShowBattleOnly and never reset by this
    /// class.
    /// </summary>
    public bool IshowFirstStory { get; private set; }
    /// <summary>
    /// Set true by ButtonInBattle_Click and never reset here; every delayed hint callback checks it
    /// when it fires, so a hint queued before the battle click is not shown afterwards.
    /// </summary>
    public bool IsSelectBattle { get; private set; }

    /// <summary>
    /// Subscribes to the singletons and builds the state machine; it needs GameEnvironment and
    /// LobbySceneManager instances to exist already.
    /// </summary>
    void Awake()
    {
        Instance = this;
        // Each subscription made here is removed in OnDestroy with a matching guard.
        MonoBehaviourSingleton<GameEnvironment>.Instance.Shop.ActionAddedEquipment += BuyFirstArmorComplete;
        MonoBehaviourSingleton<GameEnvironment>.Instance.Player.ActionNewMastering += NewMastering;
        LobbySceneManager.Instance.ActionClickButtonBattleContextEnable += ButtonInBattle_Click;

        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.WeaponUpgradesModel.ActionTutorialStartUpgrade += StartUpgrade;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.WeaponUpgradesModel.ActionEndWeaponUpgrade += OnEndUpgrade;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.WeaponUpgradesModel.ActionTutorialForceUpgrade += ForceUpgrade;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.WeaponUpgradesModel.ActionSetupWeaponUpgrade += SetUpgrade;

        LobbySceneManager.Instance.ActionStoryWindowOpen += StoryOpen;

        // The splash stays off until UpgradeWeaponCheckState or StepBuyArmor locks the lobby.
        PanelSplashScreen.SetActive(false);

        var holder = CanvasTitorial.GetComponent<ContextHolder>();
        // A direct cast: if the holder's context is not a TutorialUIContext, this throws
        // InvalidCastException and Awake stops before the state machine is created.
        MainContext = (TutorialUIContext) holder.Context;

        _fsm = new FiniteStateMachine<TutorialLobbyManager>();
        // MainContext is assigned above, so it is already set when the machine is configured; the
        // machine always starts at TutorialStartState and Start moves it to the real stage.
        _fsm.Configure(this, _dicFsmState[ETutorialStageType.TutorialStartState]);
    }

    /// <summary>
    /// Runs after every Awake, so the state machine exists when CheckTutorialStep chooses the stage
    /// from saved progress.
    /// </summary>
    private void Start()
    {
        CheckTutorialStep();
        // Logs money and hard currency as base plus bonus, followed by the number of owned
        // weapons.
        Debug.Log("TutorialLobbyManager start player money = " +
                  (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetData().resource_money +
                   MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetData().resource_moneyBonus));
        Debug.Log("TutorialLobbyManager start player real = " +
                  (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetData().resource_real +
                   MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetData().resource_realBonus));

        Debug.Log("TutorialLobbyManager start weapon.Count = " +
                  MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetData().weapon.Count);
    }

    /// <summary>
    /// The event argument is ignored; opening the story window clears every hint and cancels
    /// pending delayed dialogs.
    /// </summary>
    private void StoryOpen(EStoreEvents obj)
    {
        HideAllDailogTriggers();
  
    }

    /// <summary>
    /// Reads the stage type of the state object the machine currently holds.
    /// </summary>
    public ETutorialStageType GetState()
    {        
        return _fsm.CurrentState.StageType;
    }

    /// <summary>
    /// Changes the stage through the shared table, so repeated calls hand ChangeState the same
    /// object each time. Asking for the current stage again still calls ChangeState. A type missing
    /// from the table logs an error and leaves the stage as it was.
    /// </summary>
    public void SetState(ETutorialStageType sType)
    {
        Debug.Log("TutorialLobbyManager SetState type = " + sType);
        if (_dicFsmState.ContainsKey(sType))
        {
            _fsm.ChangeState(_dicFsmState[sType]);
        }
        else
        {
            Debug.LogError("TutorialLobbyManager SetState ETutorialStageType not set " + sType);
        }
    }

    /// <summary>
    /// Runs a series of checks in which each one can override the stage set by the one before, so
    /// their order sets the priority: first-session start, then saved step, then rank, then a
    /// forward from the battle stage. For example, a saved step 7 restores TutorialShowBattleOnly,
    /// and the check at the end then moves it on to TutorialBuyFirstArmorAndUpgrade.
    /// </summary>
    private void CheckTutorialStep()
    {
        //Прятальник панельки с именем
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetBattlesCount() <= 6)
        {
            if (!PlayerPrefsX.GetBool(ETutorialTrigger.IsFirstNameChange.ToString()))
            {
                PanelChangeName.SetActive(false);
            }
        }
        else
        {
            PanelChangeName.SetActive(true);
        }        

        int weaponCount = MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetData().weapon.Count;
        // A first session with no weapons starts at the weapon step, but a saved step found in the
        // table replaces this just below.
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.IsFirstSession() && weaponCount == 0)
        {
            SetState(ETutorialStageType.TutorialShowWeaponOnly);
        }

        int lastStep = MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetData().tutorialStep;
        // Finds the stage whose number equals the saved tutorialStep; with no match, tb is null
        // and the stage stays as set above.
        TutorialStateBase tb = _dicFsmState.Values.ToList().Find(f => f.Number == lastStep);
        if (tb != null)
        {
            if (tb.Number != 0)
            {
                SetState(tb.StageType);
            }
        }

        // Here a rank level of 5 or more completes the tutorial, while most handlers below skip
        // only above 5.
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel() >= 5) 
        {
            if (GetState() != ETutorialStageType.TutorialComplete)
            {
                SetState(ETutorialStageType.TutorialComplete);
            }
        }

        // A battle stage restored from saved progress is not resumed; the player continues at the
        // armor-and-upgrade stage.
        if (GetState() == ETutorialStageType.TutorialShowBattleOnly)
        {
            SetState(ETutorialStageType.TutorialBuyFirstArmorAndUpgrade);
        }

        // Opens the one-time name prompt after exactly 6 battles, but only when no battle awards
        // are pending.
        if (!MonoBehaviourSingleton<GameEnvironment>.Instance.AwardBattle.HasAwards() && MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetBattlesCount() == 6)
        {
            SetPlayerName();
        }

        // Lets the lobby scene react to the stage chosen above.
        LobbySceneManager.Instance.CheckStateTutotialComplete();
    }

    /// <summary>
    /// Проверка улучшенного оружия
    /// </summary>
    public void UpgradeWeaponCheckState()
    {
        // Uses the same above-5 rank skip as the other handlers.
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel() > 5)
        {
            return;
        }

        long cur = 0;
        // The shop reports whether a weapon upgrade is running, and it fills cur through the ref
        // argument.
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Shop.WeaponIsUpgrade(ref cur))
        {
            // Each of the three hints is shown after 0.5 s, and only if the player has not clicked
            // into battle by then. Dialog 7 is used while an upgrade runs, 6b when some upgrade is
            // in the Finish state, and 6 otherwise.
            StartCoroutine(DelayAndExecute(0.5f, () =>
            {
                if (!IsSelectBattle)
                {
                    MainContext.Dialog_7_Show = true;
                }
            }));
        }
        else
        {
            var uniqAwards =
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.WeaponUpgradesModel
                    ._upgradesList.Find(f => f.state == TypeStateUpgrades.Finish);
            if (uniqAwards != null)
            {
                StartCoroutine(DelayAndExecute(0.5f, () =>
                {
                    if (!IsSelectBattle)
                    {
                        MainContext.Dialog_6b_Show = true;
                    }
                }));
            }
            else
            {
                StartCoroutine(DelayAndExecute(0.5f, () =>
                {
                    if (!IsSelectBattle)
                    {
                        MainContext.Dialog_6_Show = true;
                    }
                }));
            }
        }

        // The lobby lock below is applied only on the first call during this manager's lifetime,
        // because the flag is set at the end and never cleared here.
        if (!_deactivateUpgradeLobby)
        {
            // Disables every bottom button, then re-enables only the weapon button so the player
            // is steered to it.
            DeactivateAllLobby();
            LobbySceneManager.Instance.DownPanelController.EnableButton(DownPanelButtonType.WEAPON);

            if (GetState() == ETutorialStageType.TutorialBuyFirstArmorAndUpgrade)
            {
                // The weapon button blinks only during the armor-and-upgrade stage, and the battle
                // button stops blinking.
                LobbySceneManager.Instance.DownPanelController.ActivateBlinkWeaponButton();
            }

            LobbySceneManager.Instance.DownPanelController.SetActiveBlinkInBattleButton(false);

            PanelTop.SetActive(false);
            PanelSplashScreen.SetActive(true);
            _deactivateUpgradeLobby = true;
        }
    }

    /// <summary>
    /// Шаг укнпка амуниции
    /// </summary>
    public void StepBuyArmor()
    {
        Debug.Log("StepBuyArmor");
        // Locks the lobby the same way as the upgrade step but leaves only the equipment button
        // active; it has no once-only flag, so every call locks again.
        DeactivateAllLobby();
        LobbySceneManager.Instance.DownPanelController.EnableButton(DownPanelButtonType.EQUIPMENT);
        LobbySceneManager.Instance.DownPanelController.ActivateBlinkEquipmentButton();
        LobbySceneManager.Instance.DownPanelController.SetActiveBlinkInBattleButton(false);
        PanelTop.SetActive(false);
        PanelSplashScreen.SetActive(true);
        // The armor hint appears after 0.5 s unless battle was selected in the meantime;
        // BuyFirstArmorComplete hides it again.
        StartCoroutine(DelayAndExecute(0.5f, () =>
        {
            if (!IsSelectBattle)
            {
                MainContext.Dialog_ArmorStart_Show = true;
            }
        }));
    }

    /// <summary>
    /// Проверка атеншн мода в бой
    /// </summary>
    public bool IsInBattleAttentionMode()
    {
        // True when the player owns armory during the armor-and-upgrade stage, or after 2 or 3
        // battles, but the upgrade-start stage always forces false. For example, 2 battles while
        // in TutorialStartWeaponUpgrade gives false.
        bool isAttention = false;

        if ((_fsm.CurrentState.StageType == ETutorialStageType.TutorialBuyFirstArmorAndUpgrade &&
             MonoBehaviourSingleton<GameEnvironment>.Instance.Armory.IsHasArmory()) ||
            (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetBattlesCount() >= 2 &&
             MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetBattlesCount() <= 3))
        {
            isAttention = true;
        }

        if (GetState() == ETutorialStageType.TutorialStartWeaponUpgrade)
        {
            isAttention = false;
        }

        return isAttention;
    }

    /// <summary>
    /// Opens the name prompt at most once per device, because the PlayerPrefs flag is checked
    /// first.
    /// </summary>
    private void SetPlayerName()
    {
        Debug.Log("SetPlayerName");

        if (!PlayerPrefsX.GetBool(ETutorialTrigger.IsFirstNameChange.ToString()))
        {
            // The flag is saved before the window opens, so a second call made while the window is
            // still open does nothing.
            PlayerPrefsX.SetBool(ETutorialTrigger.IsFirstNameChange.ToString(), true);
            PanelChangeName.SetActive(true);
            // SetPlayerNameCloseWindow receives the entered name when the window closes.
            MsgSetPlayerName.Open(
                "TK_SETMYNAME_TITLE".Localize(),
                "TK_SETMYNAME_DESC".Localize(),
                "TK_TUTORIAL_LOBBY_COMPLETE".Localize(),
                SetPlayerNameCloseWindow
            );
            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = AnalyticsEventName.Tutorial_v4,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>
                {
                    {"24_0NameSetupStart", null}
                }
            });
        }
    }

    /// <summary>
    /// Saves the chosen name and reports tutorial completion to the custom analytics,
    /// AppsFlyer-style and Facebook event channels; completing the name prompt counts as the end of
    /// the tutorial for analytics.
    /// </summary>
    private void SetPlayerNameCloseWindow(string name)
    {
        MonoBehaviourSingleton<GameEnvironment>.Instance.Player.UpdateUsername(name);

        CustomEventDelegate.OnEvent(new CEAnalytics()
        {
            EventName = AnalyticsEventName.Tutorial_v4,
            IsHasEventValue = false,
            Parameters = new Dictionary<string, object>
            {
                {"25_0TutorialComplete", null}
            }
        });

        AFEventDelegate.OnEvent(new AFEventTutorialComplete());
        // Sends the Facebook SDK app event named fb_mobile_tutorial_completion.
        FB.LogAppEvent("fb_mobile_tutorial_completion");
    }

    /// <summary>
    /// Закрытие окна с результатом боя
    /// </summary>
    public void WinBattleFinalClose()
    {
        Debug.Log("WinBattleFinalClose StageType = " + _fsm.CurrentState.StageType);

        // The name prompt and the third-battle analytics depend only on the battle count and run
        // before any stage check.
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetBattlesCount() == 6)
        {
            SetPlayerName();
        }

        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetBattlesCount() == 3)
        {
            //аналитика
            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = AnalyticsEventName.Tutorial_v4,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>
                {
                    {"22_2LobbyBattleFinish", null}
                }
            });
        }

        // Above rank 5 an unfinished tutorial is completed and the method stops; if the tutorial
        // is already complete, the checks below match nothing.
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel() > 5)
        {
            if (_fsm.CurrentState.StageType != ETutorialStageType.TutorialComplete)
            {
                SetState(ETutorialStageType.TutorialComplete);
                return;
            }
        }

        // After the first tutorial battle the stage moves from the battle step to the
        // armor-and-upgrade step.
        if (_fsm.CurrentState.StageType == ETutorialStageType.TutorialShowBattleOnly)
        {
            //аналитика
            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = AnalyticsEventName.Tutorial_v4,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>
                {
                    {"16_2LobbyBattleFinish", null}
                }
            });

            SetState(ETutorialStageType.TutorialBuyFirstArmorAndUpgrade);
            return;
        }

        if (_fsm.CurrentState.StageType == ETutorialStageType.TutorialBuyFirstArmorAndUpgrade)
        {
            if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetBattlesCount() == 2)
            {
                //аналитика
                CustomEventDelegate.OnEvent(new CEAnalytics()
                {
                    EventName = AnalyticsEventName.Tutorial_v4,
                    IsHasEventValue = false,
                    Parameters = new Dictionary<string, object>
                    {
                        {"20_2LobbyBattleFinish", null}
                    }
                });
            }

            // Sets the same stage again instead of leaving it, so the state machine gets another
            // ChangeState call for the armor-and-upgrade state.
            SetState(ETutorialStageType.TutorialBuyFirstArmorAndUpgrade);
            return;
        }
    }

    /// <summary>
    /// Нажимаем кнопку пользователь
    /// </summary>
    public void ButtonProfile_Click()
    {
        Debug.Log("ButtonProfile_Click");
    }

    /// <summary>
    /// Нажимаем кнопку команда
    /// </summary>
    public void ButtonSquad_Click()
    {
        Debug.Log("ButtonSquad_Click");
        // Hides the contextual dialogs; HideDailogTriggers does nothing while a modal window is
        // open.
        HideDailogTriggers();
    }

    /// <summary>
    /// Нажимаем кнопку Оружие
    /// </summary>
    public void ButtonWeapon_Click()
    {
        // Hints are hidden before the rank check, so even players past the tutorial get this
        // cleanup.
        HideDailogTriggers();
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel() > 5)
        {
            return;
        }

        // The three checks are separate ifs, not else-if, so one click can pass through more than
        // one stage. In the armor stage with 2 battles, the second block enters
        // TutorialStartWeaponUpgrade and the third block then hides the splash in the same click.
        if (_fsm.CurrentState.StageType == ETutorialStageType.TutorialShowWeaponOnly)
        {
            //аналитика
            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = AnalyticsEventName.Tutorial_v4,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>
                {
                    {"12_0LobbyWeaponClick", null}
                }
            });

            // The first weapon-button click moves the player on to the buy-weapon step.
            SetState(ETutorialStageType.TutorialBuyWeaponOnly);
        }

        if (_fsm.CurrentState.StageType == ETutorialStageType.TutorialBuyFirstArmorAndUpgrade)
        {
            if ((MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetBattlesCount() == 2 &&
                 MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel() <= 5))
            {
                //аналитика
                CustomEventDelegate.OnEvent(new CEAnalytics()
                {
                    EventName = AnalyticsEventName.Tutorial_v4,
                    IsHasEventValue = false,
                    Parameters = new Dictionary<string, object>
                    {
                        {"21_0LobbyWeaponClick", null}
                    }
                });

                SetState(ETutorialStageType.TutorialStartWeaponUpgrade);
            }
        }

        if (_fsm.CurrentState.StageType == ETutorialStageType.TutorialStartWeaponUpgrade)
        {
            //Выключаем экран заставку назад
            PanelSplashScreen.SetActive(false);
            // Hides the splash and the weapon-button arrow once the upgrade step has started.
            LobbySceneManager.Instance.DownPanelController.DiactivateArrowWeaponButton();
        }
    }

    /// <summary>
    /// Нажимаем кнопку В Бой
    /// </summary>
    public void ButtonInBattle_Click()
    {
        Debug.Log("ButtonInBattle_Click");
        // Set before anything else, so delayed hints still queued will not appear once battle has
        // been chosen.
        IsSelectBattle = true;
        HideDailogTriggers();

        // Above rank 5, clicking battle completes an unfinished tutorial and stops here.
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel() > 5)
        {
            if (_fsm.CurrentState.StageType != ETutorialStageType.TutorialComplete)
            {
                SetState(ETutorialStageType.TutorialComplete);
                return;
            }
        }

        Debug.Log("StageType = " + _fsm.CurrentState.StageType);
        if (_fsm.CurrentState.StageType == ETutorialStageType.TutorialShowBattleOnly)
        {
            //аналитика
            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = AnalyticsEventName.Tutorial_v4,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>
                {
                    {"15_0LobbyBattleClick", null}
                }
            });

            // In the battle stage the click hides dialog 4 and marks the first story as shown; the
            // stage itself changes later, in WinBattleFinalClose.
            MainContext.Dialog_4_Show = false;
            IshowFirstStory = true;
            return;
        }

        if (_fsm.CurrentState.StageType == ETutorialStageType.TutorialBuyFirstArmorAndUpgrade)
        {
            if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetBattlesCount() == 2)
            {
                // With exactly 2 battles, a battle click from the armor-and-upgrade stage jumps
                // straight to the end-of-upgrade stage.
                SetState(ETutorialStageType.TutorialEndWeaponUpgrade);
            }
        }
    }

    public void OnSwipeVertical()
    {
    }

    /// <summary>
    /// Advances from the buy-weapon step to the camouflage step; in any other stage it only logs.
    /// </summary>
    public void BuyWeaponComplete()
    {        
        if(MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel() > 5)
        {
            return;
        }

        Debug.Log("BuyWeaponComplete StageType  = " + _fsm.CurrentState.StageType);

        if (_fsm.CurrentState.StageType == ETutorialStageType.TutorialBuyWeaponOnly)
        {
            //аналитика
            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = AnalyticsEventName.Tutorial_v4,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>
                {
                    {"13_0LobbyWeaponBought", null}
                }
            });
            SetState(ETutorialStageType.TutorialBuyCamouflageOnly);

            return;
        }
    }

    /// <summary>
    /// Срытие кнопок Посмотреть
    /// </summary>
    public void CheckViewButton()
    {
        // In the three listed stages the tutorial view buttons are hidden; in other stages the
        // flag is left untouched rather than set to true.
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel() > 5)
        {
            return;
        }

        // Срытие кнопок Посмотреть
        if (_fsm.CurrentState.StageType == ETutorialStageType.TutorialBuyWeaponOnly)
        {
            LobbySceneManager.Instance.MainContext.WeaponContextLobby.IsShowTutorialButtonView = false;
        }

        // Срытие кнопок Посмотреть
        if (_fsm.CurrentState.StageType == ETutorialStageType.TutorialBuyFirstArmorAndUpgrade)
        {
            LobbySceneManager.Instance.MainContext.WeaponContextLobby.IsShowTutorialButtonView = false;
        }

        // Срытие кнопок Посмотреть
        if (_fsm.CurrentState.StageType == ETutorialStageType.TutorialStartWeaponUpgrade)
        {
            LobbySceneManager.Instance.MainContext.WeaponContextLobby.IsShowTutorialButtonView = false;
        }
    }

    /// <summary>
    /// Handles the tutorial upgrade-start event from the weapon upgrades model.
    /// </summary>
    private void StartUpgrade()
    {
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel() > 5)
        {
            return;
        }

        // Acts only while no weapon upgrade is counted as running.
        if (UpgradeWeaponCount() == 0)
        {
            //аналитика
            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = AnalyticsEventName.Tutorial_v4,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>
                {
                    {"21_1DamageUpgradeStart", null}
                }
            });

            // The damage arrows are turned on 0.1 s later through DOTween, not a coroutine, so
            // StopAllCoroutines in HideAllDailogTriggers does not cancel this call.
            DG.Tweening.DOVirtual.DelayedCall(0.1f, () =>
            {
                LobbySceneManager.Instance.WeaponContextController.ContainerUpgardes.SetActiveDamageAttentionArrows(true);
            });

            // Replaces hint 6a with hint 7 straight away, without the IsSelectBattle check used by
            // the delayed hints.
            MainContext.Dialog_6a_Show = false;

            MainContext.Dialog_7_Show = true;
        }
    }

    /// <summary>
    /// Handles the setup-upgrade event; targetId is not read. With exactly one upgrade running, the
    /// stage moves to TutorialEndWeaponUpgrade.
    /// </summary>
    private void SetUpgrade(string targetId)
    {
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel() > 5)
        {
            return;
        }

        if (UpgradeWeaponCount() == 1)
        {
            //аналитика
            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = AnalyticsEventName.Tutorial_v4,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>
                {
                    {"21_4DamageUpgradeSetup", null}
                }
            });

            SetState(ETutorialStageType.TutorialEndWeaponUpgrade);
        }
    }

    /// <summary>
    /// Same as SetUpgrade but for a forced upgrade: with exactly one upgrade running, it sends its
    /// own analytics event and moves to TutorialEndWeaponUpgrade.
    /// </summary>
    private void ForceUpgrade()
    {
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel() > 5)
        {
            return;
        }

        if (UpgradeWeaponCount() == 1)
        {
            //аналитика
            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = AnalyticsEventName.Tutorial_v4,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>
                {
                    {"21_2DamageUpgradeForced", null}
                }
            });

            SetState(ETutorialStageType.TutorialEndWeaponUpgrade);
        }
    }

    /// <summary>
    /// Has no rank guard, so the finished event is sent whenever the running-upgrade count has
    /// dropped to 0.
    /// </summary>
    private void OnEndUpgrade(string targetId)
    {
        if (UpgradeWeaponCount() == 0)
        {
            //аналитика
            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = AnalyticsEventName.Tutorial_v4,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>
                {
                    {"21_3DamageUpgradeFinished", null}
                }
            });            
        }
    }

    /// <summary>
    /// Lets other code schedule an action on this behaviour's coroutine runner, so
    /// HideAllDailogTriggers cancels it like the internal delays.
    /// </summary>
    public void Delay(float timeDelay, Action succes)
    {
        StartCoroutine(DelayAndExecute(timeDelay, succes));
    }

    /// <summary>
    /// Waits in scaled game time, then runs the action; a null action just ends the coroutine.
    /// </summary>
    private IEnumerator DelayAndExecute(float timeDelay, Action succes)
    {
        yield return new WaitForSeconds(timeDelay);
        if (succes != null)
        {
            succes();
        }
    }

    //Сейчас оружия улучшаются
    public int UpgradeWeaponCount()
    {
        // Number of weapon upgrades reported by the weapon service; the tutorial steps compare it
        // with 0 and 1.
        return MonoBehaviourSingleton<GameEnvironment>.Instance.Weapon.GetUpgradesCount();
    }

    /// <summary>
    /// True when at least one owned weapon has a non-empty upgrades list; a null or empty weapon
    /// list gives false.
    /// </summary>
    public bool HasAnyUpgradeWeapon()
    {
        bool result = false;
        List<CustomPlayerDataWeapon> listWeaponDataReference =
            MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetData().weapon;
        if (listWeaponDataReference != null && listWeaponDataReference.Count > 0)

        {
            foreach (CustomPlayerDataWeapon customPlayerDataWeapon in listWeaponDataReference)
            {
                if (customPlayerDataWeapon.upgrades.Count != 0)
                {
                    result = true;
                }
            }
        }

        return result;
    }

    public void BuyCam()
    {
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel() > 5)
        {
            return;
        }

        Debug.Log("BuyCam StageType = " + _fsm.CurrentState.StageType);

        // Buying camouflage in the camouflage step hides dialog 14 and moves to the battle step;
        // the analytics event is sent after the stage change.
        if (_fsm.CurrentState.StageType == ETutorialStageType.TutorialBuyCamouflageOnly)
        {
            Debug.Log("BuyCam in Titorial");
            MainContext.Dialog_14_Show = false;
            SetState(ETutorialStageType.TutorialShowBattleOnly);
            //аналитика
            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = AnalyticsEventName.Tutorial_v4,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>
                {
                    {"13_2LobbyCamouflageBought", null}
                }
            });

            return;
        }
    }

    public void ShowCamuflageWindow()
    {
        // Above rank 5 it logs the skip and returns; otherwise it only sends analytics during the
        // camouflage step.
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel() > 5)
        {
            Debug.LogFormat("ShowCamuflageWindow RankLevel = {0} > SKIP_TUTORIAL_RANK_LEVEL = {1} : skip ",
                MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel(),
                5);
            return;
        }

        if (_fsm.CurrentState.StageType == ETutorialStageType.TutorialBuyCamouflageOnly)
        {
            //аналитика
            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = AnalyticsEventName.Tutorial_v4,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>
                {
                    {"13_1LobbyCamouflageClick", null}
                }
            });
        }
    }

    public void UnShowCamuflageWindow()
    {
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel() > 5)
        {
            return;
        }

        // The close event is sent only while the stage is TutorialShowWeaponOnly.
        if (_fsm.CurrentState.StageType == ETutorialStageType.TutorialShowWeaponOnly)
        {
            //аналитика
            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = AnalyticsEventName.Tutorial_v4,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>
                {
                    {"13_11LobbyCamouflageClose", null}
                }
            });
        }
    }

    public void ButtonEquipment_Click()
    {
        Debug.Log("ButtonEquipment_Click");
        HideDailogTriggers();
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel() > 5)
        {
            return;
        }

        // Acts only while the player owns no armory.
        if (!MonoBehaviourSingleton<GameEnvironment>.Instance.Armory.IsHasArmory())
        {
            PanelSplashScreen.SetActive(false);
            // The include-inactive search finds the attention effect even on a hidden child; if no
            // such component exists, this throws a NullReferenceException.
            PanelButtonEquipmentBuy.GetComponentInChildren<UIAttentionEffectComponent>(true).SetEffectActive(true); //Меняем кнопку 
            //аналитика
            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = AnalyticsEventName.Tutorial_v4,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>
                {
                    {"17_0LobbyArmorClick", null}
                }
            });
        }
    }

    /// <summary>
    /// Subscribed to Shop.ActionAddedEquipment, so it runs for every equipment addition, but it
    /// acts only in the armor-and-upgrade stage. It undoes the lobby lock and hides the armor hint
    /// without changing the stage.
    /// </summary>
    public void BuyFirstArmorComplete()
    {
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel() > 5)
        {
            return;
        }

        if (_fsm.CurrentState.StageType != ETutorialStageType.TutorialBuyFirstArmorAndUpgrade)
        {
            return;
        }

        ActivateAllLobby();

        PanelTop.SetActive(true);
        // Makes the battle button blink to send the player into the next battle.
        LobbySceneManager.Instance.DownPanelController.SetActiveBlinkInBattleButton(true);

        MainContext.Dialog_ArmorStart_Show = false;

        //аналитика
        CustomEventDelegate.OnEvent(new CEAnalytics()
        {
            EventName = AnalyticsEventName.Tutorial_v4,
            IsHasEventValue = false,
            Parameters = new Dictionary<string, object>
            {
                {"17_1LobbyArmorBought", null}
            }
        });
    }

    void OnDestroy()
    {
        // Each singleton is checked before unsubscribing, so destruction order at scene teardown
        // does not cause an exception here; the LobbyModel check does not cover its nested models.
        if (MonoBehaviourSingleton<GameEnvironment>.HasInstance)
        {
            if (MonoBehaviourSingleton<GameEnvironment>.Instance.Shop != null)
            {
                MonoBehaviourSingleton<GameEnvironment>.Instance.Shop.ActionAddedEquipment -= BuyFirstArmorComplete;
            }
            if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player != null)
            {
                MonoBehaviourSingleton<GameEnvironment>.Instance.Player.ActionNewMastering -= NewMastering;
            }

            if (MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel != null)
            {
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.WeaponUpgradesModel.ActionTutorialStartUpgrade -= StartUpgrade;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.WeaponUpgradesModel.ActionEndWeaponUpgrade -= OnEndUpgrade;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.WeaponUpgradesModel.ActionTutorialForceUpgrade -= ForceUpgrade;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.WeaponUpgradesModel.ActionSetupWeaponUpgrade -= SetUpgrade;
            }

        }

        if (LobbySceneManager.HasInstance)
        {
            LobbySceneManager.Instance.ActionClickButtonBattleContextEnable -= ButtonInBattle_Click;
            LobbySceneManager.Instance.ActionStoryWindowOpen -= StoryOpen;
        }
    }

    /// <summary>
    /// rankLevel is not read; any call sets the first-rank flag and, during the armor-and-upgrade
    /// stage, sends the new-level analytics event.
    /// </summary>
    public void ApplyNewRank(int rankLevel)
    {
        PlayerPrefsX.SetBool(ETutorialTrigger.IsShowFirstRank.ToString(),true);

        if (_fsm.CurrentState.StageType == ETutorialStageType.TutorialBuyFirstArmorAndUpgrade)
        { 
            //аналитика
            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = AnalyticsEventName.Tutorial_v4,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>
                {
                    {"16_3LobbyNewLevel2", null}
                }
            });
        }
    }

    /// <summary>
    /// Last mastering data passed to NewMastering.
    /// </summary>
    private RoomsBalanceData _newMastering;
    /// <summary>
    /// Guards the one-time lobby lock in UpgradeWeaponCheckState; nothing here resets it.
    /// </summary>
    private bool _deactivateUpgradeLobby;

    /// <summary>
    /// Stores the mastering data on every call, but shows the mastery dialog only the first time
    /// per device through its PlayerPrefs flag.
    /// </summary>
    private void NewMastering(RoomsBalanceData mastering)
    {
        _newMastering = mastering;
        if (!PlayerPrefsX.GetBool(ETutorialTrigger.IsShowMastering.ToString()))
        {
            PlayerPrefsX.SetBool(ETutorialTrigger.IsShowMastering.ToString(), true);
            MainContext.Dialog_Mastery_Show = true;
        }
    }

    public void CheckNewMap()
    {
        // The new-map dialog is shown once per device and only at exactly rank level 3.
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel() == 3)
        {
            if (!PlayerPrefsX.GetBool(ETutorialTrigger.IsShowNewMap.ToString()))
            {
                PlayerPrefsX.SetBool(ETutorialTrigger.IsShowNewMap.ToString(), true);
                MainContext.Dialog_NewMap_Show = true;
            }
        }
    }

    /// <summary>
    /// Stops every coroutine on this behaviour first, so hints queued by DelayAndExecute or Delay
    /// cannot appear later, and then clears all dialog flags.
    /// </summary>
    private void HideAllDailogTriggers()
    {
        Debug.Log("HideAllDailogTriggers");
        StopAllCoroutines();
        MainContext.Dialog_1_Show = false;
        MainContext.Dialog_2_Show = false;
        MainContext.Dialog_3_Show = false;
        MainContext.Dialog_4_Show = false;
        MainContext.Dialog_5_Show = false;
        MainContext.Dialog_6_Show = false;
        MainContext.Dialog_6a_Show = false;
        MainContext.Dialog_7_Show = false;
        MainContext.Dialog_8_Show = false;
        MainContext.Dialog_9_Show = false;
        MainContext.Dialog_10_Show = false;
        MainContext.Dialog_13_Show = false;
        MainContext.Dialog_14_Show = false;
        MainContext.Dialog_ArmorStart_Show = false;
        MainContext.Dialog_Mastery_Show = false;
        MainContext.Dialog_NewMap_Show = false;
        MainContext.Dialog_AfterThirdBattle_Show = false;
        MainContext.Dialog_6b_Show = false;
    }

    /// <summary>
    /// Unlike HideAllDailogTriggers, it leaves pending coroutines and stage hints alone and clears
    /// only four contextual dialogs, and it does nothing while a modal window is open.
    /// </summary>
    private void HideDailogTriggers()
    {
        if (ModaleWindowsController.Instance.IsActiveModaleWindow)
        {
            Debug.Log("HideDailogTriggers return - есть активные модальные окна");
            return;
        }

        if (MainContext.Dialog_NewMap_Show)
        {
            MainContext.Dialog_NewMap_Show = false;
        }

        if (MainContext.Dialog_Mastery_Show)
        {
            MainContext.Dialog_Mastery_Show = false;
        }

        if (MainContext.Dialog_AfterThirdBattle_Show)
        {
            MainContext.Dialog_AfterThirdBattle_Show = false;
        }

        if (MainContext.Dialog_8_Show)
        {
            MainContext.Dialog_8_Show = false;
        }
    }

    public void ShowAfterThirdBattleDialog()
    {
        // Shown after 1 s with no IsSelectBattle check; HideAllDailogTriggers cancels it if it
        // runs first.
        StartCoroutine(DelayAndExecute(1.0f, () => { MainContext.Dialog_AfterThirdBattle_Show = true; }));
    }

    public bool IsUpgradeWeaponActive()
    {
        bool isActive = false;
        
        // Only exactly 2 battles can give true, and then only in the armor, upgrade-start,
        // upgrade-end or complete stage; for example, 3 battles always gives false. The single |
        // on bools evaluates every comparison but gives the same result as ||.
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetBattlesCount() == 2)
        {
            isActive = _fsm.CurrentState.StageType == ETutorialStageType.TutorialBuyFirstArmorAndUpgrade |
                        _fsm.CurrentState.StageType == ETutorialStageType.TutorialStartWeaponUpgrade |
                        _fsm.CurrentState.StageType == ETutorialStageType.TutorialEndWeaponUpgrade |
                        _fsm.CurrentState.StageType == ETutorialStageType.TutorialComplete;
        }

        return isActive;
    }

    /// <summary>
    /// True only when the current stage is TutorialComplete.
    /// </summary>
    public bool IsTutorialComplete()
    {
        return GetState() == ETutorialStageType.TutorialComplete;
    }

    /// <summary>
    /// Locks the lobby by turning off every bottom button, the profile view and the finger gesture
    /// object.
    /// </summary>
    public void DeactivateAllLobby()
    {
        //Отключение
        LobbySceneManager.Instance.DownPanelController.DeactivateAllButton();
        LobbySceneManager.Instance.MainContext.MyProfileContextLobby.IsShow = false;
        LobbySceneManager.Instance.FingerGestue.gameObject.SetActive(false);
    }

    /// <summary>
    /// Undoes DeactivateAllLobby for the gesture object and the bottom buttons; the profile view it
    /// hid is not set back here.
    /// </summary>
    public void ActivateAllLobby()
    {
        //Нормальное положение для стаднартных окон
        LobbySceneManager.Instance.FingerGestue.gameObject.SetActive(true);
        LobbySceneManager.Instance.DownPanelController.ActivateAllButtonAfterTutorial();
    }
}
