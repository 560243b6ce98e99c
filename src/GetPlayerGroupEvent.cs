using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Sfs2X.Entities.Data;

/// <summary>
/// Wraps the "getPlayerGroup" server call, which takes a tournament id and an "actual" flag.
/// SetParamRequest needs at least two arguments, a string then a bool, and builds a fresh request
/// object; with fewer it only logs an error. On a zero "result" HandleResponse deserializes the
/// optional "group" object and "players" array into ResponseSuccess, passing null for whichever is
/// absent. A nonzero result clears ResponseSuccess and raises ResponseError.
/// </summary>
public class GetPlayerGroupEvent : IResponse, IRequest
{
    /// <summary>
    /// Starts with a no-op handler so it can be raised without a null check.
    /// </summary>
    public event Action<int, IResponse> ResponseError = (a, b) => { };
    public Action<LeagueGroupData, List<TopPlayerData>> ResponseSuccess;

    private ISFSObject _roomSend;
    private SFSObject responseParams;
    private int resultGetPlayerGroup;


    public GetPlayerGroupEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
    }

    public string Name
    {
        get { return "getPlayerGroup"; }
    }

    public string ParentRoom { get; }

    public void SetParamRequest(params object[] param)
    {
        if (param.Length > 1)
        {
            _roomSend = SFSObject.NewInstance();
            // The direct casts throw InvalidCastException unless the arguments are a string and a
            // bool, in that order.
            _roomSend.PutUtfString("tournamentId", (string) param[0]);
            _roomSend.PutBool("actual", (bool) param[1]);
        }
        else
        {
            UnityEngine.Debug.LogError("Отсутствует обязательный параметр в запросе " + Name);
        }
    }

    public ISFSObject MakeRequest()
    {
        return _roomSend;
    }

    public void HandleResponse(Sfs2X.Core.BaseEvent evt)
    {
        try
        {
            responseParams = (SFSObject) evt.Params["params"];
            resultGetPlayerGroup = responseParams.GetInt("result");
        }
        catch (Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        if (resultGetPlayerGroup == 0)
        {
            var lGroup = responseParams.GetSFSObject("group");
            var squadsArray = responseParams.GetSFSArray("players");


            LeagueGroupData groupData = null;
            List<TopPlayerData> topPlayersList = null;

            // Each part is parsed only when present; for example, a reply with "group" but no
            // "players" gives a filled groupData and a null topPlayersList.
            if (lGroup != null)
            {
                UnityEngine.Debug.Log("getPlayerGroup. groupData = " + lGroup.ToJson());
                groupData = JsonConvert.DeserializeObject<LeagueGroupData>(lGroup.ToJson());
            }

            if (squadsArray != null)
            {
                UnityEngine.Debug.Log("getPlayerGroup. topPlayersArray = " + squadsArray.ToJson());
                topPlayersList = JsonConvert.DeserializeObject<List<TopPlayerData>>(squadsArray.ToJson());
            }

            if (ResponseSuccess != null)
            {
                ResponseSuccess(groupData, topPlayersList);
            }
        }
        else
        {
            ErrorHandler(resultGetPlayerGroup);
            ResponseError(resultGetPlayerGroup, this);
        }
    }

    public bool CheckData()
    {
        return true;
    }

    /// <summary>
    /// Clearing the callback means this instance reports no success after its first error unless a
    /// caller assigns it again.
    /// </summary>
    private void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null)
        {
            ResponseSuccess = null;
        }
    }
}
