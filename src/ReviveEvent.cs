/*
 * Wraps the "reviveEvent" request: an empty parameter object is sent, and the reply's integer
 * "result" decides which callback runs. Success is an event here rather than a plain delegate
 * field, so several listeners may subscribe. On a nonzero result every subscriber is removed
 * before ResponseError is raised with the code.
 */
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using System;
using UnityEngine;

public class ReviveEvent : IRequest, IResponse, IResponseError
{
    public event Action<int, IResponse> ResponseError = (a, b) => { };

    private string _parentRoom;
    public event Action ResponseSuccess;

    private ISFSObject _roomSend;

    public ReviveEvent(string parentRoom)
    {
        _parentRoom = parentRoom;
        _roomSend = SFSObject.NewInstance();
    }

    public string Name
    {
        get
        {
            return "reviveEvent";
        }
    }
    private SFSObject responseParams;
    private int result;
    
    public void HandleResponse(BaseEvent evt)
    {
        try
        {
            // Any exception while reading is rethrown as a plain Exception that names this request
            // and carries the original stack trace.
            responseParams = (SFSObject)evt.Params["params"];
            result = responseParams.GetInt("result");
        }
        catch (System.Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }
        if (result == 0)
        {
            if (ResponseSuccess != null)
            {
                ResponseSuccess();
            }
        }
        else
        {
            ErrorHandler(result);
            ResponseError(result, this);
        }
    }

    public bool CheckData()
    {
        return true;
    }

    public string ParentRoom
    {
        get { return _parentRoom; }
    }

    public ISFSObject MakeRequest()
    {
        return _roomSend;
    }

    public void SetParamRequest(params object[] param)
    {

    }

    private void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null)
        {
            // Assigning null from inside the class clears the whole invocation list, not just one
            // subscriber.
            ResponseSuccess = null;
        }
    }
}
