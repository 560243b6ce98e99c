/// <summary>
/// Mutable fields for one armory camouflage record; every field is public so a deserializer can set
/// it, and ArmoryCamouflagesBalanceData later copies each one.
/// </summary>
public class ArmoryCamouflagesBalanceDataDeserialize
{
	public int hp;
	public int unlockLevel;
	public string description;
	public float headshotProtect;
	public int armory;
	public int battles;
	public int realPrice;
	public int moneyPrice;
	public string name;
	public string texture;
	public string id;
	public int invisible;
	public int threatLocatorTime;
	public float pointsFactorAdd;
	public float moneyFactorAdd;
	public float damageFactorAdd;
	public float healthFactorAdd;
	public int rating;
	public bool needUnlock;
}
