/*
 * Builds the "setAvatar" request, putting its one string argument under "uavatar", and dispatches
 * the server reply. The integer "result" in the reply's "params" decides the path. A value of 0
 * calls ResponseSuccess if it is assigned. Any other code goes through ErrorHandler, which drops
 * ResponseSuccess and logs the code, before ResponseError fires.
 */
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using System;
using UnityEngine;

public class SetAvatarEvent : IResponse, IRequest, IResponseError
{
    public event Action<int, IResponse> ResponseError = (a, b) => { };

    public Action<int> ResponseSuccess;

    private ISFSObject _roomSend;

    public SetAvatarEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
    }
    public string Name
    {
        get
        {
            return "setAvatar";
        }
    }

    public string ParentRoom { get; }

    /// <summary>
    /// Must be called with the avatar value before MakeRequest, because the outgoing object is
    /// created only here.
    /// </summary>
    public void SetParamRequest(params object[] param)
    {
        if (param.Length > 0)
        {
            _roomSend = SFSObject.NewInstance();
            _roomSend.PutUtfString("uavatar", (string)param[0]);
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
    /// Example: a reply with result 3 clears ResponseSuccess, logs "SetAvatarEvent error : 3", and
    /// then HandleResponse raises ResponseError(3, this).
    /// </summary>
    private void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null )
        {
            ResponseSuccess = null;
        }
        Debug.LogError("SetAvatarEvent error : " + errorCode);
       
    }
}
