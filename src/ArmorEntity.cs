/*
 * Works out armor stats for the player by combining static balance data with the player's owned
 * armor record. The active armor is found by matching the player's armoryActive id against the
 * owned list. Effective stats start from base values, add each owned upgrade and, while paint
 * charges remain, the camouflage bonus. It also builds rounded minimum and maximum stat ranges
 * across all armors and upgrades, held in two ArmoryValues instances. AddMaxValueWeapon and
 * AddMinValueWeapon must run before the matching getters return anything other than zeros.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;

public class ArmorEntity : IArmory
{
    /// <summary>
    /// Reused buffer that GetActiveArmoryCamouflage clears and refills from static data on each
    /// call.
    /// </summary>
    private List<ArmoryCamouflagesBalanceData> _armoryCamouflagesList = new List<ArmoryCamouflagesBalanceData>();
    private IStaticData _staticData;
    private IPlayerEntity _player;

    public ArmorEntity(IStaticData staticData, IPlayerEntity player)
    {
        _staticData = staticData;
        _player = player;
    }

    public void Dispose()
    {
		
    }

	/// <summary>
	/// Returns the owned armor entry whose id equals the player's active armor id. Returns null
	/// when the player owns no armor or when no entry matches.
	/// </summary>
	public CustomPlayerDataArmor GetActiveArmory()
	{
        string currentArmorId = _player.GetData().armoryActive;

        if (_player == null
            || _player.GetData() == null
            || _player.GetData().armory.Count == 0)
        {
            return null;
        }

        return _player.GetData().armory.Find(f=> f.armorId == currentArmorId);
	}

    public ArmoryBalanceData GetActiveArmoryStaticData()
    {
        string currentArmorId = _player.GetData().armoryActive;

        if (_staticData == null
            || _staticData.GetArmorData() == null)
        {
            return null;
        }

        // Looks up balance data for the active id even if the player does not own that armor.
        return _staticData.GetArmorDataFromID(currentArmorId);
    }

    public ArmoryCamouflagesBalanceData GetActiveArmoryCamouflage()
	{
        ArmoryCamouflagesBalanceData result = null;
		CustomPlayerDataArmor activeArmory = GetActiveArmory();
        // The list is rebuilt on every call, so changes to the static camouflage data show up
        // immediately.
        _armoryCamouflagesList.Clear();
        Utils.AddLists(_armoryCamouflagesList, _staticData.GetArmoryCamouflages());
        // A camouflage counts only while it still has paint charges; with paintLeft at 0 the
        // result is null even if a paint id is stored.
        if (activeArmory != null
            && activeArmory.paint != null
            && activeArmory.paintLeft > 0)
        {
            result = _armoryCamouflagesList.Find(f => f.id == activeArmory.paint);
        }
        return result;
	}

    /// <summary>
    /// Builds effective stats for any armor id: base values, plus every owned upgrade, plus the
    /// camouflage bonus while charges remain. An armor the player does not own gets base values
    /// only. An unknown id logs an error and returns a default-initialized result.
    /// </summary>
    public ArmoryBalanceData GetArmoryBalance(string idArmor)
    {
        ArmoryBalanceDataDeserialize bal = new ArmoryBalanceDataDeserialize();
        ArmoryBalanceData res = _staticData.GetArmorDataFromID(idArmor);
        if (res != null)
        {
            bal.id = res.id;
            bal.hp = res.hp;
            bal.armory = res.armory;
            bal.headshotProtect = res.headshotProtect;
            bal.invisible = res.invisible;

            // Upgrades and paint are read from the player's record for this armor, not from the
            // active armor.
            CustomPlayerDataArmor playerArmor = _player.GetData().armory.Find(f => f.armorId == idArmor);
            if (playerArmor != null)
            {
                // Upgrade
                foreach (var upg in playerArmor.upgrades)
                {
                    ArmoryUpgradesBalanceData u = _staticData.GetUpgradeArmorDataFromID(upg);
                    bal.hp += u.hp;
                    bal.armory += u.armory;
                    bal.headshotProtect += u.headshotProtect;
                    bal.invisible += u.invisible;
                }

                // Camouflage
                string paint = playerArmor.paint;
                int paintLeft = playerArmor.paintLeft;
                if (paint != null && paintLeft > 0)
                {
                    ArmoryCamouflagesBalanceData c = _staticData.GetArmoryCamouflagesFromID(paint);
                    bal.hp += c.hp;
                    bal.armory += c.armory;
                    bal.headshotProtect += c.headshotProtect;
                    bal.invisible += c.invisible;

                    // The health factor is applied after the flat additions. For example, base 100
                    // plus upgrade 20 plus camo 10 gives 130; a factor of 0.1 adds (int)13, for
                    // 143.
                    bal.hp += (int)(bal.hp * c.healthFactorAdd);
                }
            }
        }
        else
        {
            Debug.LogError("Armor is not found");
        }
        return new ArmoryBalanceData(bal);
    }

    /// <summary>
    /// Same sum as GetArmoryBalance, but for the active armor and without healthFactorAdd. It
    /// requires an active armor to exist and to have static data.
    /// </summary>
    public ArmoryBalanceData GetActiveArmoryBalance()
    {
        ArmoryBalanceDataDeserialize bal = new ArmoryBalanceDataDeserialize();
        ArmoryBalanceData res = _staticData.GetArmorDataFromID(GetActiveArmory().armorId);
        bal.id = GetActiveArmory().armorId;
        bal.hp = res.hp;
        bal.armory = res.armory;
        bal.headshotProtect = res.headshotProtect;
        bal.invisible = res.invisible;
        foreach (var upg in GetActiveArmory().upgrades)
        {
            ArmoryUpgradesBalanceData u = _staticData.GetUpgradeArmorDataFromID(upg);
            bal.hp += u.hp;
            bal.armory += u.armory;
            bal.headshotProtect += u.headshotProtect;
            bal.invisible += u.invisible;
        }

        string paint = GetActiveArmory().paint;
        int paintLeft = GetActiveArmory().paintLeft;
        if (paint != null && paintLeft > 0)
        {
            ArmoryCamouflagesBalanceData c = _staticData.GetArmoryCamouflagesFromID(paint);
            bal.hp += c.hp;
            bal.armory += c.armory;
            bal.headshotProtect += c.headshotProtect;
            bal.invisible += c.invisible;
        }
        return new ArmoryBalanceData(bal);
    }

    public string GetActiveArmoryPaint()
    {
        string res = string.Empty;
        if (GetActiveArmory() != null)
        {
            res = GetActiveArmory().paint;
        }
        return res;
    }

    /// <summary>
    /// When the active armor has run out of paint charges, the paint is cleared through the global
    /// Player instance, not through the injected _player.
    /// </summary>
    public void CheckCamArmor()
    {
        CustomPlayerDataArmor armor = GetActiveArmory();
        if(armor != null)
        {
            int left = armor.paintLeft;
            if(left <= 0)
            {
                MonoBehaviourSingleton<GameEnvironment>.Instance.Player.ClearArmorPaint();
            }
        }
    }

    /// <summary>
    /// Returns the shared instance filled by AddMaxValueWeapon. Its fields stay 0 until that method
    /// has run.
    /// </summary>
    public ArmoryValues GetMaxValuesArmory()
    {
        return MaxValuesArmory;
    }

    public ArmoryValues GetMinValuesArmory()
    {
        return MinValuesArmory;
    }

    /// <summary>
    /// Both instances are reused: each Add call overwrites their fields in place, so callers
    /// holding the reference see the updated values.
    /// </summary>
    ArmoryValues MaxValuesArmory = new ArmoryValues();
    ArmoryValues MinValuesArmory = new ArmoryValues();
    /// <summary>
    /// For each armor, pairs it with every upgrade whose armoryName matches its id. For each stat,
    /// it keeps the largest base-plus-upgrade value among upgrades of that stat's type. The results
    /// are then rounded up to multiples of 10, with headroom.
    /// </summary>
    public void AddMaxValueWeapon()
    {
        ReadOnlyCollection<ArmoryBalanceData> armory = _staticData.GetArmorData();
        ReadOnlyCollection<ArmoryUpgradesBalanceData> armoryUpdate = _staticData.GetUpgradeArmorData();
        // Reset first so repeated calls recompute the maximum instead of keeping an older, larger
        // value.
        MaxValuesArmory.Armor = 0;
        MaxValuesArmory.Hp = 0;
        MaxValuesArmory.Antihead = 0;
        MaxValuesArmory.Inviz = 0;
        foreach (var weap in armory)
        {
            foreach (var weapON in armoryUpdate)
            {
                if (weapON.armoryName == weap.id)
                {
                    if (weapON.type == UpgradeTypes.armor.ToString())
                    {
                        int cur = weap.armory + weapON.armory;
                        if (cur > MaxValuesArmory.Armor)
                        {
                            MaxValuesArmory.Armor = cur;
                        }
                    }
                    if (weapON.type == UpgradeTypes.health.ToString())
                    {
                        int cur = weap.hp + weapON.hp;
                        if (cur > MaxValuesArmory.Hp)
                        {
                            MaxValuesArmory.Hp = cur;
                        }
                    }
                    if (weapON.type == UpgradeTypes.antihead.ToString())
                    {
                        float cur = weap.headshotProtect + weapON.headshotProtect;
                        if (cur > MaxValuesArmory.Antihead)
                        {
                            MaxValuesArmory.Antihead = cur;
                        }
                    }
                    if (weapON.type == UpgradeTypes.invis.ToString())
                    {
                        int cur = weap.invisible + weapON.invisible;
                        if (cur > MaxValuesArmory.Inviz)
                        {
                            MaxValuesArmory.Inviz = cur;
                        }
                    }
                }
            }
        }
        // The battle maxHp setting is added on top of the best armor health.
        MaxValuesArmory.Hp += _staticData.GetSettings().battle.maxHp;

        // Adds 5% and rounds up to a multiple of 10: 57 becomes ceil(5.7 × 1.05 = 5.985) = 6,
        // giving 60.
        MaxValuesArmory.Armor = Mathf.Ceil((MaxValuesArmory.Armor*0.1f)*1.05f)*10f;
        MaxValuesArmory.Hp = Mathf.Ceil((MaxValuesArmory.Hp * 0.1f) * 1.05f)*10f;
        // Invisibility is only rounded up to the next multiple of 10 (23 becomes 30), with no
        // extra margin.
        MaxValuesArmory.Inviz = Mathf.Ceil((MaxValuesArmory.Inviz * 0.1f)) * 10f;
        // Headshot protection is scaled by 200 instead of rounded.
        MaxValuesArmory.Antihead = MaxValuesArmory.Antihead  * 200;
    }

    /// <summary>
    /// Finds the smallest base value of each stat across all armors, ignoring upgrades, then rounds
    /// down to multiples of 10 with a 10% margin. The minimum health is the battle maxHp setting,
    /// not an armor value.
    /// </summary>
    public void AddMinValueWeapon()
    {
        ReadOnlyCollection<ArmoryBalanceData> armory = _staticData.GetArmorData();
        // Seeds the minimums from the first armor, so the static armor list must not be empty.
        ArmoryBalanceData firstARmor = armory[0];
        MinValuesArmory.Armor = firstARmor.armory;
        MinValuesArmory.Hp = _staticData.GetSettings().battle.maxHp;
        MinValuesArmory.Antihead = firstARmor.headshotProtect;
        MinValuesArmory.Inviz = firstARmor.invisible;
        foreach (var weap in armory)
        {
            float cur = 0;

            cur = weap.armory;
            if (cur < MinValuesArmory.Armor)
            {
                MinValuesArmory.Armor = cur;
            }
            cur = weap.headshotProtect;
            if (cur < MinValuesArmory.Antihead)
            {
                MinValuesArmory.Antihead = cur;
            }
            cur = weap.invisible;
            if (cur < MinValuesArmory.Inviz)
            {
                MinValuesArmory.Inviz = cur;
            }
        }

        // Removes 10% and rounds down to a multiple of 10: 45 becomes floor(4.5 × 0.9 = 4.05) = 4,
        // giving 40.
        MinValuesArmory.Armor = Mathf.Floor((MinValuesArmory.Armor * 0.1f) * 0.9f) * 10f;
        MinValuesArmory.Hp = Mathf.Floor((MinValuesArmory.Hp * 0.1f)  * 0.9f)*10;
        MinValuesArmory.Antihead = Mathf.Floor((MinValuesArmory.Antihead * 0.1f)  * 0.9f) * 10f;
        MinValuesArmory.Inviz = Mathf.Floor((MinValuesArmory.Inviz * 0.1f))*10f;
    }

    /// <summary>
    /// Returns the armor with the lowest unlock level above the player's current rank, or null when
    /// every armor is already unlocked.
    /// </summary>
    public ArmoryBalanceData GetNextLockedArmory()
    {
        ArmoryBalanceData res = null;

        // Sorts a copy, so the static list keeps its order; armors with equal unlock levels may
        // come back in any order.
        List<ArmoryBalanceData> sortedArmory = new List<ArmoryBalanceData>();
        Utils.AddLists(sortedArmory, _staticData.GetArmorData());
        sortedArmory.Sort(delegate (ArmoryBalanceData a1, ArmoryBalanceData a2)
        {
            return a1.unlockLevel.CompareTo(a2.unlockLevel);
        }
        );

        res = sortedArmory.Find(armory => armory.unlockLevel > _player.GetCurrentRankLevel());

        return res;
    }

    public bool IsHasArmory()
    {
        return _player.GetData().armory.Count > 0;
    }
}

public class ArmoryValues
{
    public float Armor;
    public float Hp;
    public float Antihead;
    public float Inviz;
}
