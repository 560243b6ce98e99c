/*
 * Sends the parameterless finishUpgradeArmory command from an empty SFSObject built in the
 * constructor and reports the reply. HandleResponse reads "result" from the reply's "params". A
 * result of 0 is passed to ResponseSuccess. Any other code first clears ResponseSuccess in
 * ErrorHandler and then goes to ResponseError with this instance. SetParamRequest ignores its
 * arguments.
 */
using System;
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using UnityEngine.UI;


public class FinishUpgradeArmoryEvent : IRequest, IResponse, IResponseError
{
    public Action<int> ResponseSuccess;

    private ISFSObject _roomSend;
    private SFSObject responseParams;
    private int result;
    
    public FinishUpgradeArmoryEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
        _roomSend = new SFSObject();
    }
    public string Name => "finishUpgradeArmory";
    public string ParentRoom { get; }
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
            ResponseSuccess?.Invoke(result);
        }
        else
        {
            ErrorHandler(result);
            ResponseError.Invoke(result, this);
        }
    }
    /// <summary>
    /// It is declared after HandleResponse, but field initializers run at construction, so the
    /// empty delegate is in place before any reply is handled.
    /// </summary>
    public event Action<int, IResponse> ResponseError = delegate { };
    public void SetParamRequest(params object[] param)
    {
    }
    public ISFSObject MakeRequest()
    {
        return _roomSend;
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
