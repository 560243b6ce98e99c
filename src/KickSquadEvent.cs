using System;
using Sfs2X.Entities.Data;

/// <summary>
/// Wraps the "kickSquad" server call, which names under "duuid" the member to remove.
/// SetParamRequest builds the request from its first argument and only logs an error when given
/// none, so it has to run before MakeRequest. On a zero "result" ResponseSuccess gets the code.
/// Otherwise the callback is cleared and ResponseError is raised with the code and this instance.
/// </summary>
public class KickSquadEvent : IResponse, IRequest, IResponseError
{
    public event Action<int, IResponse> ResponseError = (a, b) => { };
    public Action<int> ResponseSuccess;

    private ISFSObject _roomSend;
    private SFSObject responseParams;
    private int result;

    public KickSquadEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
    }

    public string Name
    {
        get { return "kickSquad"; }
    }

    public string ParentRoom { get; }

    public void SetParamRequest(params object[] param)
    {
        if (param.Length > 0)
        {
            _roomSend = SFSObject.NewInstance();
            _roomSend.PutUtfString("duuid", (string) param[0]);
            // идентификатор пользователя, которого хотим выгнать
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
                // The value passed here is always 0, since this branch runs only when result is
                // zero.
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
    /// Clearing the callback means a later success on this instance is not reported unless it is
    /// reassigned.
    /// </summary>
    private void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null)
        {
            ResponseSuccess = null;
        }
    }
}
