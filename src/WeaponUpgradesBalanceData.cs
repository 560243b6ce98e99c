/// <summary>
/// Read-only weapon upgrade entry; weaponName ties it to a weapon by id.
/// </summary>
public class WeaponUpgradesBalanceData
{
	/// <summary>
	/// Copies the raw upgrade record into read-only properties in the order they are declared. A
	/// null upgradeData throws NullReferenceException at the first read.
	/// </summary>
	public WeaponUpgradesBalanceData(WeaponUpgradesBalanceDataDeserialize upgradeData)
	{
		id = upgradeData.id;
		name = upgradeData.name;
		type = upgradeData.type;
		// lvl and weaponName are copied as they are. Nothing here checks that weaponName matches
		// an existing weapon id, or that one weapon's levels are unique or consecutive.
		lvl = upgradeData.lvl;
		weaponName = upgradeData.weaponName;
		moneyPrice = upgradeData.moneyPrice;
		timeout = upgradeData.timeout;
		rating = upgradeData.rating;
		// The stat deltas use the same names and types as WeaponBalanceData, including int damage
		// and cage, so each can be added to the weapon field of the same name without conversion.
		// For example, a weapon damage of 40 plus an upgrade damage of 5 gives 45.
		damage = upgradeData.damage;
		cage = upgradeData.cage;
		bulletSpeed = upgradeData.bulletSpeed;
		spreadBullet = upgradeData.spreadBullet;
		spreadInc = upgradeData.spreadInc;
		spreadReturn = upgradeData.spreadReturn;
		shootTimeout = upgradeData.shootTimeout;
		reloadTimeout = upgradeData.reloadTimeout;
		recoilSecondMult = upgradeData.recoilSecondMult;
		recoilLeft = upgradeData.recoilLeft;
		recoilLeftMax = upgradeData.recoilLeftMax;
		recoilRight = upgradeData.recoilRight;
		recoilRightMax = upgradeData.recoilRightMax;
		recoilTop = upgradeData.recoilTop;
		recoilTopMax = upgradeData.recoilTopMax;
		recoilStartTimeout = upgradeData.recoilStartTimeout;
		zoom = upgradeData.zoom;
		noiseScaleX = upgradeData.noiseScaleX;
		noiseScaleY = upgradeData.noiseScaleY;
		noiseScaleZ = upgradeData.noiseScaleZ;
	}

	/// <summary>
	/// Private setters keep each value fixed after construction. Numbers are copied from the
	/// record, so later changes to it do not show here.
	/// </summary>
	public string id { get; private set; }
	public string name { get; private set; }
	public string type { get; private set; }
	public int lvl { get; private set; }
	public string weaponName { get; private set; }
	public int moneyPrice { get; private set; }
	public int timeout { get; private set; }
	public int rating { get; private set; }
	public int damage { get; private set; }
	public int cage { get; private set; }
	public float bulletSpeed { get; private set; }
	public float spreadBullet { get; private set; }
	public float spreadInc { get; private set; }
	public float spreadReturn { get; private set; }
	public float shootTimeout { get; private set; }
	public float reloadTimeout { get; private set; }
	public float recoilSecondMult { get; private set; }
	public float recoilLeft { get; private set; }
	public float recoilLeftMax { get; private set; }
	public float recoilRight { get; private set; }
	public float recoilRightMax { get; private set; }
	public float recoilTop { get; private set; }
	public float recoilTopMax { get; private set; }
	public float recoilStartTimeout { get; private set; }
	public float zoom { get; private set; }
	public float noiseScaleX { get; private set; }
	public float noiseScaleY { get; private set; }
	public float noiseScaleZ { get; private set; }
}
