using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Sfs2X.Entities.Data;

/// <summary>
/// Wraps the parameterless "getSquadBattles" server call, sending an empty SFSObject created in the
/// constructor. HandleResponse reads "result" and, when it is zero, deserializes the "rooms" array
/// into RoomsSquad items, then logs the reply after the callback. ResponseSuccess receives the
/// result code in both cases, with a null list on failure. Callers therefore tell the outcomes
/// apart by the code, since there is no separate error event.
/// </summary>
public class GetSquadBattlesEvent : IResponse, IRequest
{
    public Action<int, List<RoomsSquad>> ResponseSuccess;

    private ISFSObject _roomSend;
    private SFSObject responseParams;
    private int resultGetSquadBattless;

    public GetSquadBattlesEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
        _roomSend = SFSObject.NewInstance();
    }

    public string Name
    {
        get { return "getSquadBattles"; }
    }

    public string ParentRoom { get; }

    public void SetParamRequest(params object[] param)
    {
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
            resultGetSquadBattless = responseParams.GetInt("result");
        }
        catch (Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        if (resultGetSquadBattless == 0)
        {
            var roomsArray = responseParams.GetSFSArray("rooms");
            var roomsSquad = JsonConvert.DeserializeObject<List<RoomsSquad>>(roomsArray.ToJson());
            if (ResponseSuccess != null)
            {
                // The code passed here is always 0, since this branch runs only on success.
                ResponseSuccess(resultGetSquadBattless, roomsSquad);
            }
            UnityEngine.Debug.Log("getSquadBattles = " + responseParams.ToJson());
        }
        else
        {
            if (ResponseSuccess != null)
            {
                ResponseSuccess(resultGetSquadBattless, null);
            }
        }
    }

    public bool CheckData()
    {
        return true;
    }

    void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null)
        {
            ResponseSuccess = null;
        }
    }
}
