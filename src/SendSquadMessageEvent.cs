/*
 * Sends a "sendSquadMessage" request carrying one string under "msg" and maps the reply's integer
 * "result" to callbacks. A result of 0 reaches ResponseSuccess with that 0, and any other code
 * reaches ResponseError. Neither callback is ever cleared, so one instance can handle many
 * replies.
 */
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using System;
using UnityEngine;

public class SendSquadMessageEvent : IResponse, IRequest, IResponseError
{
    public event Action<int, IResponse> ResponseError = (a, b) => { };

    /// <summary>
    /// Invoked without a null check, so it starts as an empty handler.
    /// </summary>
    public Action<int> ResponseSuccess = (a) => { };

    private ISFSObject _roomSend;

    public SendSquadMessageEvent(string parentRoom)
    {
        ParentRoom = parentRoom;

    }

    public string Name
    {
        get
        {
            return "sendSquadMessage";
        }
    }

    public string ParentRoom { get; }

    /// <summary>
    /// Call this with the message text before MakeRequest; with no arguments it only logs an error,
    /// and _roomSend keeps whatever it held before.
    /// </summary>
    public void SetParamRequest(params object[] param)
    {
        if (param.Length > 0)
        {
            _roomSend = SFSObject.NewInstance();
            _roomSend.PutUtfString("msg", (string)param[0]);
        }
        else
        {
            Debug.LogError("Отсутствует обязательный параметр в запросе " + Name);
        }

    }

    public ISFSObject MakeRequest()
    {
        return _roomSend;
    }
    private SFSObject responseParams;
    private int result;
    public void HandleResponse(BaseEvent evt)
    {
        try
        {
            responseParams = (SFSObject)evt.Params["params"];
            result = responseParams.GetInt("result");
        }
        catch (System.Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }
        if (result == 0)
        {
            ResponseSuccess(result);
        }
        else
        {
            ResponseError(result, this);
        }
    }

    public bool CheckData()
    {
        return true;
    }
}
