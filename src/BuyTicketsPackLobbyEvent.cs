/*
 * Wraps the buyTicketsPackLobby server command. SetParamRequest packs an amount into an SFSObject,
 * and MakeRequest hands that object out. HandleResponse reads the integer result from the reply's
 * "params" object. A result of 0 invokes ResponseSuccess with true. Any other code first clears
 * ResponseSuccess through ErrorHandler and then raises ResponseError with the code and this
 * instance.
 */
using System;
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using UnityEngine.UI;


public class BuyTicketsPackLobbyEvent : IResponse, IRequest, IResponseError
{
    public System.Action<bool> ResponseSuccess;

    private ISFSObject _roomSend;
    private SFSObject responseParams;
    private int result;
    
    
    public BuyTicketsPackLobbyEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
    }
    public string Name => "buyTicketsPackLobby";
    public string ParentRoom { get; }
    public event Action<int, IResponse> ResponseError = delegate { };
    public void SetParamRequest(params object[] param)
    {
        if (param.Length > 0)
        {
            _roomSend = new SFSObject();
            // The first argument must be a boxed int, or this cast throws InvalidCastException.
            // Extra arguments are ignored.
            _roomSend.PutInt("amount", (int)param[0]);
            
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
            responseParams = (SFSObject)evt.Params["params"];
            result = responseParams.GetInt("result");
        }
        catch (System.Exception e)
        {
            throw new System.Exception(String.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));   
        }

        // ResponseError starts with an empty delegate, so its Invoke below needs no null check,
        // while ResponseSuccess has no default and needs the null-conditional call.
        if (result == 0)
        {
            ResponseSuccess?.Invoke(true);
        }
        else
        {
            ErrorHandler(result);
            ResponseError.Invoke(result, this);
        }
    }
    public bool CheckData()
    {
        return true;
    }
    
    /// <summary>
    /// Dropping the success subscriber means a later success reply on this same instance notifies
    /// nobody.
    /// </summary>
    private void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null)
            ResponseSuccess = null;
    }
}
