/*
 * Editor-creatable asset holding a location's name and its list of spawn point packs.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SpawnPointsData", menuName = "CreateLevelSpawnPointsList", order = 1)]
public class SpawnPointsScriptableObject : ScriptableObject
{
    public string LocationName;
    public List<SpawnPointsPackModel> MasteringPointsList;
}
