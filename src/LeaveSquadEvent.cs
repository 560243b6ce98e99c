using System;
using Sfs2X.Entities.Data;

/// <summary>
/// Wraps the parameterless "leaveSquad" server call, sending an empty SFSObject created in the
/// constructor. HandleResponse reads the integer "result"; zero passes that code to ResponseSuccess
/// when one is set. Any other code clears ResponseSuccess and raises ResponseError with the code.
/// </summary>
public class LeaveSquadEvent : IResponse, IRequest, IResponseError
{
    public event Action<int, IResponse> ResponseError = (a, b) => { };
    public Action<int> ResponseSuccess;

    private ISFSObject _roomSend;
    private SFSObject responseParams;
    private int result;

    public LeaveSquadEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
        _roomSend = SFSObject.NewInstance();
    }

    public string Name
    {
        get { return "leaveSquad"; }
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
            // Any failure while reading the reply is rethrown with the command name and the inner
            // stack trace text.
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        if (result == 0)
        {
            if (ResponseSuccess != null)
            {
                // Reached only with result zero, so subscribers always receive 0.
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

    private void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null)
        {
            ResponseSuccess = null;
        }
    }
}
