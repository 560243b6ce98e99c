/*
 * Sends "setWeapon" with one string under "uweapon" and converts the server reply into callbacks.
 * After the request is prepared with SetParamRequest and taken by MakeRequest, HandleResponse
 * reads the integer "result". A value of 0 reaches ResponseSuccess if it is assigned; any other
 * value clears ResponseSuccess and raises ResponseError.
 */
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using System;
using UnityEngine;

public class SetWeaponEvent : IResponse, IRequest, IResponseError
{
    public event Action<int, IResponse> ResponseError = (a, b) => { };

    public Action<int> ResponseSuccess;

    private ISFSObject _roomSend;

    public SetWeaponEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
    }
    public string Name
    {
        get
        {
            return "setWeapon";
        }
    }

    public string ParentRoom { get; }

    /// <summary>
    /// With no arguments only a log line is written, and any object from an earlier call stays in
    /// _roomSend to be sent again.
    /// </summary>
    public void SetParamRequest(params object[] param)
    {
        if (param.Length > 0)
        {
            _roomSend = SFSObject.NewInstance();
            _roomSend.PutUtfString("uweapon", (string)param[0]);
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
                // The callback always receives 0 here, since this branch runs only when result is
                // 0.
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
    private void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null )
        {
            // Subscribers must reassign ResponseSuccess after any failed reply to hear about later
            // successes.
            ResponseSuccess = null;
        }
    }
}
