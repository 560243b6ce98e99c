/*
 * Sends an empty "stopPublicMessaging" request and maps the reply's integer "result" to callbacks:
 * 0 calls ResponseSuccess with 0, and any other code calls ResponseError with that code. Both
 * callbacks start as empty handlers and nothing in the class clears them, so neither needs a null
 * check.
 */
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using System;
using UnityEngine;

public class StopPublicMessagingEvent : IResponse, IRequest, IResponseError
{
    public event Action<int, IResponse> ResponseError = (a, b) => { };

    public Action<int> ResponseSuccess = (a) => { };

    private ISFSObject _roomSend;

    public StopPublicMessagingEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
        // Built once; since SetParamRequest does nothing, every MakeRequest call returns this same
        // empty object.
        _roomSend = SFSObject.NewInstance();
    }

    public string Name
    {
        get
        {
            return "stopPublicMessaging";
        }
    }

    public string ParentRoom { get; }

    public void SetParamRequest(params object[] param)
    {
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
            // Read failures are rethrown as a plain Exception that carries Name and the original
            // stack trace.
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
