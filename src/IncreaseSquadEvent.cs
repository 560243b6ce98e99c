using System;
using Sfs2X.Entities.Data;

/// <summary>
/// Wraps the parameterless "increaseSquad" server call, sending an empty SFSObject created in the
/// constructor. HandleResponse reads only the integer "result": zero invokes the argument-less
/// ResponseSuccess if it is set. Any other code clears ResponseSuccess and raises ResponseError
/// with the code and this instance.
/// </summary>
public class IncreaseSquadEvent : IResponse, IRequest, IResponseError
{
    public event Action<int, IResponse> ResponseError = (a, b) => { };
    public Action ResponseSuccess;

    private ISFSObject _roomSend;
    private SFSObject responseParams;
    private int result;

    public IncreaseSquadEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
        _roomSend = SFSObject.NewInstance();
    }

    public string Name
    {
        get { return "increaseSquad"; }
    }

    public string ParentRoom { get; }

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
            responseParams = (SFSObject) evt.Params["params"];
            result = responseParams.GetInt("result");
        }
        catch (Exception e)
        {
            // The thrown exception carries the command name and the inner stack trace text, but
            // not the inner message.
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

    /// <summary>
    /// Once cleared, the callback stays null for this instance, so later successes are not reported
    /// unless it is set again.
    /// </summary>
    private void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null)
        {
            ResponseSuccess = null;
        }
    }
}
