/// <summary>
/// Raw weapon camouflage record: shop fields and factor bonuses as for armour paint, plus deltas
/// added to the weapon's stats. Its noise fields are named noiseX, noiseY and noiseScale, not like
/// the weapon's.
/// </summary>
public class WeaponCamouflagesBalanceDataDeserialize
{
	public string id;
	public string name;
	public string texture;
	public int unlockLevel;
	public int battles;
	public int realPrice;
	public int moneyPrice;
	public int threatLocatorTime;
	public float pointsFactorAdd;
	public float moneyFactorAdd;
	public float damageFactorAdd;
	public float healthFactorAdd;
	public int rating;
	public bool needUnlock;
	/// <summary>
	/// cage is fractional here and truncated to a whole number when added to a weapon.
	/// </summary>
	public float cage;
	public int damage;
	public float bulletSpeed;
	public float spreadBullet;
	public float spreadInc;
	public float spreadReturn;
	public float shootTimeout;
	public float reloadTimeout;
	public float recoilSecondMult;
	public float recoilLeft;
	public float recoilLeftMax;
	public float recoilRight;
	public float recoilRightMax;
	public float recoilTop;
	public float recoilTopMax;
	public float recoilStartTimeout;
	public float zoom;
	public float noiseX;
	public float noiseY;
	public float noiseScale;
}
