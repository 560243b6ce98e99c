/// <summary>
/// Raw weapon record as received. It is also the working copy that stacks upgrades and paint onto
/// the base stats, so it has a public constructor and every field stays settable.
/// </summary>
public class WeaponBalanceDataDeserialize
{
	public string id;
	public string name;
	public string type;
	public string model3d;
	public int unlockLevel;
	public int rating;
	public int realPrice;
	public int moneyPrice;
	public bool needUnlock;
	/// <summary>
	/// damage and cage are whole numbers; every other stat is fractional.
	/// </summary>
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
