/*
 * Wraps the buyWeaponPaint server command: it sends the first argument as "wpaint" and reports the
 * reply's integer result. Success (result 0) calls the parameterless ResponseSuccess. Any other
 * code unsubscribes it through ErrorHandler and then raises ResponseError, whose empty default
 * delegate lets it be invoked without a null check.
 */
using System;
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using UnityEngine.UI;


public class BuyWeaponPaintEvent : IResponse, IRequest, IResponseError
{
    public System.Action ResponseSuccess;

    private ISFSObject _roomSend;
    private SFSObject responseParams;
    private int result;
    
    
    public BuyWeaponPaintEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
    }
    public string Name => "buyWeaponPaint";
    public string ParentRoom { get; }
    public event Action<int, IResponse> ResponseError = delegate { };
    public void SetParamRequest(params object[] param)
    {
        // With no arguments, _roomSend stays as it was, null on a fresh instance, so MakeRequest
        // would then return null.
        if (param.Length > 0)
        {
            _roomSend = new SFSObject();
            _roomSend.PutUtfString("wpaint", (string)param[0]);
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
            throw new System.Exception(String.Format("{0} HandleResponse error responseParams. \n {1}", Name,
                e.StackTrace));
        }

        if (result == 0)
        {
            // ResponseSuccess has no default delegate, so the null-conditional call skips it when
            // nobody subscribed.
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
