/*
 * Data holders for squads: a squad lobby with its member count, commander UID, member list and
 * squad data, and a suggested squad's summary with members against capacity.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

[System.Serializable]
public class SquadLobbyData
{
    public SquadLobbyData() { }

    public int countMembers;
    public string commanderUID;
    /// <summary>
    /// Starts as an empty list rather than null.
    /// </summary>
    public List<SquadUserData> dataUsers = new List<SquadUserData>();
    public SquadData data;
}

public class RecommendedSquadData
{
    public string id;
    public string name;
    public string avatar;
    public long createdAt;
    public int members;
    public int capacity;
}
