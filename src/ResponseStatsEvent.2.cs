/*
 * Reads the "data" array of a responseStatsEvent message, logs its JSON, deserializes the elements
 * into responseStatsEvent objects and passes the list to ResponseSuccess.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;

public class ResponseStatsEvent : IResponse
{
    public Action<List<responseStatsEvent>> ResponseSuccess = a => { };
    private SFSObject responseParams;
    private ISFSArray responseStatsEventData;
    private List<responseStatsEvent> responseStatsEventList;

    public string Name { get { return "responseStatsEvent"; } }

    public void HandleResponse(BaseEvent evt)
    {
        try
        {
            responseParams = (SFSObject) evt.Params["params"];
            responseStatsEventData = responseParams.GetSFSArray("data");
            UnityEngine.Debug.LogFormat("responseStatsEvent json = {0}", responseStatsEventData.ToJson());
            // Json.NET maps each array element onto a responseStatsEvent by field name; an empty
            // array yields an empty list.
            responseStatsEventList = JsonConvert.DeserializeObject<List<responseStatsEvent>>(responseStatsEventData.ToJson());
        }
        catch (Exception e)
        {
            // On failure the callback is skipped and a new Exception carries Name and the original
            // stack trace.
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        ResponseSuccess(responseStatsEventList);
    }

    public bool CheckData()
    {
        return true;
    }
}
