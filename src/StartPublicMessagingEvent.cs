/*
 * Sends an empty "startPublicMessaging" request and turns the whole reply into a
 * PublicMessagingData object. The reply's params object is converted to JSON and deserialized with
 * Json.NET. That object's result field then picks the path: 0 passes the whole object to
 * ResponseSuccess, and anything else passes the code to ResponseError.
 */
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using System;
using UnityEngine;

public class StartPublicMessagingEvent : IResponse, IRequest, IResponseError
{
    public event Action<int, IResponse> ResponseError = (a, b) => { };

    /// <summary>
    /// Starts as an empty handler because it is invoked without a null check, and it is never
    /// cleared after an error.
    /// </summary>
    public Action<PublicMessagingData> ResponseSuccess = (a) => { };

    private ISFSObject _roomSend;

    public StartPublicMessagingEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
        _roomSend = SFSObject.NewInstance();
    }

    public string Name
    {
        get
        {
            return "startPublicMessaging";
        }
    }

    public string ParentRoom { get; }

    public void SetParamRequest(params object[] param)
    {
    }

    public ISFSObject MakeRequest()
    {
        return _roomSend;
    }
    private SFSObject responseParams;
    private PublicMessagingData startPublicMessagingData;
    public void HandleResponse(BaseEvent evt)
    {
        try
        {
            responseParams = (SFSObject)evt.Params["params"];
            // Any exception while converting or deserializing is wrapped with Name and the
            // original stack trace.
            startPublicMessagingData = JsonConvert.DeserializeObject<PublicMessagingData>(responseParams.ToJson());
    
        }
        catch (System.Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));

        }

        if (startPublicMessagingData.result == 0)
        {
            ResponseSuccess(startPublicMessagingData);
        }
        else
        {
            ResponseError(startPublicMessagingData.result, this);
        }
    }

    public bool CheckData()
    {
        return true;
    }
}
