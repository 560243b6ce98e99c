/*
 * Wraps the "getPlayer" server call for one player's uid. SetParamRequest stores the uid and
 * builds the request object with it, so it must run before MakeRequest. HandleResponse logs the
 * reply and, on a zero "result", deserializes the "player" object into AnotherPlayerData. On any
 * other result it reports a new, empty AnotherPlayerData instead. Both outcomes go to
 * ResponseSuccess with the stored uid, and no error event is raised.
 */
using System;
using Newtonsoft.Json;
using Sfs2X.Entities.Data;

public class GetPlayerEvent : IResponse, IRequest
{
    public Action<string, AnotherPlayerData> ResponseSuccess;

    private ISFSObject _roomSend;
    /// <summary>
    /// Kept so that the reply, handled later, is reported to ResponseSuccess together with the uid
    /// that was requested.
    /// </summary>
    private string _uid;
    private SFSObject responseParams;
    private int result;


    public GetPlayerEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
    }

    public string Name
    {
        get { return "getPlayer"; }
    }

    public string ParentRoom { get; }

    public void SetParamRequest(params object[] param)
    {
        if (param.Length > 0)
        {
            _uid = (string) param[0];

            _roomSend = SFSObject.NewInstance();
            _roomSend.PutUtfString("uid", _uid);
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
            result = responseParams.GetInt("result");
            UnityEngine.Debug.LogFormat("{0} = {1}", Name, responseParams.ToJson());
        }
        catch (Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        if (result == 0)
        {
            var playerData = responseParams.GetSFSObject("player");
            // This deserialization sits outside the try block, so a failure here propagates
            // without being wrapped.
            var deserealizePlayerData = JsonConvert.DeserializeObject<AnotherPlayerData>(playerData.ToJson());
            if (ResponseSuccess != null)
            {
                ResponseSuccess(_uid, deserealizePlayerData);
            }
        }
        else
        {
            if (ResponseSuccess != null)
            {
                ResponseSuccess(_uid, new AnotherPlayerData());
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
