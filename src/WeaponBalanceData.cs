/// <summary>
/// Read-only weapon entry copied field by field from its raw record; the stats already include any
/// upgrades and paint when the record was a working copy.
/// </summary>
public class WeaponBalanceData
{
	/// <summary>
	/// Copies every value from the raw record once. Because each setter is private, the entry
	/// cannot change afterwards, so a record that later gets more upgrades or paint needs a new
	/// WeaponBalanceData. A null weaponData throws NullReferenceException on the first read.
	/// </summary>
	public WeaponBalanceData(WeaponBalanceDataDeserialize weaponData)
	{
		// Strings are shared by reference with the record, which does no harm because strings are
		// immutable. Numeric and bool fields are copied by value, so later edits to the record do
		// not reach this entry.
		id = weaponData.id;
		name = weaponData.name;
		type = weaponData.type;
		model3d = weaponData.model3d;
		unlockLevel = weaponData.unlockLevel;
		rating = weaponData.rating;
		realPrice = weaponData.realPrice;
		moneyPrice = weaponData.moneyPrice;
		needUnlock = weaponData.needUnlock;
		damage = weaponData.damage;
		cage = weaponData.cage;
		bulletSpeed = weaponData.bulletSpeed;
		spreadBullet = weaponData.spreadBullet;
		spreadInc = weaponData.spreadInc;
		spreadReturn = weaponData.spreadReturn;
		shootTimeout = weaponData.shootTimeout;
		reloadTimeout = weaponData.reloadTimeout;
		recoilSecondMult = weaponData.recoilSecondMult;
		recoilLeft = weaponData.recoilLeft;
		recoilLeftMax = weaponData.recoilLeftMax;
		recoilRight = weaponData.recoilRight;
		recoilRightMax = weaponData.recoilRightMax;
		recoilTop = weaponData.recoilTop;
		recoilTopMax = weaponData.recoilTopMax;
		recoilStartTimeout = weaponData.recoilStartTimeout;
		zoom = weaponData.zoom;
		// noiseScaleX, noiseScaleY and noiseScaleZ match the upgrade record name for name, so an
		// upgrade's noise deltas line up with these fields without renaming.
		noiseScaleX = weaponData.noiseScaleX;
		noiseScaleY = weaponData.noiseScaleY;
		noiseScaleZ = weaponData.noiseScaleZ;
	}

	/// <summary>
	/// Private setters keep every property read-only outside the constructor.
	/// </summary>
	public string id { get; private set; }
	public string name { get; private set; }
	public string type { get; private set; }
	public string model3d { get; private set; }
	public int unlockLevel { get; private set; }
	public int rating { get; private set; }
	public int realPrice { get; private set; }
	public int moneyPrice { get; private set; }
	public bool needUnlock { get; private set; }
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
