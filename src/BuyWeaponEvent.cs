/*
 * Wraps the buyWeapon server command. SetParamRequest puts the first argument, cast to string,
 * under "uweapon", and MakeRequest returns that object. HandleResponse reads "result" from the
 * reply's "params". On 0, ResponseSuccess receives the code; otherwise ErrorHandler drops the
 * success subscriber before ResponseError is raised with the code.
 */
using System;
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using UnityEngine.UI;


public class BuyWeaponEvent : IResponse, IRequest, IResponseError
{
    public System.Action<int> ResponseSuccess;

    private ISFSObject _roomSend;
    private SFSObject responseParams;
    private int result;
    
    
    public BuyWeaponEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
    }
    public string Name => "buyWeapon";
    public string ParentRoom { get; }
    public event Action<int, IResponse> ResponseError = delegate { };
    public void SetParamRequest(params object[] param)
    {
        if (param.Length > 0)
        {
            _roomSend = new SFSObject();
            _roomSend.PutUtfString("uweapon", (string)param[0]);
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
            // Any failure reading the reply, such as a missing "params" entry, is rethrown with
            // only the command name and the original stack trace in its message.
            throw new System.Exception(String.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));   
        }

        if (result == 0)
        {
            // Result is 0 on this branch, so subscribers always receive 0 here.
            ResponseSuccess?.Invoke(result);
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
