using System;
using Sfs2X.Entities.Data;

/// <summary>
/// Wraps the "joinSquad" server call for the squad given under the "usid" key. SetParamRequest must
/// be called with that string before MakeRequest, since the request object is built only there;
/// with no arguments it logs an error and leaves the request unset. A zero "result" in the reply
/// invokes ResponseSuccess; any other code clears that callback and raises ResponseError with the
/// code.
/// </summary>
public class JoinSquadEvent : IResponse, IRequest, IResponseError
{
    public event Action<int, IResponse> ResponseError = (a, b) => { };
    public Action ResponseSuccess;

    private ISFSObject _roomSend;
    private SFSObject responseParams;
    private int result;

    public JoinSquadEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
    }

    public string Name
    {
        get { return "joinSquad"; }
    }

    public string ParentRoom { get; }

    public void SetParamRequest(params object[] param)
    {
        if (param.Length > 0)
        {
            _roomSend = SFSObject.NewInstance();
            // A non-string first argument throws InvalidCastException here, leaving _roomSend as
            // an empty object.
            _roomSend.PutUtfString("usid", (string) param[0]);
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
