/*
 * Builds the debugCommand2 request from three string arguments sent as "arg1", "arg2" and "arg3",
 * which MakeRequest returns as built. HandleResponse ignores the reply entirely, so
 * ResponseSuccess is never called from within this class.
 */
using System;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using UnityEngine.UI;


public class DebugCommandEvent2 : IResponse, IRequest
{
    public Action<int> ResponseSuccess = delegate { };

    private ISFSObject _roomSend;
    
    public DebugCommandEvent2(string parentRoom)
    {
        ParentRoom = parentRoom;
    }

    public string Name => "debugCommand2";
    public string ParentRoom { get; }

    public void SetParamRequest(params object[] param)
    {
        // Fewer than three arguments only log an error and keep the previous _roomSend, which is
        // null on a fresh instance. Each argument must be a string or null, or the cast throws.
        if (param.Length > 2)
        {
            _roomSend = new SFSObject();
            _roomSend.PutUtfString("arg1", (string)param[0]);
            _roomSend.PutUtfString("arg2", (string)param[1]);
            _roomSend.PutUtfString("arg3", (string)param[2]);
        }
        else
        {
            UnityEngine.Debug.LogError("Отсутствует обязательный параметр в запросе " + Name);
        }
    }

    public ISFSObject MakeRequest() => _roomSend;
    public void HandleResponse(Sfs2X.Core.BaseEvent evt)
    {
       
    }
    public bool CheckData()
    {
        return true;
    }
    private void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null)
            ResponseSuccess = null;
        
        UnityEngine.Debug.LogError("DebugCommandEvent2 error : " + errorCode);
    }
}
