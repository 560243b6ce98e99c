/*
 * Reads the player's owned weapons and works out their effective balance stats. Effective stats
 * start as a copy of a weapon's base balance in a WeaponBalanceDataDeserialize. Every installed
 * upgrade's deltas are added, then the current camouflage's deltas if it still has uses left, and
 * the result is wrapped in a new WeaponBalanceData. The class also keeps four WeaponValues objects
 * with per-type max and min stat bounds. They stay zero until AddMaxValueWeapon and
 * AddMinValueWeapon fill them, and the getters hand out those same objects, so callers see later
 * refreshes. Any type string other than "sniper" uses the rifle slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WeaponEntity : IWeapon
{
	private IStaticData _staticData;
	private IPlayerEntity _player;
	/// <summary>
	/// Scratch list reused by GetActiveWeaponCamouflage, which clears and refills it from static
	/// data on every call.
	/// </summary>
	List<WeaponCamouflagesBalanceData> _weaponCamouflagesList = new List<WeaponCamouflagesBalanceData>();

    public WeaponEntity(IStaticData staticData, IPlayerEntity player)
	{
		_staticData = staticData;
		_player = player;
	}

	public void Dispose()
	{
	}

	public int GetUpgradesCount()
	{
		// Totals upgrades over every owned weapon, not only the active one; for example 3 on one
		// weapon and 2 on another gives 5.
		return _player.GetData().weapon.Sum(weaponItem => weaponItem.upgrades.Count);
	}

	public CustomPlayerDataWeapon GetActiveWeapon()
	{
		return _player.GetActivePlayerWeapon();
	}

	public WeaponCamouflagesBalanceData GetActiveWeaponCamouflage()
	{
		WeaponCamouflagesBalanceData weaponCamouflageSelect = null;
		CustomPlayerDataWeapon weaponSelect = GetActiveWeapon();
		_weaponCamouflagesList.Clear();
		Utils.AddLists(_weaponCamouflagesList, _staticData.GetWeaponCamouflages());

		// A camouflage counts only while paint is set and paintLeft is above zero. Otherwise, or
		// if the id is not in static data, the result is null.
		if (weaponSelect != null && weaponSelect.paint != null && weaponSelect.paintLeft > 0)
		{
			weaponCamouflageSelect = _weaponCamouflagesList.Find(f => f.id == weaponSelect.paint);
		}
		return weaponCamouflageSelect;
	}

	public WeaponBalanceData GetActiveWeaponStaticData()
	{
		// Uses the weaponActive id stored in player data rather than GetActivePlayerWeapon.
		string idWeaponActive = _player.GetData().weaponActive;
		return _staticData.GetWeaponDataFromID(idWeaponActive);
	}

	public string GetNameModel3DActiveWeapon()
	{
		return GetActiveWeaponStaticData().model3d;
	}

	/// <summary>
	/// Copies only the combat stats of the base balance. Id, type, name and unlockLevel keep the
	/// defaults of a new WeaponBalanceDataDeserialize, and the player's upgrades and paint are not
	/// applied.
	/// </summary>
	public WeaponBalanceData GetWeaponNotActiveBalance(string weaponID)
	{
		WeaponBalanceDataDeserialize weaponBalanceDataDeserialize = new WeaponBalanceDataDeserialize();
		WeaponBalanceData oneWeaponBalanceData = _staticData.GetWeaponDataFromID(weaponID);

		weaponBalanceDataDeserialize.cage = oneWeaponBalanceData.cage;
		weaponBalanceDataDeserialize.damage = oneWeaponBalanceData.damage;
		weaponBalanceDataDeserialize.bulletSpeed = oneWeaponBalanceData.bulletSpeed;    
		weaponBalanceDataDeserialize.spreadBullet = oneWeaponBalanceData.spreadBullet;
		weaponBalanceDataDeserialize.spreadInc = oneWeaponBalanceData.spreadInc;
		weaponBalanceDataDeserialize.spreadReturn = oneWeaponBalanceData.spreadReturn;
		weaponBalanceDataDeserialize.shootTimeout = oneWeaponBalanceData.shootTimeout;
		weaponBalanceDataDeserialize.reloadTimeout = oneWeaponBalanceData.reloadTimeout;
		weaponBalanceDataDeserialize.recoilSecondMult = oneWeaponBalanceData.recoilSecondMult;
		weaponBalanceDataDeserialize.recoilLeft = oneWeaponBalanceData.recoilLeft;
		weaponBalanceDataDeserialize.recoilLeftMax = oneWeaponBalanceData.recoilLeftMax;
		weaponBalanceDataDeserialize.recoilRight = oneWeaponBalanceData.recoilRight;
		weaponBalanceDataDeserialize.recoilRightMax = oneWeaponBalanceData.recoilRightMax;
		weaponBalanceDataDeserialize.recoilTop = oneWeaponBalanceData.recoilTop;
		weaponBalanceDataDeserialize.recoilTopMax = oneWeaponBalanceData.recoilTopMax;
		weaponBalanceDataDeserialize.recoilStartTimeout = oneWeaponBalanceData.recoilStartTimeout;
		weaponBalanceDataDeserialize.zoom = oneWeaponBalanceData.zoom;
		weaponBalanceDataDeserialize.noiseScaleX = oneWeaponBalanceData.noiseScaleX;
		weaponBalanceDataDeserialize.noiseScaleY = oneWeaponBalanceData.noiseScaleY;
		weaponBalanceDataDeserialize.noiseScaleZ = oneWeaponBalanceData.noiseScaleZ;

		return new WeaponBalanceData(weaponBalanceDataDeserialize);
	}

	public string GetActiveWeaponPaint()
	{
		string paint = string.Empty;
		var weaponActive = GetActiveWeapon();
		// Returns an empty string when there is no active weapon; otherwise the stored paint,
		// which may be null.
		if (weaponActive != null)
		{
			paint = GetActiveWeapon().paint;
		}
		return paint;
	}

	/// <summary>
	/// Builds stats in a fixed order: base values, then the summed deltas of each installed
	/// upgrade, then camouflage deltas. A weapon the player does not own gets only its base values,
	/// but with id, type, name and unlockLevel filled in, unlike GetWeaponNotActiveBalance.
	/// </summary>
	public WeaponBalanceData GetWeaponBalance(string weaponID)
	{
		WeaponBalanceDataDeserialize weaponBalanceDataDeserialize = new WeaponBalanceDataDeserialize();
		WeaponBalanceData oneWeaponBalanceData = _staticData.GetWeaponDataFromID(weaponID);
		weaponBalanceDataDeserialize.id = oneWeaponBalanceData.id;
		weaponBalanceDataDeserialize.type = oneWeaponBalanceData.type;
		weaponBalanceDataDeserialize.name = oneWeaponBalanceData.name;
		weaponBalanceDataDeserialize.unlockLevel = oneWeaponBalanceData.unlockLevel;
		weaponBalanceDataDeserialize.cage = oneWeaponBalanceData.cage;
		weaponBalanceDataDeserialize.damage = oneWeaponBalanceData.damage;
		weaponBalanceDataDeserialize.bulletSpeed = oneWeaponBalanceData.bulletSpeed;
		weaponBalanceDataDeserialize.spreadBullet = oneWeaponBalanceData.spreadBullet;
		weaponBalanceDataDeserialize.spreadInc = oneWeaponBalanceData.spreadInc;
		weaponBalanceDataDeserialize.spreadReturn = oneWeaponBalanceData.spreadReturn;
		weaponBalanceDataDeserialize.shootTimeout = oneWeaponBalanceData.shootTimeout;
		weaponBalanceDataDeserialize.reloadTimeout = oneWeaponBalanceData.reloadTimeout;
		weaponBalanceDataDeserialize.recoilSecondMult = oneWeaponBalanceData.recoilSecondMult;
		weaponBalanceDataDeserialize.recoilLeft = oneWeaponBalanceData.recoilLeft;
		weaponBalanceDataDeserialize.recoilLeftMax = oneWeaponBalanceData.recoilLeftMax;
		weaponBalanceDataDeserialize.recoilRight = oneWeaponBalanceData.recoilRight;
		weaponBalanceDataDeserialize.recoilRightMax = oneWeaponBalanceData.recoilRightMax;
		weaponBalanceDataDeserialize.recoilTop = oneWeaponBalanceData.recoilTop;
		weaponBalanceDataDeserialize.recoilTopMax = oneWeaponBalanceData.recoilTopMax;
		weaponBalanceDataDeserialize.recoilStartTimeout = oneWeaponBalanceData.recoilStartTimeout;
		weaponBalanceDataDeserialize.zoom = oneWeaponBalanceData.zoom;
		weaponBalanceDataDeserialize.noiseScaleX = oneWeaponBalanceData.noiseScaleX;
		weaponBalanceDataDeserialize.noiseScaleY = oneWeaponBalanceData.noiseScaleY;
		weaponBalanceDataDeserialize.noiseScaleZ = oneWeaponBalanceData.noiseScaleZ;

		CustomPlayerDataWeapon weaponActive = _player.GetData().weapon.Find(f => f.weaponId == weaponID);

		if (weaponActive != null)
		{

			// Each upgrade id is looked up in static data and all of its deltas are added, so an
			// id listed twice counts twice. For example, base damage 40 with upgrades of +5 and
			// +10 gives 55.
			for (int i = 0; i < weaponActive.upgrades.Count; i++)
			{
				WeaponUpgradesBalanceData oneUpgradeBalanceData = _staticData.GetUpgradeWeaponDataFromID(weaponActive.upgrades[i]);

				weaponBalanceDataDeserialize.cage = weaponBalanceDataDeserialize.cage + oneUpgradeBalanceData.cage;
				weaponBalanceDataDeserialize.damage = weaponBalanceDataDeserialize.damage + oneUpgradeBalanceData.damage;
				weaponBalanceDataDeserialize.bulletSpeed = weaponBalanceDataDeserialize.bulletSpeed + oneUpgradeBalanceData.bulletSpeed;
				weaponBalanceDataDeserialize.spreadBullet = weaponBalanceDataDeserialize.spreadBullet + oneUpgradeBalanceData.spreadBullet;
				weaponBalanceDataDeserialize.spreadInc = weaponBalanceDataDeserialize.spreadInc + oneUpgradeBalanceData.spreadInc;
				weaponBalanceDataDeserialize.spreadReturn = weaponBalanceDataDeserialize.spreadReturn + oneUpgradeBalanceData.spreadReturn;
				weaponBalanceDataDeserialize.shootTimeout = weaponBalanceDataDeserialize.shootTimeout + oneUpgradeBalanceData.shootTimeout;
				weaponBalanceDataDeserialize.reloadTimeout = weaponBalanceDataDeserialize.reloadTimeout + oneUpgradeBalanceData.reloadTimeout;
				weaponBalanceDataDeserialize.recoilSecondMult = weaponBalanceDataDeserialize.recoilSecondMult + oneUpgradeBalanceData.recoilSecondMult;
				weaponBalanceDataDeserialize.recoilLeft = weaponBalanceDataDeserialize.recoilLeft + oneUpgradeBalanceData.recoilLeft;
				weaponBalanceDataDeserialize.recoilLeftMax = weaponBalanceDataDeserialize.recoilLeftMax + oneUpgradeBalanceData.recoilLeftMax;
				weaponBalanceDataDeserialize.recoilRight = weaponBalanceDataDeserialize.recoilRight + oneUpgradeBalanceData.recoilRight;
				weaponBalanceDataDeserialize.recoilRightMax = weaponBalanceDataDeserialize.recoilRightMax + oneUpgradeBalanceData.recoilRightMax;
				weaponBalanceDataDeserialize.recoilTop = weaponBalanceDataDeserialize.recoilTop + oneUpgradeBalanceData.recoilTop;
				weaponBalanceDataDeserialize.recoilTopMax = weaponBalanceDataDeserialize.recoilTopMax + oneUpgradeBalanceData.recoilTopMax;
				weaponBalanceDataDeserialize.recoilStartTimeout = weaponBalanceDataDeserialize.recoilStartTimeout + oneUpgradeBalanceData.recoilStartTimeout;
				weaponBalanceDataDeserialize.zoom = weaponBalanceDataDeserialize.zoom + oneUpgradeBalanceData.zoom;
				weaponBalanceDataDeserialize.noiseScaleX = weaponBalanceDataDeserialize.noiseScaleX + oneUpgradeBalanceData.noiseScaleX;
				weaponBalanceDataDeserialize.noiseScaleY = weaponBalanceDataDeserialize.noiseScaleY + oneUpgradeBalanceData.noiseScaleY;
				weaponBalanceDataDeserialize.noiseScaleZ = weaponBalanceDataDeserialize.noiseScaleZ + oneUpgradeBalanceData.noiseScaleZ;
			}
		}

		if (weaponActive != null)
		{
			string weaponCamouflages = weaponActive.paint;
			int weaponCamouflagesCount = weaponActive.paintLeft;
			// Camouflage applies only while paintLeft is above zero; a spent paint id leaves the
			// stats at base plus upgrades.
			if (weaponCamouflages != null && weaponCamouflagesCount > 0)
			{
				WeaponCamouflagesBalanceData pain = _staticData.GetWeaponCamouflagesFromID(weaponCamouflages);
				// The camouflage cage value is cast to int, so any fraction is dropped before it
				// is added.
				weaponBalanceDataDeserialize.cage = weaponBalanceDataDeserialize.cage + (int)pain.cage;
				weaponBalanceDataDeserialize.damage = weaponBalanceDataDeserialize.damage + pain.damage;
				weaponBalanceDataDeserialize.bulletSpeed = weaponBalanceDataDeserialize.bulletSpeed + pain.bulletSpeed;
				weaponBalanceDataDeserialize.spreadBullet = weaponBalanceDataDeserialize.spreadBullet + pain.spreadBullet;
				weaponBalanceDataDeserialize.spreadInc = weaponBalanceDataDeserialize.spreadInc + pain.spreadInc;
				weaponBalanceDataDeserialize.spreadReturn = weaponBalanceDataDeserialize.spreadReturn + pain.spreadReturn;
				weaponBalanceDataDeserialize.shootTimeout = weaponBalanceDataDeserialize.shootTimeout + pain.shootTimeout;
				weaponBalanceDataDeserialize.reloadTimeout = weaponBalanceDataDeserialize.reloadTimeout + pain.reloadTimeout;
				weaponBalanceDataDeserialize.recoilSecondMult = weaponBalanceDataDeserialize.recoilSecondMult + pain.recoilSecondMult;
				weaponBalanceDataDeserialize.recoilLeft = weaponBalanceDataDeserialize.recoilLeft + pain.recoilLeft;
				weaponBalanceDataDeserialize.recoilLeftMax = weaponBalanceDataDeserialize.recoilLeftMax + pain.recoilLeftMax;
				weaponBalanceDataDeserialize.recoilRight = weaponBalanceDataDeserialize.recoilRight + pain.recoilRight;
				weaponBalanceDataDeserialize.recoilRightMax = weaponBalanceDataDeserialize.recoilRightMax + pain.recoilRightMax;
				weaponBalanceDataDeserialize.recoilTop = weaponBalanceDataDeserialize.recoilTop + pain.recoilTop;
				weaponBalanceDataDeserialize.recoilTopMax = weaponBalanceDataDeserialize.recoilTopMax + pain.recoilTopMax;
				weaponBalanceDataDeserialize.recoilStartTimeout = weaponBalanceDataDeserialize.recoilStartTimeout + pain.recoilStartTimeout;
				weaponBalanceDataDeserialize.zoom = weaponBalanceDataDeserialize.zoom + pain.zoom;
				// The percentage bonus is applied after the flat camouflage damage, so it scales
				// base, upgrades and flat paint together. For example, 55 plus a flat 5 gives 60,
				// and a factor of 0.1 adds (int)6, giving 66.
				weaponBalanceDataDeserialize.damage = weaponBalanceDataDeserialize.damage + (int)(weaponBalanceDataDeserialize.damage * pain.damageFactorAdd);
				// The camouflage noise fields map as noiseX to X, noiseY to Y and noiseScale to Z.
				weaponBalanceDataDeserialize.noiseScaleX = weaponBalanceDataDeserialize.noiseScaleX + pain.noiseX;
				weaponBalanceDataDeserialize.noiseScaleY = weaponBalanceDataDeserialize.noiseScaleY + pain.noiseY;
				weaponBalanceDataDeserialize.noiseScaleZ = weaponBalanceDataDeserialize.noiseScaleZ + pain.noiseScale;
			}
		}
		return new WeaponBalanceData(weaponBalanceDataDeserialize);
	}

	public WeaponBalanceData GetActiveWeaponBalance()
	{
		// Returns null when the player has no active weapon; otherwise the full effective stats of
		// that weapon.
		var weaponActive = GetActiveWeapon();
		if (weaponActive != null)
		{
			string weaponID = weaponActive.weaponId;
			return GetWeaponBalance(weaponID);
		}
		return null;
	}

	public void CheckCamWeapon()
	{
		var weaponActive = GetActiveWeapon();
		if (weaponActive != null)
		{
			// Once paintLeft is zero or below, the paint is cleared through the GameEnvironment
			// player rather than through the injected player entity.
			int weaponCamouflagesCount = weaponActive.paintLeft;
			if (weaponCamouflagesCount <= 0)
			{
				GameEnvironment.Instance.Player.ClearWeaponPaint();
			}
		}
	}

    /// <summary>
    /// Per-type bounds objects that are never replaced, only overwritten in place, so references
    /// returned by the getters stay current.
    /// </summary>
    WeaponValues MaxValuesWeaponSniper = new WeaponValues();
    WeaponValues MaxValuesWeaponRifle = new WeaponValues();
    WeaponValues MinValuesWeaponSniper = new WeaponValues();
    WeaponValues MinValuesWeaponRifle = new WeaponValues();

    public WeaponValues GetMaxValuesWeaponSniper()
    {
        return MaxValuesWeaponSniper;
    }

    public WeaponValues GetMaxValuesWeaponRifle()
    {
        return MaxValuesWeaponRifle;
    }

    public WeaponValues GetMinValuesWeaponSniper()
    {
        return MinValuesWeaponSniper;
    }

    public WeaponValues GetMinValuesWeaponRifle()
    {
        return MinValuesWeaponRifle;
    }
    /// <summary>
    /// For every weapon of the type, and every upgrade whose weaponName equals that weapon's id,
    /// keeps the largest value per stat, starting from zero. Damage and zoom then get a 5% margin
    /// and are rounded up to a multiple of 10. Recoil, accuracy and speed are finally set to 100,
    /// replacing what the loop found.
    /// </summary>
    public void AddMaxValueWeapon(string typeWeapon)
    {
        var weaponAll = _staticData.GetWeaponDataAllFromType(typeWeapon);
        var upgradesWeapon = _staticData.GetUpgradeWeaponData();

        var currentValueWeaponForType = typeWeapon == "sniper" ? MaxValuesWeaponSniper : MaxValuesWeaponRifle;

        currentValueWeaponForType.Recoil = 0;
        currentValueWeaponForType.Accuracy = 0;
        currentValueWeaponForType.Speed = 0;
        currentValueWeaponForType.Damage = 0;
        currentValueWeaponForType.Zoom = 0;

        foreach (WeaponBalanceData wBalance in weaponAll)
        {
            foreach (WeaponUpgradesBalanceData upBalance in upgradesWeapon)
            {
                if (upBalance.weaponName == wBalance.id)
                {
                    // Upgrade types are matched against the UpgradeTypes enum names, so the
                    // static-data strings must spell them exactly.
                    if (upBalance.type == UpgradeTypes.noizeaccuracy.ToString())
                    {
                        int accur = Utils.AccurValueCharacterUp(wBalance, upBalance);
                        if (accur > currentValueWeaponForType.Accuracy)
                        {
                            currentValueWeaponForType.Accuracy = accur;
                        }
                    }

                    if (upBalance.type == UpgradeTypes.recoil.ToString())
                    {
                        int recoil = Utils.RecoilValueCharacterUp(wBalance, upBalance);
                        if (recoil > currentValueWeaponForType.Recoil)
                        {
                            currentValueWeaponForType.Recoil = recoil;
                        }
                    }

                    if (upBalance.type == UpgradeTypes.reload.ToString())
                    {
                        int shootspeed = Utils.SpeedValueCharacterUp(wBalance, upBalance);
                        if (shootspeed > currentValueWeaponForType.Speed)
                        {
                            currentValueWeaponForType.Speed = shootspeed;
                        }
                    }

                    if (upBalance.type == UpgradeTypes.damage.ToString())
                    {
                        // Each candidate is the base damage plus one upgrade, not the sum of all
                        // upgrades for that weapon.
                        float damage = wBalance.damage + upBalance.damage ;

                        if (damage > currentValueWeaponForType.Damage)
                        {
                            currentValueWeaponForType.Damage = damage;
                        }
                    }

                    if (upBalance.type == UpgradeTypes.zoom.ToString())
                    {
                        float zoom = wBalance.zoom + upBalance.zoom;
                        if (zoom > currentValueWeaponForType.Zoom)
                        {
                            currentValueWeaponForType.Zoom = zoom;
                        }
                    }
                }
            }
        }

        // For example, a largest damage of 57 gives 57 × 0.1 × 1.05 = 5.985, rounded up to 6, so
        // 60.
        currentValueWeaponForType.Damage = Mathf.Ceil(currentValueWeaponForType.Damage * 0.1f * 1.05f) * 10.0f;
        currentValueWeaponForType.Zoom = Mathf.Ceil(currentValueWeaponForType.Zoom * 0.1f * 1.05f) * 10.0f;
        currentValueWeaponForType.Recoil = 100;
        currentValueWeaponForType.Accuracy = 100;
        currentValueWeaponForType.Speed = 100;
    }

    public void AddMinValueWeapon(string typeWeapon)
    {
        var weaponAll = _staticData.GetWeaponDataAllFromType(typeWeapon);
        // A "sniper" type writes the sniper minimums; every other string writes the rifle
        // minimums.
        var currentValueWeaponForType = typeWeapon == "sniper" ? MinValuesWeaponSniper : MinValuesWeaponRifle;

        // Indexing at zero requires at least one weapon of this type in static data.
        var beginWeapon = weaponAll[0];
        currentValueWeaponForType.Recoil = Utils.RecoilValueCharacter(beginWeapon);
        currentValueWeaponForType.Accuracy = Utils.AccurValueCharacter(beginWeapon);
        currentValueWeaponForType.Speed = Utils.SpeedValueCharacter(beginWeapon);
        currentValueWeaponForType.Damage = beginWeapon.damage;
        // Zoom is seeded at 1.0 and never lowered in the loop, so after the final rounding it
        // always ends at 0.
        currentValueWeaponForType.Zoom = 1.0f;

        // The seed comes from the first weapon, so the loop only lowers each stat to the smallest
        // value across all weapons of the type.
        foreach (WeaponBalanceData wBalance in weaponAll)
        {
            float accur = Utils.AccurValueCharacter(wBalance);
            if (accur < currentValueWeaponForType.Accuracy)
            {
                currentValueWeaponForType.Accuracy = accur;
            }

            float recoil = Utils.RecoilValueCharacter(wBalance);
            if (recoil < currentValueWeaponForType.Recoil)
            {
                currentValueWeaponForType.Recoil = recoil;
            }

            float speed = Utils.SpeedValueCharacter(wBalance);
            if (speed < currentValueWeaponForType.Speed)
            {
                currentValueWeaponForType.Speed = speed;
            }

            float damage = wBalance.damage;
            if (damage < currentValueWeaponForType.Damage)
            {
                currentValueWeaponForType.Damage = damage;
            }
        }

        // Each minimum gets a 10% margin and is rounded down to a multiple of 10; for example
        // recoil 47 gives 4.23, floored to 4, so 40.
        currentValueWeaponForType.Recoil = Mathf.Floor(currentValueWeaponForType.Recoil * 0.1f * 0.9f) * 10.0f;
        currentValueWeaponForType.Accuracy = Mathf.Floor(currentValueWeaponForType.Accuracy * 0.1f * 0.9f) * 10.0f;
        currentValueWeaponForType.Speed = Mathf.Floor(currentValueWeaponForType.Speed * 0.1f * 0.9f) * 10.0f;
        currentValueWeaponForType.Damage = Mathf.Floor(currentValueWeaponForType.Damage * 0.1f * 0.9f) * 10.0f;
        currentValueWeaponForType.Zoom = Mathf.Floor(currentValueWeaponForType.Zoom * 0.1f * 0.9f) * 10.0f;
    }

    /// <summary>
    /// Sorts a copy of all weapons by unlockLevel and returns the first one whose level is strictly
    /// above the player's rank, or null if none remains. List.Sort is not stable, so among weapons
    /// with the same unlock level the one returned is not fixed.
    /// </summary>
    public WeaponBalanceData GetNextLockedWeapon()
    {
        WeaponBalanceData weaponToUnlock = null;
        var allAvailableWeapons = new List<WeaponBalanceData>();
        Utils.AddLists(allAvailableWeapons, _staticData.GetWeaponData());
        allAvailableWeapons.Sort((w1, w2) => w1.unlockLevel.CompareTo(w2.unlockLevel));

        weaponToUnlock = allAvailableWeapons.Find(weapon => weapon.unlockLevel > _player.GetCurrentRankLevel());
        return weaponToUnlock;
    }
}

/// <summary>
/// A mutable holder for the five stat bounds; instances are shared by reference through the
/// WeaponEntity getters.
/// </summary>
public class WeaponValues
{
    public float Recoil;
    public float Accuracy;
    public float Speed;
    public float Damage;
    public float Zoom;
}
