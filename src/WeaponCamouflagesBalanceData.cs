/// <summary>
/// Read-only weapon camouflage entry.
/// </summary>
public class WeaponCamouflagesBalanceData
{
	/// <summary>
	/// Copies every field of the raw camouflage record into read-only properties; nothing is
	/// checked or combined here. A null camouflageData throws NullReferenceException at the first
	/// read. The assignments run in a different order from the property declarations, but each
	/// property is set exactly once, so the order makes no difference.
	/// </summary>
	public WeaponCamouflagesBalanceData(WeaponCamouflagesBalanceDataDeserialize camouflageData)
	{
		id = camouflageData.id;
		name = camouflageData.name;
		texture = camouflageData.texture;
		unlockLevel = camouflageData.unlockLevel;
		battles = camouflageData.battles;
		realPrice = camouflageData.realPrice;
		moneyPrice = camouflageData.moneyPrice;
		threatLocatorTime = camouflageData.threatLocatorTime;
		pointsFactorAdd = camouflageData.pointsFactorAdd;
		moneyFactorAdd = camouflageData.moneyFactorAdd;
		damageFactorAdd = camouflageData.damageFactorAdd;
		healthFactorAdd = camouflageData.healthFactorAdd;
		rating = camouflageData.rating;
		needUnlock = camouflageData.needUnlock;
		// cage stays a float here. A weapon stores cage as an int, so a camouflage cage of 1.7
		// added to a weapon cage of 30 gives 31, not 31.7.
		cage = camouflageData.cage;
		damage = camouflageData.damage;
		bulletSpeed = camouflageData.bulletSpeed;
		spreadBullet = camouflageData.spreadBullet;
		spreadInc = camouflageData.spreadInc;
		spreadReturn = camouflageData.spreadReturn;
		shootTimeout = camouflageData.shootTimeout;
		reloadTimeout = camouflageData.reloadTimeout;
		recoilSecondMult = camouflageData.recoilSecondMult;
		recoilLeft = camouflageData.recoilLeft;
		recoilLeftMax = camouflageData.recoilLeftMax;
		recoilRight = camouflageData.recoilRight;
		recoilRightMax = camouflageData.recoilRightMax;
		recoilTop = camouflageData.recoilTop;
		recoilTopMax = camouflageData.recoilTopMax;
		recoilStartTimeout = camouflageData.recoilStartTimeout;
		zoom = camouflageData.zoom;
		// The raw record's names are kept, so the noise names still differ from the weapon's in
		// this read-only entry.
		noiseX = camouflageData.noiseX;
		noiseY = camouflageData.noiseY;
		noiseScale = camouflageData.noiseScale;
	}

	/// <summary>
	/// Private setters fix every value once the constructor has run. The strings are shared by
	/// reference with the raw record and the numbers are copied, so later edits to that record are
	/// not seen here.
	/// </summary>
	public string id { get; private set; }
	public string name { get; private set; }
	public string texture { get; private set; }
	public int unlockLevel { get; private set; }
	public int battles { get; private set; }
	public int realPrice { get; private set; }
	public int moneyPrice { get; private set; }
	public int threatLocatorTime { get; private set; }
	public float pointsFactorAdd { get; private set; }
	public float moneyFactorAdd { get; private set; }
	public float damageFactorAdd { get; private set; }
	public float healthFactorAdd { get; private set; }
	public int rating { get; private set; }
	public bool needUnlock { get; private set; }
	/// <summary>
	/// Unlike in the weapon and upgrade entries, cage is a float here, so any code that stores a
	/// sum with it in an int cage needs an explicit cast.
	/// </summary>
	public float cage { get; private set; }
	public int damage { get; private set; }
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
	public float noiseX { get; private set; }
	public float noiseY { get; private set; }
	public float noiseScale { get; private set; }
}
