/*
 * Tracks a player's energy, soft and hard currency (each split into a regular and a bonus balance)
 * and tickets. It reads and changes balances through the shared player data object. Energy is
 * stored as a count plus a timestamp, and the current value is derived from server time and the
 * lobby settings' regeneration timeout and cap. Debit methods check the combined total before
 * changing anything and spend the regular balance before the bonus one. Changes are persisted only
 * when `_player.UpdateData()` runs, either through the `update` flag or by the caller.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class ResourcesEntity : IResourcesEntity
{
	INetworkProvider _networkProvider;
	IPlayerEntity _player;
	private ITickable _timers;
	private IStaticData _staticData;

	public ResourcesEntity(INetworkProvider networkProvider,  IPlayerEntity player, ITickable timers, IStaticData staticData)
	{
		_networkProvider = networkProvider;
		_player = player;
		_timers = timers;
		_staticData = staticData;
	}

	public void Dispose()
	{
	}

	/// <summary>
	/// Derives current energy from the stored count and the seconds elapsed since the stored energy
	/// time. A zero timestamp or a stored count already at the cap counts as full. Example: cap 5,
	/// stored 2, timeout 300 s, elapsed 700 s: 700/300 gives 2, so the result is min(4, 5) = 4.
	/// `leftTimeSeconds` receives `Utils.lostTime` of the timeout and the elapsed time, or 0 when
	/// full.
	/// </summary>
	public int GetCulculateEnergy(ref long leftTimeSeconds)
	{
		if ((GetEnergyTime() == 0) | (GetEnergy() == _staticData.GetSettings().lobby.energyMax))
		{
			leftTimeSeconds = 0;
			return _staticData.GetSettings().lobby.energyMax;
		}

		float countEnergy = GetEnergy();
		leftTimeSeconds = 0;

		if (GetEnergy() < _staticData.GetSettings().lobby.energyMax)
		{
			long lobbytime = _timers.GetServerTimeSeconds() - GetEnergyTime();
			leftTimeSeconds = Utils.lostTime(_staticData.GetSettings().lobby.energyTimeout, lobbytime);
			float addEnergy = Mathf.Floor(lobbytime / _staticData.GetSettings().lobby.energyTimeout);
			countEnergy = Mathf.Min(GetEnergy() + addEnergy, _staticData.GetSettings().lobby.energyMax);
		}

		return (int)countEnergy;
	}

	/// <summary>
	/// Seconds until the stored energy reaches `countEnergy`: the remaining time from
	/// `GetCulculateEnergy` plus one full timeout per extra unit. Example: stored 2, target 4, cap
	/// 5, remaining 120 s, timeout 300: 120 + 1*300 = 420. The result is 0 when the target is not
	/// above the stored count or exceeds the cap.
	/// </summary>
	public int GetCulculateEnergyByCount(int countEnergy)
	{
		int costTimeout = 0;
		int energyToAdd = countEnergy - GetEnergy();

		if (energyToAdd > 0 && _staticData.GetSettings().lobby.energyMax >= countEnergy)
		{
			long fullTimeout = 0;
			GetCulculateEnergy(ref fullTimeout);

			if (_staticData.GetSettings().lobby.energyMax - GetEnergy() > 1)
			{
				costTimeout = (int)fullTimeout;
				costTimeout += (energyToAdd - 1) * _staticData.GetSettings().lobby.energyTimeout;
			}
			else
			{
				costTimeout = (int)fullTimeout;
			}
		}

		return costTimeout;
	}

	// restore energy
	public void RestoreEnergy()
	{
		var customPlayerData = _player.GetData();
		var energySettings = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetSettings().lobby;

		long leftTimeSeconds = 0;
		// Buys every missing unit up to the cap, measured against the regenerated value rather
		// than the stored count.
		int amount = energySettings.energyMax - GetCulculateEnergy(ref leftTimeSeconds);

		if (amount > 0)
		{
			var realCost = amount * energySettings.energyRestoreRealPrice;
			customPlayerData.CreditEnergy(amount, _timers.GetServerTimeSeconds());
			_networkProvider.RestoreEnergy ();
			CustomEventDelegate.OnEvent (new CEAchievements () {
				AchievementEventType = AchievementEventType.ENERGYBUYER,
				Count = amount
			});

			CustomEventDelegate.OnEvent (new CEAnalyticsResources () {
				flowType = GameAnalyticsSDK.GAResourceFlowType.Source,
				amount = amount,
				resourceCurrency = AnalyticsResoucesCurrency.energy,
				itemId = "energyPack",
				itemType = AnalyticsItemType.purchaseInGame
			});

			// The hard-currency label is read after the energy credit but before the debit, so it
			// reflects the balance before payment.
			var fromLobby = (AnalyticsResoucesCurrency)(_player.GetData()
				.resource_real > 0
					? AnalyticsResoucesCurrency.gold
					: AnalyticsResoucesCurrency.goldBonus);
			CustomEventDelegate.OnEvent (new CEAnalyticsResources () {
				flowType = GameAnalyticsSDK.GAResourceFlowType.Sink,
				amount = realCost,
				resourceCurrency = fromLobby,
				itemId = "energyPack",
				itemType = AnalyticsItemType.purchaseInGame
			});

			CustomEventDelegate.OnEvent (new CEAnalytics () {
				EventName = AnalyticsEventName.EnergyBought_v1,
				IsHasEventValue = true,
				EventValue = realCost,
				Parameters = new System.Collections.Generic.Dictionary<string, object> () {
					{ "fromLobby", fromLobby.ToString () }
				}
			});
			// The debit runs without its own persist, so the single `UpdateData` below saves the
			// energy credit and the currency debit together.
			DebitReal(realCost);
			_player.UpdateData();
		}
	}

	public void RestoreEnergySocial()
	{
		Debug.Log("RestoreEnergySocial is not implemented");
	}

	public void CreditEnergy(int value)
	{
		_player.GetData().CreditEnergy(value, _timers.GetServerTimeSeconds());
	}

	public bool DebitEnergy(int value)
	{
		long lostTime = 0;
		Debug.Log("GetCulculateEnergy = " + GetCulculateEnergy(ref lostTime));

		Debug.Log("Value = " + value);
		// When energy is at the cap, the count and timestamp are reset together so regeneration
		// starts from now. Below the cap, only the stored count is reduced and the running timer
		// is kept. Returns true on every path.
		int currentEnergy = GetCulculateEnergy(ref lostTime);
		if (currentEnergy == _staticData.GetSettings().lobby.energyMax)
		{
			var energyAfterLeft = currentEnergy - value ;
			_player.GetData().SetEnergyTimeUpdate(energyAfterLeft, _timers.GetServerTimeSeconds());
		}
		else
		{
			_player.GetData().DebitEnergy(value);
		}

		_player.UpdateData();
		Debug.Log("Energy = " + GetCulculateEnergy(ref lostTime));
		return true;
	}

	public int GetEnergy()
	{
		return _player.GetData().resource_energy;
	}

	public long GetEnergyTime()
	{
		return _player.GetData().resource_energyTime;
	}

	public int GetCurrencyMoney()
	{
		return _player.GetData().resource_money + _player.GetData().resource_moneyBonus;
	}

	public int GetCurrencyReal()
	{
		return _player.GetData().resource_real + _player.GetData().resource_realBonus;
	}

	/// <summary>
	/// Fails without changes when the combined total is short. Otherwise it spends the regular
	/// balance first and the bonus for the rest. Example: regular 30, bonus 50, value 50 leaves
	/// regular 0 and bonus 30.
	/// </summary>
	public bool DebitMoney(int value, bool update = false)
	{
		if (GetCurrencyMoney()-value<0)
		{
			return false;
		}

		if (_player.GetData().resource_money>=value)
		{
			_player.GetData().DebitMoney(value);
		}
		else
		{
			int tempMoney = (value - _player.GetData().resource_money);
			_player.GetData().DebitMoney(_player.GetData().resource_money);
			_player.GetData().DebitMoneyBonus(tempMoney);
	}

		if (update)
		{
			_player.UpdateData();
		}

		return true;
	}

	public bool CreditMoney(int value, bool update = false)
	{
		_player.GetData().CreditMoney(value);

		if (update)
		{
			_player.UpdateData();
		}

		return true;
	}


	public bool CreditMoneyBonus(int value, bool update = false)
	{
		_player.GetData().CreditMoneyBonus(value);

		if (update)
		{
			_player.UpdateData();
		}

		return true;
	}

	/// <summary>
	/// Same split as `DebitMoney` for hard currency. The quest spend event fires only after a
	/// successful debit.
	/// </summary>
	public bool DebitReal(int value, bool update = false)
	{
		if (GetCurrencyReal() - value < 0)
		{
			return false;
		}
		if (_player.GetData().resource_real>=value)
		{
			_player.GetData().DebitReal(value);
		}
		else
		{
			int tempReal = (value - _player.GetData().resource_real);
			_player.GetData().DebitReal(_player.GetData().resource_real);
			_player.GetData().DebitRealBonus(tempReal);
		}

		if (update)
		{
			_player.UpdateData();
		}
		
		CustomEventDelegate.OnEvent (new CEQuests () {
			QuestEventType = QuestEventType.GOLD_SPEND_DAY,
			Count = value
		});

		return true;
		
	}

	public bool CreditReal(int value, bool update = false)
	{
		_player.GetData().CreditReal(value);

		if (update)
		{
			_player.UpdateData();
		}
		return true;	
	}

	public bool CreditRealBonus(int value, bool update = false)
	{
		_player.GetData().CreditRealBonus(value);
		
		if (update)
		{
			_player.UpdateData();
		}
		return true;	
	}

	public bool CreditExp(int value)
	{
		_player.GetData().CreditExp(value);
		return true;
	}

	// tickets

	public int GetTickets()
	{
		var data = _player.GetData ();
		// Returns -1 when there is no player data, so `DebitTickets` then fails for any
		// non-negative value.
		return (data != null)
			? data.resource_tickets
					: -1;
	}

	public bool DebitTickets(int value, bool update=false)
	{
		if (GetTickets()-value<0)
		{
			return false;
		}
		
		_player.GetData().DebitTickets(value);
		if (update)
		{
			_player.UpdateData();
		}
		return true;
	}

	public bool CreditTickets(int value, bool update=false)
	{
		_player.GetData().CreditTickets(value);
		if (update)
		{
			_player.UpdateData();
		}
		return true;	
	}

}
