/// <summary>
/// Holds one armor upgrade's data in public mutable fields with no behavior, pairing current and
/// next balance entries with its type and state.
/// </summary>
public class ArmorUpgradeModelData
{
    public int numberUpgrade;
    public string idUpgrade;
    public int levelUpgrade;
    public string target;
    public ArmoryUpgradesBalanceData currentData;
    public ArmoryUpgradesBalanceData nextData;
    public UpgradeTypes type;
    public TypeStateUpgrades state;
    public UpgradePointerData pointer;
    public UpgradeValueData values;
}
