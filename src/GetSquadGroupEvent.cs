using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Sfs2X.Entities.Data;

/// <summary>
/// Wraps the "getSquadGroup" server call, which takes a tournament id and an "actual" flag.
/// SetParamRequest needs at least two arguments, a string then a bool, and builds a fresh request
/// object; with fewer it only logs an error and leaves the request unset. On a zero "result"
/// HandleResponse deserializes the optional "group" object into LeagueGroupData and the optional
/// "squads" array into TopSquadData items, passing null for any part that is absent. A nonzero
/// result clears ResponseSuccess and raises ResponseError with the code.
/// </summary>
public class GetSquadGroupEvent : IResponse, IRequest
{
    /// <summary>
    /// Starts with a no-op handler so it can be raised without a null check.
    /// </summary>
    public event Action<int, IResponse> ResponseError = (a, b) => { };
    public Action<LeagueGroupData, List<TopSquadData>> ResponseSuccess;

    private ISFSObject _roomSend;
    private SFSObject responseParams;
    private int resultGetSquadGroup;


    public GetSquadGroupEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
    }

    public string Name
    {
        get { return "getSquadGroup"; }
    }

    public string ParentRoom { get; }

    public void SetParamRequest(params object[] param)
    {
        if (param.Length > 1)
        {
            _roomSend = SFSObject.NewInstance();
            // These casts throw InvalidCastException if the first argument is not a string or the
            // second is not a bool.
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
            resultGetSquadGroup = responseParams.GetInt("result");
        }
        catch (Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        if (resultGetSquadGroup == 0)
        {
            var lGroup = responseParams.GetSFSObject("group");
            var squadsArray = responseParams.GetSFSArray("squads");


            LeagueGroupData groupData = null;
            List<TopSquadData> topSquadsList = null;

            // For example, a reply with "squads" but no "group" ends in ResponseSuccess(null,
            // list).
            if (lGroup != null)
            {
                UnityEngine.Debug.Log("getSquadGroup. groupData = " + lGroup.ToJson());
                groupData = JsonConvert.DeserializeObject<LeagueGroupData>(lGroup.ToJson());
            }

            if (squadsArray != null)
            {
                UnityEngine.Debug.Log("getSquadGroup. topSquadsArray = " + squadsArray.ToJson());
                topSquadsList = JsonConvert.DeserializeObject<List<TopSquadData>>(squadsArray.ToJson());
            }

            if (ResponseSuccess != null)
            {
                ResponseSuccess(groupData, topSquadsList);
            }
        }
        else
        {
            ErrorHandler(resultGetSquadGroup);
            ResponseError(resultGetSquadGroup, this);
        }
    }

    public bool CheckData()
    {
        return true;
    }

    private void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null)
        {
            ResponseSuccess = null;
        }
    }
}
