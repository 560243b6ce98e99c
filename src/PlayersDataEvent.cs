/*
 * Unpacks a playersData message into the player list from "data", the int "time" and the optional
 * "firstTeam" and "secondTeam" objects, each team deserialized into TeamData, and passes all four
 * to ResponseSuccess.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;
public class PlayersDataEvent : IResponse
{
    public Action<List<PlayersData>, int, TeamData, TeamData> ResponseSuccess = (a, b, c, d) => { };
    private ISFSObject responseParams;
    private ISFSObject firstTeamData;
    private ISFSObject secondTeamData;
    private ISFSArray data;
    private List<PlayersData> playersDataList;

    public string Name { get { return "playersData"; } }

    public void HandleResponse(BaseEvent evt)
    {
        try
        {
            responseParams = (SFSObject) evt.Params["params"];
            firstTeamData = responseParams.GetSFSObject("firstTeam");
            secondTeamData = responseParams.GetSFSObject("secondTeam");
            data = responseParams.GetSFSArray("data");
            
            // Players are read through JSON, so an empty "data" array gives an empty list.
            playersDataList = JsonConvert.DeserializeObject<List<PlayersData>>(data.ToJson());
            UnityEngine.Debug.LogFormat("{0}. json = {1}", Name, responseParams.ToJson());
        }
        catch (Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        // "time" is read here, outside the try, so a failure at this point is not wrapped with
        // Name; a missing team object passes null in its place instead of failing.
        ResponseSuccess(playersDataList, responseParams.GetInt("time"),
            firstTeamData != null ? JsonConvert.DeserializeObject<TeamData>(firstTeamData.ToJson()) : null,
            secondTeamData != null ? JsonConvert.DeserializeObject<TeamData>(secondTeamData.ToJson()) : null);
    }

    public bool CheckData()
    {
        return true;
    }
}
