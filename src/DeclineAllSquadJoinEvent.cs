/*
 * Sends the declineAllSquadJoin command with no parameters and reports the reply. The constructor
 * creates an empty SFSObject, so MakeRequest has a payload without SetParamRequest, which is empty
 * and ignores its arguments. A result of 0 invokes ResponseSuccess. Other codes clear
 * ResponseSuccess via ErrorHandler and then raise ResponseError with the code.
 */
using System;
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using UnityEngine.UI;


public class DeclineAllSquadJoinEvent : IResponse, IRequest, IResponseError
{
    public Action ResponseSuccess;

    private ISFSObject _roomSend;
    private SFSObject responseParams;
    private int result;
    
    public DeclineAllSquadJoinEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
        _roomSend = new SFSObject();
    }

    public string Name => "declineAllSquadJoin";
    public string ParentRoom { get; }
    public event Action<int, IResponse> ResponseError = delegate { };

    public void SetParamRequest(params object[] param)
    {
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
    /// <summary>
    /// Runs before ResponseError is raised, so error subscribers see ResponseSuccess already null.
    /// A later success on this instance then notifies nobody.
    /// </summary>
    private void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null)
            ResponseSuccess = null;
    }
}
