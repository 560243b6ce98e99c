/*
 * Sends a "restoreEnergy" request with no parameters and reports the reply through two callbacks.
 * The reply's "params" object must hold an integer "result". A value of 0 reaches ResponseSuccess,
 * which then always receives 0; a nonzero code first drops ResponseSuccess and then goes to
 * ResponseError.
 */
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using System;

public class RestoreEnergyEvent : IResponse, IRequest, IResponseError
{
    public event Action<int, IResponse> ResponseError = (a, b) => { };

    public Action<int> ResponseSuccess;

    private ISFSObject _roomSend;

    public RestoreEnergyEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
        // Created once here, and SetParamRequest adds nothing, so MakeRequest always returns this
        // same empty object.
        _roomSend = SFSObject.NewInstance();
    }

    public string Name
    {
        get
        {
            return "restoreEnergy";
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
    /// After a failed reply the success callback is gone, so a later successful reply on this
    /// instance calls nothing until ResponseSuccess is assigned again.
    /// </summary>
    private void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null)
        {
            ResponseSuccess = null;
        }
    }
}
