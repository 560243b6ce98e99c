/*
 * Asset holding two lists of balance entries, each with a name, a CSV link and a picked flag.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "BalanceData", menuName = "CreateBalanceData", order = 1)]
public class BalanceScriptableObject : ScriptableObject
{
	public List<BalanceItemModel> BalanceItemsList;
	public List<BalanceItemModel> BalanceJsonItemsList;
}

[System.Serializable]
public class BalanceItemModel
{
	public string Name;
	public string CSVLink;
	public bool IsPicked;
}
