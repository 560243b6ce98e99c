/*
 * Sends "startNightVision" with one string under "resource" and reports the outcome through
 * callbacks. SetParamRequest must run before MakeRequest, because it alone creates the outgoing
 * object. HandleResponse treats a null params entry as success. Otherwise the integer "result"
 * picks between ResponseSuccess, which takes no arguments, and ResponseError, which runs after
 * ResponseSuccess has been cleared.
 */
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using System;
using UnityEngine;

public class StartNightVisionEvent : IRequest, IResponse, IResponseError
{
    public event Action<int, IResponse> ResponseError = (a, b) => { };

    public Action ResponseSuccess;

    private SFSObject responseParams;
    private int result;
    public StartNightVisionEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
    }

    public string Name
    {
        get
        {
            return "startNightVision";
        }
    }

    public void HandleResponse(BaseEvent evt)
    {
        try
        {
            responseParams = (SFSObject)evt.Params["params"];
            // When the "params" entry is null the cast still succeeds, the result counts as 0, and
            // ResponseSuccess is called instead of an exception being thrown.
            result = responseParams == null ? 0 : responseParams.GetInt("result") ;
        }
        catch (System.Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name,e.StackTrace));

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
    /// <summary>
    /// Example: result 5 clears ResponseSuccess here, and then HandleResponse runs ResponseError(5,
    /// this).
    /// </summary>
    private void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null)
        {
            ResponseSuccess = null;
        }
    }
    private ISFSObject _roomSend;
    public string ParentRoom { get; }

    public void SetParamRequest(params object[] param)
    {
        if (param.Length > 0)
        {
            _roomSend = SFSObject.NewInstance();
            _roomSend.PutUtfString("resource", (string)param[0]);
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
}
