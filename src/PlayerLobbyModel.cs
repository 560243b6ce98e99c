/*
 * Keeps the local player's lobby wallet, which holds two currencies, each split into a base and a
 * bonus balance. It checks, debits and credits these balances. The constructor caches the player's
 * data and the lobby model. LoadingComplete must come later, once the lobby model has its squad
 * model, and it asks that model for the player's squad. A debit reports success through a ref
 * flag. On a shortage it raises the matching shortage event and changes nothing. Otherwise it
 * sends a sink analytics event, takes the amount and raises ActionUpdateResources.
 */
using GameAnalyticsSDK;
using Newtonsoft.Json;
using System;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

[System.Serializable]
public class PlayerLobbyData {
    //---------------------------------------------
    // fields
    //---------------------------------------------
    public string id;

    public CustomPlayerDatas dataPlayer;
}

public class PlayerLobbyModel {
    //---------------------------------------------
    // events
    //---------------------------------------------
    public event Action ActionNotHaveMoney = delegate { };
    public event Action ActionNotHaveReal = delegate { };
    public event Action ActionUpdateResources = delegate { };

    //---------------------------------------------
    // fields
    //---------------------------------------------

    private INetworkProvider _networkProvider;
    private CustomPlayerDatas _playerData;
    private LobbyModel _lobbyModel;
    private SquadLobbyModel _squadLobbyModel;

    /// <summary>
    /// Holds the local player's id and data record; the constructor fills both from the player
    /// entity.
    /// </summary>
    PlayerLobbyData _me = new PlayerLobbyData ();
	PlayerLobbyData _playerShow = new PlayerLobbyData ();

    //---------------------------------------------
    // methods
    //---------------------------------------------
    public PlayerLobbyModel(IPlayerEntity playerEntity, INetworkProvider networkProvider)
    {
        Debug.Log("PlayerLobbyModel load");
        _networkProvider = networkProvider;
        _playerData = playerEntity.GetData();
        _lobbyModel = MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel;

        if(_me == null)
        {
            _me = new PlayerLobbyData ();
        }
        
        _me.id = _playerData.id;
        _me.dataPlayer = _playerData;
    }

    /// <summary>
    /// Reads SquadLobbyModel from the lobby model at call time, so it must run after that model
    /// exists; calling it earlier leaves _squadLobbyModel null and the request call fails.
    /// </summary>
    public void LoadingComplete()
	{
        _squadLobbyModel = _lobbyModel.SquadLobbyModel;
        _squadLobbyModel.RequestMySquad();
    }

    public void Reset()
    {
    }

    /// <summary>
    /// Spendable money is base plus bonus, e.g. 30 base and 50 bonus give 80.
    /// </summary>
    private int GetMyMoney()
    {
        return _playerData.resource_money + _playerData.resource_moneyBonus;
    }

    private int GetMyReal()
	{
        return _playerData.resource_real + _playerData.resource_realBonus;
    }

    #region Resources

    /// <summary>
    /// Base money is spent first and only the remainder comes from bonus. For example, with 30
    /// base, 50 bonus and a value of 50, the check passes (50 &lt;= 80), base drops to 0 and bonus
    /// is debited by 20.
    /// </summary>
    public void DebitMoney (int value, AnalyticsItemType itemType, string itemId, ref bool isEnough)
	{
		// The caller's initial flag value is always overwritten; on a shortage CheckEnoughMoney
		// has already raised ActionNotHaveMoney and nothing is charged or reported.
		isEnough = CheckEnoughMoney(value);
        if (!isEnough)
		{
			return;
		}

        // The analytics currency is chosen from the balance before the debit: any base money at
        // all labels it Money, even when part of the amount comes from bonus.
        CustomEventDelegate.OnEvent(new CEAnalyticsResources
        {
            flowType = GAResourceFlowType.Sink,
            amount = value,
            resourceCurrency =
                _playerData.resource_money > 0 ? AnalyticsResoucesCurrency.Money : AnalyticsResoucesCurrency.MoneyBonus,
            itemId = itemId,
            itemType = itemType
        });
        
        if(_playerData.resource_money >= value)
        {
            _playerData.DebitMoney(value);
        }
        else
        {
            int moneyBonusValue = value - _playerData.resource_money;
            _playerData.DebitMoney(_playerData.resource_money);
            _playerData.DebitMoneyBonus(moneyBonusValue);
        }

        ActionUpdateResources();
    }

    /// <summary>
    /// Credits raise no ActionUpdateResources, unlike debits.
    /// </summary>
    public void CreditMoney (int value)
	{
		_playerData.CreditMoney(value);
	}

    public void DebitReal(int value, AnalyticsItemType itemType, string itemId, ref bool isEnough)
    {
        isEnough = CheckEnoughReal(value);
        if (!isEnough)
        {
            return;
        }

        CustomEventDelegate.OnEvent(new CEAnalyticsResources
        {
            flowType = GAResourceFlowType.Sink,
            amount = value,
            resourceCurrency = _playerData.resource_real > 0
                ? AnalyticsResoucesCurrency.Real
                : AnalyticsResoucesCurrency.RealBonus,
            itemId = itemId,
            itemType = itemType
        });

        // Unlike DebitMoney, the actual deduction and any base or bonus split are left to the
        // environment's resource service.
        MonoBehaviourSingleton<GameEnvironment>.Instance.Resources.DebitReal(value, false);
        ActionUpdateResources();
    }

    public void CreditReal (int value)
	{
		_playerData.CreditReal(value);
	}

    /// <summary>
    /// Has a side effect: a shortage raises ActionNotHaveMoney, so using it as a plain query also
    /// triggers whatever listens for that event. An amount equal to the total passes.
    /// </summary>
    public bool CheckEnoughMoney(int countRecourses)
    {
        bool value = countRecourses <= CurrentCountMoney();
        if(!value)
        {
            ActionNotHaveMoney();
        }
        return value;
    }
    
    public bool CheckEnoughReal(int countRecourses)
    {
        bool value = countRecourses <= CurrentCountReal();
        if(!value)
        {
            ActionNotHaveReal();
        }

        return value;
    }
    
    /// <summary>
    /// Tickets have no bonus part and no shortage event; this is a pure comparison.
    /// </summary>
    public bool IsEnoughTickets(int countRecourses)
    {
        return countRecourses <= _playerData.resource_tickets;
    }

    private int CurrentCountMoney()
	{
        return _playerData.resource_money + _playerData.resource_moneyBonus;
    }

    private int CurrentCountReal()
    {
        return _playerData.resource_real + _playerData.resource_realBonus;
    }
    #endregion
}
