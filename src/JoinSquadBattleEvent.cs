using System;
using Sfs2X.Entities.Data;

/// <summary>
/// Wraps the "joinSquadBattle" server call, which names the battle room to join under the "rname"
/// key. SetParamRequest must receive that name as its first argument before MakeRequest, because
/// only it builds the request object; without arguments it just logs an error. The reply's "result"
/// decides the outcome: zero invokes ResponseSuccess, and any other code clears it and raises
/// ResponseError.
/// </summary>
public class JoinSquadBattleEvent : IResponse, IRequest, IResponseError
{
    /// <summary>
    /// Starts with a no-op handler so it can be raised without a null check.
    /// </summary>
    public event Action<int, IResponse> ResponseError = (a, b) => { };
    public Action ResponseSuccess;

    private ISFSObject _roomSend;
    private SFSObject responseParams;
    private int result;

    public JoinSquadBattleEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
    }

    public string Name
    {
        get { return "joinSquadBattle"; }
    }

    public string ParentRoom { get; }

    public void SetParamRequest(params object[] param)
    {
        if (param.Length > 0)
        {
            _roomSend = SFSObject.NewInstance();
            // The request object is created first, so if this cast throws, _roomSend is left
            // holding an empty SFSObject.
            _roomSend.PutUtfString("rname", (string) param[0]); // id room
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
            responseParams = (SFSObject) evt.Params["params"];
            result = responseParams.GetInt("result");
        }
        catch (Exception e)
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
        if (ResponseSuccess != null)
        {
            ResponseSuccess = null;
        }
    }
}
