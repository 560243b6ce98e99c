/*
 * Builds a "readyToJoin" request that carries an empty parameter object, and turns the server's
 * reply into callbacks. HandleResponse reads the integer "result" from the reply's "params"
 * object. A value of 0 calls ResponseSuccess if it is set; any other code clears ResponseSuccess
 * and then raises ResponseError with that code.
 */
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using System;

public class ReadyToJoinEvent : IResponse, IRequest, IResponseError
{
    /// <summary>
    /// Starts with an empty handler, so it can be raised without a null check.
    /// </summary>
    public event Action<int, IResponse> ResponseError = (a, b) => { };
    public Action ResponseSuccess;

    private ISFSObject _roomSend;

    public ReadyToJoinEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
        _roomSend = SFSObject.NewInstance();
    }

    public string Name
    {
        get
        {
            return "readyToJoin";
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
            // Any exception while reading the reply is rethrown as a plain Exception that holds
            // Name and the original stack trace.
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
    private void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null )
        {
            ResponseSuccess = null;
        }   
    }
}
