/*
 * Wraps the "getNews" server call: HandleResponse deserializes the whole "params" object of the
 * reply into a NewsData and passes it to ResponseSuccess without checking any result code.
 * SetParamRequest adds nothing to the request.
 */
using System;
using Newtonsoft.Json;
using Sfs2X.Entities.Data;

public class GetNewsEvent : IResponse, IRequest
{
    /// <summary>
    /// Starts as a no-op so HandleResponse can call it without a null check; assigning null here
    /// makes that call throw.
    /// </summary>
    public Action<NewsData> ResponseSuccess = a => { };
	
    private ISFSObject _roomSend;
    private SFSObject responseParams;
    private NewsData getNewsData;


    public GetNewsEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
    }

    public string Name
    {
        get { return "getNews"; }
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
            getNewsData = JsonConvert.DeserializeObject<NewsData>(responseParams.ToJson());
        }
        catch (Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        ResponseSuccess(getNewsData);
    }

    public bool CheckData()
    {
        return true;
    }

    void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null)
        {
            ResponseSuccess = null;
        }
    }
}
