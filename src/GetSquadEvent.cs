using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Sfs2X.Entities.Data;

/// <summary>
/// Wraps the "getSquad" server call for one squad identified by the "usid" string. SetParamRequest
/// must be given that string before MakeRequest, because only it builds the request object.
/// HandleResponse logs the reply; on a zero "result" it deserializes the "squad" object into
/// SquadData and the "users" array into SquadUserData items. Any other result calls ResponseSuccess
/// with both arguments null, which is how callers see a failure.
/// </summary>
public class GetSquadEvent : IResponse, IRequest
{
    public Action<SquadData, List<SquadUserData>> ResponseSuccess;

    private ISFSObject _roomSend;
    private SFSObject responseParams;
    private int resultGetSquad;

    public GetSquadEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
    }

    public string Name
    {
        get { return "getSquad"; }
    }

    public string ParentRoom { get; }

    public void SetParamRequest(params object[] param)
    {
        if (param.Length > 0)
        {
            _roomSend = SFSObject.NewInstance();
            _roomSend.PutUtfString("usid", (string) param[0]);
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
            resultGetSquad = responseParams.GetInt("result");
            UnityEngine.Debug.Log("getSquad = " + responseParams.ToJson());
        }
        catch (Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        if (resultGetSquad == 0)
        {
            // Deserialization on this path is outside the try block, so its exceptions are not
            // wrapped with the command name.
            var squadData = responseParams.GetSFSObject("squad");
            // The local squadUserData holds the SquadData, while the member list goes into the
            // local SquadUserData below; the two names differ only in case.
            var squadUserData = JsonConvert.DeserializeObject<SquadData>(squadData.ToJson());

            var squadUsers = responseParams.GetSFSArray("users");
            var SquadUserData = JsonConvert.DeserializeObject<List<SquadUserData>>(squadUsers.ToJson());

            if (ResponseSuccess != null)
            {
                ResponseSuccess(squadUserData, SquadUserData);
            }
        }
        else
        {
            if (ResponseSuccess != null)
            {
                ResponseSuccess(null, null);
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
