/*
 * Fetches the award list through the getAwards command, which sends an empty SFSObject created in
 * the constructor. HandleResponse logs the whole reply as JSON and reads "result". Only for 0 does
 * it turn the "awards" SFSArray into JSON and deserialize it with Newtonsoft.Json into a list of
 * AwardTopData. That list goes to ResponseSuccess. Other codes clear ResponseSuccess through
 * ErrorHandler and then raise ResponseError.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using UnityEngine;
using UnityEngine.UI;


public class GetAwardsEvent : IResponse, IRequest, IResponseError
{
    public Action<List<AwardTopData>> ResponseSuccess;

    private ISFSObject _roomSend;
    private SFSObject responseParams;
    private int result;
    private ISFSArray resultListAwards;
    /// <summary>
    /// Holds the list from the last successful reply. A later failure leaves the old list in place
    /// but does not pass it on.
    /// </summary>
    private List<AwardTopData> listAwards;
    
    public GetAwardsEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
        _roomSend = new SFSObject();
    }

    public string Name => "getAwards";
    public string ParentRoom { get; }
    public event Action<int, IResponse> ResponseError = delegate { };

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
            responseParams = (SFSObject)evt.Params["params"];
            Debug.LogFormat("{0}. responseParams: {1}", Name, responseParams.ToJson());
            result = responseParams.GetInt("result");
            // "awards" is read only when result reports success, so a failure reply without it
            // still raises ResponseError.
            if (result == 0)
            {
                resultListAwards = responseParams.GetSFSArray("awards");
                // Deserialization errors fall inside the try block, so they are rethrown in the
                // same wrapped form as read errors.
                listAwards = JsonConvert.DeserializeObject<List<AwardTopData>>(resultListAwards.ToJson());
            }
        }
        catch (System.Exception e)
        {
            throw new System.Exception(String.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));   
        }
        if (result == 0)
        {
            ResponseSuccess?.Invoke(listAwards);
        }
        else
        {
            ErrorHandler(result);
            ResponseError.Invoke(result, this);
        }
    }
    public bool CheckData()
    {
        return true;
    }
    private void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null)
            ResponseSuccess = null;
    }
}
