/*
 * Base model for a player that reads and writes a PlayersData record and tracks a timed
 * invisibility. Every accessor checks PlayerData for null first, logs an error and returns a fixed
 * fallback instead of throwing, so callers get a value even before the record is assigned.
 * Invisibility runs as a DOTween interval sequence: starting it replaces any running one, and its
 * completion calls FinishInvisibility, which raises the finish event.
 */
using System;
using DG.Tweening;
using UnityEngine;

public abstract class PrimitivePlayerModel
{
    #region Properties
    public PlayersData PlayerData;
    #endregion

    #region Fields
    /// <summary>
    /// Both events start with an empty delegate, so raising them needs no subscriber; the model is
    /// passed as IPrimitivePlayerModel, which is null for a subclass that does not implement that
    /// interface.
    /// </summary>
    public event Action<IPrimitivePlayerModel, float> ActionStartInvisibility = delegate { };
    public event Action<IPrimitivePlayerModel> ActionFinishInvisibility = delegate { };

    /// <summary>
    /// Non-null and playing only while an invisibility interval runs; IsInvisible reads exactly
    /// that.
    /// </summary>
    protected Sequence _invisibilitySequence;
    #endregion

    #region Constructors
    protected PrimitivePlayerModel()
    {
    }
    #endregion

    #region Methods
    /// <summary>
    /// A missing record counts as dead, so checks gated on being alive skip the player.
    /// </summary>
    public virtual bool IsDead()
    {
        if (PlayerData == null)
        {
            Debug.LogErrorFormat("IsDead. Error: _playerData == null!");
            return true;
        }

        return PlayerData.hp <= 0;
    }

    public virtual bool IsInvisible()
    {
        return _invisibilitySequence != null && _invisibilitySequence.IsPlaying();
    }

    public virtual int GetInvisibilityTime()
    {
        if (PlayerData == null)
        {
            Debug.LogErrorFormat("GetInvisibilityTime. Error: _playerData == null!");
            return 0;
        }

        return PlayerData.GetInvisibleValue();
    }

    public virtual int GetId()
    {
        if (PlayerData == null)
        {
            Debug.LogErrorFormat("GetPlayerId. Error: _playerData == null!");
            return 0;
        }

        return PlayerData.id;
    }

    public virtual string GetName()
    {
        if (PlayerData == null)
        {
            Debug.LogErrorFormat("GetName. Error: _playerData == null!");
            return string.Empty;
        }

        return PlayerData.name;
    }

    public virtual int GetSpawnId()
    {
        if (PlayerData == null)
        {
            Debug.LogErrorFormat("GetSpawnId. Error: _playerData == null!");
            return 0;
        }

        return PlayerData.spawn;
    }

    public virtual string GetSquadId()
    {
        if (PlayerData == null)
        {
            Debug.LogErrorFormat("GetPlayerSquadId. Error: _playerData == null!");
            return string.Empty;
        }

        return PlayerData.squad;
    }

    public virtual string GetAvatarId()
    {
        if (PlayerData == null)
        {
            Debug.LogErrorFormat("GetAvatarId. Error: _playerData == null!");
            return "default";
        }

        return PlayerData.avatar;
    }

    public virtual string GetSquadAvatarId()
    {
        if (PlayerData == null)
        {
            Debug.LogErrorFormat("GetSquadAvatarId. Error: _playerData == null!");
            return "default";
        }

        return PlayerData.squadAvatar;
    }

    /// <summary>
    /// Negative hp is reported as 0, so hp -15 gives 0; a missing record gives 1, the same as
    /// GetMaxHp, so the player then shows as full health.
    /// </summary>
    public virtual int GetHp()
    {
        if (PlayerData == null)
        {
            Debug.LogErrorFormat("GetHp. Error: _playerData == null!");
            return 1;
        }

        return (int)Mathf.Clamp(PlayerData.hp, 0, Mathf.Infinity);
    }

    public virtual int GetMaxHp()
    {
        if (PlayerData == null)
        {
            Debug.LogErrorFormat("GetMaxHp. Error: _playerData == null!");
            return 1;
        }

        return PlayerData.maxHp;
    }

    public virtual string GetWeaponId()
    {
        if (PlayerData == null)
        {
            Debug.LogErrorFormat("GetWeaponId. Error: _playerData == null!");
            return string.Empty;
        }

        return PlayerData.weaponId;
    }

    public virtual float GetHeadshotProtectionValue()
    {
        if (PlayerData == null)
        {
            Debug.LogErrorFormat("GetHeadshotProtectionValue. Error: _playerData == null!");
            return 0f;
        }

        return PlayerData.GetHeadshotProtection();
    }

    public virtual int GetLevel()
    {
        if (PlayerData == null)
        {
            Debug.LogErrorFormat("GetLevel. Error: _playerData == null!");
            return 1;
        }

        return PlayerData.level;
    }

    public virtual int GetSkillRating()
    {
        if (PlayerData == null)
        {
            Debug.LogErrorFormat("GetSkillRating. Error: _playerData == null!");
            return 0;
        }

        return PlayerData.skillRating;
    }

    public virtual void RestoreHp()
    {
        if (PlayerData == null)
        {
            Debug.LogErrorFormat("RestoreHp. Error: _playerData == null!");
            return;
        }

        PlayerData.hp = PlayerData.maxHp;
    }

    public virtual void SetSpawn(int spawnId)
    {
        if (PlayerData == null)
        {
            Debug.LogErrorFormat("SetSpawn. Error: _playerData == null!");
            return;
        }

        PlayerData.spawn = spawnId;
    }

    /// <summary>
    /// Killing the running sequence restarts the timer: calling with 5 while 2 seconds remain ends
    /// invisibility 5 seconds from now, and the killed sequence never calls FinishInvisibility.
    /// </summary>
    public void StartInvisibility(float invisibilityTime)
    {
        if (_invisibilitySequence != null &&
            _invisibilitySequence.IsPlaying())
        {
            _invisibilitySequence.Kill();
        }

        _invisibilitySequence = DOTween.Sequence();
        _invisibilitySequence.AppendInterval(invisibilityTime).OnComplete(FinishInvisibility);

        ActionStartInvisibility?.Invoke(this as IPrimitivePlayerModel, invisibilityTime);
    }

    /// <summary>
    /// Also the sequence's completion callback; called directly it cuts invisibility short. The
    /// finish event is raised even when nothing was running.
    /// </summary>
    public void FinishInvisibility()
    {
        if (_invisibilitySequence != null &&
            _invisibilitySequence.IsPlaying())
        {
            _invisibilitySequence.Kill();
        }

        ActionFinishInvisibility?.Invoke(this as IPrimitivePlayerModel);
    }
    #endregion
}
