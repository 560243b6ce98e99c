/*
 * Shows the armor upgrade icon whose key matches the upgrade's type string: health, armor,
 * antihead or invis. It only ever switches icons on. A null upgrade or an unmatched type changes
 * nothing.
 */
using DG.Tweening;
using UnityEngine;

public class SetActiveContainerArmorUpgrades : MonoBehaviour
{
    public GameObject Health;
    public GameObject Armor;
    public GameObject Antihead;
    public GameObject Invis;

    public void SetActiveArmor(UpgradeContext item, ArmoryUpgradesBalanceData upgrade)
    {
        if (upgrade != null)
        {
            bool boolActive = true;
            
            if(upgrade.type == "health")
                Health.SetActive(boolActive);
            if(upgrade.type == "armor")
                Armor.SetActive(boolActive);
            if(upgrade.type == "antihead")
                Antihead.SetActive(boolActive);
            if(upgrade.type == "invis")
                Invis.SetActive(boolActive);
        }
    }
}
