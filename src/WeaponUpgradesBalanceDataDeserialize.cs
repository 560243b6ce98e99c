/// <summary>
/// Raw weapon upgrade record; weaponName ties it to a weapon by id, and its stats are deltas added
/// to the weapon's base stats.
/// </summary>
public class WeaponUpgradesBalanceDataDeserialize
{
	public string id;
	public string name;
	public string type;
	public int lvl;
	public string weaponName;
	public int moneyPrice;
	public int timeout;
	public int rating;
	public int damage;
	public int cage;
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
	public float noiseScaleX;
	public float noiseScaleY;
	public float noiseScaleZ;
}
