/*
 * Holds one enemy player's battle state on top of PrimitivePlayerModel and relays each change as
 * an event. Server-driven calls (SetPlayerData, Respawn, Shoot, Hit, Damage, ChangePosition)
 * update PlayerData and raise the matching event. SetPlayerData, Respawn and ChangePosition may
 * start invisibility, while shooting or dying ends it. A DOTween delayed call clears the
 * assistance flag after the battle's timeout, unless the local player is dead at that moment.
 */
using System;
using DG.Tweening;


public class EnemyModel : PrimitivePlayerModel, IEnemyModel
{
    #region Action

    /// <summary>
    /// Events start with empty handlers so they can be raised without a null check.
    /// </summary>
    public event Action ActionRespawn = () => { };
    public event Action<HitData> ActionDamage = (a) => { };
	public event Action<ShotData> ActionShoot = (a) => { };
	public event Action<HitData> ActionHit = (a) => { };
	public event Action<HitData> ActionDie = (a) => { };
	public event Action<PlayersData> ActionCreated = (a) => { } ;
	public event Action<int, int> ActionStartChangePosition = (a, b) => { };

	#endregion

	private bool _isAssistance;
	/// <summary>
	/// Created on first activation with auto-kill off, so it can be paused and restarted instead of
	/// recreated. Dispose kills it.
	/// </summary>
	private Tween _assistanceStatusTween;

	public EnemyModel(PlayersData playerData)
	{
	    PlayerData = playerData;
	}

	public void Dispose()
	{
	    if (_assistanceStatusTween != null)
	    {
            _assistanceStatusTween.Kill(false);
	        _assistanceStatusTween = null;
	    }
	}

    public void SetPlayerData(PlayersData playerData)
	{
        PlayerData = playerData;
	    // Passing true adds the configured battle invisibility duration to the player data's own
	    // invisibility.
	    CheckStartInvisiblity(true);
        ActionCreated(playerData);
	}

	public bool IsAssistance()
	{
	    return _isAssistance;
	}

    public void SetAssistance(bool isActive)
	{
	    // Setting the same value again does nothing, so an already active flag does not restart
	    // its timer.
	    if (isActive == _isAssistance)
	    {
	        return;
	    }

	    if (isActive)
	    {
	        if (_assistanceStatusTween == null)
	        {
	            _assistanceStatusTween = DOVirtual.DelayedCall(
	                MonoBehaviourSingleton<GameEnvironment>.Instance.BattleModel.GetEnemyAssistanceTimeout(), () =>
	                {
	                    // If the local player is dead when the timeout fires, the flag stays set.
	                    if (MonoBehaviourSingleton<GameEnvironment>.Instance.BattleModel.PlayerModel.GetCurrentStateType() !=
	                        PlayerBattleState.Die)
	                    {
	                        _isAssistance = false;
	                    }
	                }).SetAutoKill(false);
	        }
	        else
	        {
	            // Reactivation restarts the existing tween from the beginning, giving the full
	            // timeout again.
	            _assistanceStatusTween.Restart(true);
	        }
	    }
	    else
	    {
	        // Pausing keeps the tween for a later restart, and its callback does not fire while
	        // paused.
	        _assistanceStatusTween.Pause();
	    }

	    _isAssistance = isActive;
	}

    public void Respawn(ReviveData reviveData)
	{
		SetSpawn(reviveData.spawnId);
		RestoreHp();

		CheckStartInvisiblity();

        ActionRespawn();
	}

    public void Shoot(ShotData shotData)
    {
        if(IsInvisible())
        {
            FinishInvisibility();
        }
		ActionShoot(shotData);
	}

    public void Hit(HitData hitData)
	{
		ActionHit(hitData);
	}

    public void Damage(HitData hitData)
	{
        int hp = hitData.hp;
		// hp is taken directly from the hit data, not computed locally.
		PlayerData.hp = hp;

		ActionDamage(hitData);

		if(hitData.isTargetDead)
		{
            // The spawn is set to 0 on death, before ActionDie listeners run.
            PlayerData.spawn = 0;
            if (IsInvisible())
            {
                FinishInvisibility();
            }
            ActionDie(hitData);
		}
	}

    public void ChangePosition(int oldSpawnId, int newSpawnId)
	{
		if(PlayerData == null)
		{
			UnityEngine.Debug.LogErrorFormat ("ChangePosition. Error: _playerData == null!");
			return;
		}

		PlayerData.spawn = newSpawnId;

		CheckStartInvisiblity();

		ActionStartChangePosition(oldSpawnId, newSpawnId);
	}


    private void CheckStartInvisiblity(bool isInit = false)
    {
        // Negative ids are treated as bots and never become invisible.
        if (PlayerData.id < 0)
        {
            UnityEngine.Debug.LogFormat("CheckStartInvisibility. Bot id: {0}  - can't be invisible.", PlayerData.id);
            return;
        }
        // The data's invisibility value is scaled by 0.001. Example: 3000 gives 3, and on init a
        // settings duration of 5 makes it 8. Invisibility starts only when the result is above 0.
        float invisible = PlayerData.GetInvisibleValue() * 0.001f;
        if (isInit)
            invisible += MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetSettings().battle.invisibilityDuration;
        if (invisible > 0)
        {
            StartInvisibility(invisible);
        }
    }

    #region Inherited

    public override bool IsDead()
    {
        return base.IsDead();
    }

    public override bool IsInvisible()
    {
        return base.IsInvisible();
    }

    public override int GetInvisibilityTime()
    {
        return base.GetInvisibilityTime();
    }

    public override int GetId()
    {
        return base.GetId();
    }

    public override string GetName()
    {
        return base.GetName();
    }

    public override int GetSpawnId()
    {
        return base.GetSpawnId();
    }

    public override string GetSquadId()
    {
        return base.GetSquadId();
    }

    public override string GetAvatarId()
    {
        return base.GetAvatarId();
    }

    public override string GetSquadAvatarId()
    {
        return base.GetSquadAvatarId();
    }

    public override int GetHp()
    {
        return base.GetHp();
    }

    public override int GetMaxHp()
    {
        return base.GetMaxHp();
    }

    public override string GetWeaponId()
    {
        return base.GetWeaponId();
    }

    public override float GetHeadshotProtectionValue()
    {
        return base.GetHeadshotProtectionValue();
    }

    public override int GetSkillRating()
    {
        return base.GetSkillRating();
    }

    #endregion
}
