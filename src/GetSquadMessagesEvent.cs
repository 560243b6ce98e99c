using System;
using Newtonsoft.Json;
using Sfs2X.Entities.Data;

/// <summary>
/// Wraps the parameterless "getSquadMessages" server call. HandleResponse deserializes the whole
/// "params" object into SquadMessagesData and branches on its result field. Zero passes the data to
/// ResponseSuccess; anything else raises ResponseError with that code. An error leaves
/// ResponseSuccess in place.
/// </summary>
public class GetSquadMessagesEvent : IResponse, IRequest, IResponseError
{
    public event Action<int, IResponse> ResponseError = (a, b) => { };
    /// <summary>
    /// Starts as a no-op so the success branch can call it without a null check; the error event is
    /// set up the same way.
    /// </summary>
    public Action<SquadMessagesData> ResponseSuccess = a => { };
	
    private ISFSObject _roomSend;
    private SFSObject responseParams;
    private SquadMessagesData getSquadMessagesData;

    public GetSquadMessagesEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
        _roomSend = SFSObject.NewInstance();
    }

    public string Name
    {
        get { return "getSquadMessages"; }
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
            getSquadMessagesData = JsonConvert.DeserializeObject<SquadMessagesData>(responseParams.ToJson());
        }
        catch (Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        if (getSquadMessagesData.result == 0)
        {
            ResponseSuccess(getSquadMessagesData);
        }
        else
        {
            ResponseError(getSquadMessagesData.result, this);
        }

    }

    public bool CheckData()
    {
        return true;
    }
}
