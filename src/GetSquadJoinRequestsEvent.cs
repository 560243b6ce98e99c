using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Sfs2X.Entities.Data;

/// <summary>
/// Wraps the parameterless "getSquadJoinRequests" server call, sending an empty SFSObject created
/// in the constructor. HandleResponse logs the reply and reads "result". On zero it deserializes
/// the "list" array into SquadJoinRequestData items for ResponseSuccess. A nonzero code clears
/// ResponseSuccess and raises ResponseError. Any failure while reading or parsing is rethrown as a
/// new Exception naming the command.
/// </summary>
public class GetSquadJoinRequestsEvent : IResponse, IRequest, IResponseError
{
    public event Action<int, IResponse> ResponseError = (a, b) => { };
    public Action<List<SquadJoinRequestData>> ResponseSuccess;

    private ISFSObject _roomSend;
    private SFSObject responseParams;

    public GetSquadJoinRequestsEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
        _roomSend = SFSObject.NewInstance();
    }

    public string Name
    {
        get { return "getSquadJoinRequests"; }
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
        // Both locals are set inside the try block, and the catch always throws, so the code below
        // runs only once they hold values from this reply.
        int code = 0;
        List<SquadJoinRequestData> squadJoinRequests;

        try
        {
            responseParams = (SFSObject) evt.Params["params"];
            code = responseParams.GetInt("result");
            UnityEngine.Debug.LogFormat("{0}. responseParams: {1}", Name, responseParams.ToJson());

            // Parsed only on success, so an error reply without "list" still raises ResponseError.
            squadJoinRequests = code == 0
                ? JsonConvert.DeserializeObject<List<SquadJoinRequestData>>(responseParams.GetSFSArray("list").ToJson())
                : null;
        }
        catch (Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        if (code == 0)
        {
            if (ResponseSuccess != null)
            {
                ResponseSuccess(squadJoinRequests);
            }
        }
        else
        {
            ErrorHandler(code);
            ResponseError(code, this);
        }
    }

    public bool CheckData()
    {
        return true;
    }

    /// <summary>
    /// After an error the success callback is dropped, so a later successful reply on this instance
    /// reaches no one unless it is reassigned.
    /// </summary>
    private void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null)
        {
            ResponseSuccess = null;
        }
    }
}
