/*
 * Carries an upgrade's icon, timeout, money price, max flag, object name and type, pairing its
 * current name, id and value with old ones.
 */
using UnityEngine;

public class UpgradeForContext {

    public Sprite icon;
    public int timeout;
    public int moneyPrice;
    public bool isMax;
    public string name;
    public string nameOld;
    public string objectName;
    public string id;
    public string idOld;
    public float values;
    public float valuesOld;
    public UpgradeTypes type;
}
