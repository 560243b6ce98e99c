/// <summary>
/// Immutable copy of one armory camouflage record: the constructor takes each of the nineteen
/// fields from ArmoryCamouflagesBalanceDataDeserialize as given, and the private setters stop later
/// changes.
/// </summary>
public class ArmoryCamouflagesBalanceData
{
	/// <summary>
	/// Nothing is validated, and a null data argument throws NullReferenceException at the first
	/// field read.
	/// </summary>
	public ArmoryCamouflagesBalanceData(ArmoryCamouflagesBalanceDataDeserialize data)
	{
		hp = data.hp;
		unlockLevel = data.unlockLevel;
		description = data.description;
		headshotProtect = data.headshotProtect;
		armory = data.armory;
		battles = data.battles;
		realPrice = data.realPrice;
		moneyPrice = data.moneyPrice;
		name = data.name;
		texture = data.texture;
		id = data.id;
		invisible = data.invisible;
		threatLocatorTime = data.threatLocatorTime;
		// The four FactorAdd floats are copied with no rounding or range check, so a source value
		// of 0.15 is still 0.15 here and a negative value stays negative.
		pointsFactorAdd = data.pointsFactorAdd;
		moneyFactorAdd = data.moneyFactorAdd;
		damageFactorAdd = data.damageFactorAdd;
		healthFactorAdd = data.healthFactorAdd;
		rating = data.rating;
		needUnlock = data.needUnlock;
	}

	public int hp { get; private set; }
	public int unlockLevel { get; private set; }
	public string description { get; private set; }
	public float headshotProtect { get; private set; }
	public int armory { get; private set; }
	public int battles { get; private set; }
	public int realPrice { get; private set; }
	public int moneyPrice { get; private set; }
	public string name { get; private set; }
	public string texture { get; private set; }
	public string id { get; private set; }
	public int invisible { get; private set; }
	public int threatLocatorTime { get; private set; }
	public float pointsFactorAdd { get; private set; }
	public float moneyFactorAdd { get; private set; }
	public float damageFactorAdd { get; private set; }
	public float healthFactorAdd { get; private set; }
	public int rating { get; private set; }
	public bool needUnlock { get; private set; }
}
