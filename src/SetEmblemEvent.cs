/*
 * Sends "setEmblem" with the chosen value under "eid" and reports the outcome through callbacks
 * keyed on the reply's integer "result". A result of 0 calls ResponseSuccess with 0 when one is
 * set. Any other code removes ResponseSuccess and raises ResponseError with that code and this
 * instance, so the listener can tell which request failed.
 */
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using System;
using UnityEngine;

public class SetEmblemEvent : IResponse, IRequest, IResponseError
{
    public event Action<int, IResponse> ResponseError = (a, b) => { };

    public Action<int> ResponseSuccess;

    private ISFSObject _roomSend;

    public SetEmblemEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
    }
    public string Name
    {
        get
        {
            return "setEmblem";
        }
    }

    public string ParentRoom { get; }

    /// <summary>
    /// param[0] is cast to string, so a non-string argument throws InvalidCastException here. Only
    /// calls with at least one argument create the object that MakeRequest returns.
    /// </summary>
    public void SetParamRequest(params object[] param)
    {
        if (param.Length > 0)
        {
            _roomSend = SFSObject.NewInstance();
            _roomSend.PutUtfString("eid", (string)param[0]);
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
            if (ResponseSuccess != null)
            {
                ResponseSuccess(result);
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
    /// <summary>
    /// The errorCode argument is not consulted; every failure clears the callback the same way.
    /// </summary>
    private void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null)
        {
            ResponseSuccess = null;
        }
    }
}
