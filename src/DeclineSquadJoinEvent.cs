/*
 * Sends the declineSquadJoin command for one account id and reports the reply's result code. The
 * constructor sets an empty SFSObject, so MakeRequest does not return null on a fresh instance.
 * SetParamRequest replaces it with a new object holding "accountId". On result 0 ResponseSuccess
 * runs; otherwise ErrorHandler unsubscribes it and ResponseError receives the code and this
 * instance.
 */
using System;
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using UnityEngine.UI;


public class DeclineSquadJoinEvent : IResponse, IRequest, IResponseError
{
    public Action ResponseSuccess;

    private ISFSObject _roomSend;
    private SFSObject responseParams;
    private int result;
    
    public DeclineSquadJoinEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
        _roomSend = new SFSObject();
    }

    public string Name => "declineSquadJoin";
    public string ParentRoom { get; }
    public event Action<int, IResponse> ResponseError = delegate { };

    public void SetParamRequest(params object[] param)
    {
        // With no argument, the constructor's empty object is kept and sent as is, and only an
        // error is logged.
        if (param.Length > 0)
        {
            _roomSend = new SFSObject();
            // The argument must be a string or null; any other type throws InvalidCastException.
            _roomSend.PutUtfString("accountId", (string)param[0]);
            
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

        if (result == 0)
        {
            ResponseSuccess?.Invoke();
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
    private void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null)
            ResponseSuccess = null;
    }
}
