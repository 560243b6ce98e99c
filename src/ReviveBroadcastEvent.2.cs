/*
 * Converts the "data" array of a reviveBroadcastEvent message into a list of reviveBroadcastEvent
 * objects through JSON and hands the list to ResponseSuccess, with no logging or reordering.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

public class ReviveBroadcastEvent : IResponse
{
    public Action<List<reviveBroadcastEvent>> ResponseSuccess = a => { };
    private SFSObject responseParams;
    private ISFSArray reviveBroadcastEventData;
    private List<reviveBroadcastEvent> reviveBroadcastEventList;

    public string Name { get { return "reviveBroadcastEvent"; } }

    public void HandleResponse(BaseEvent evt)
    {
        try
        {
            responseParams = (SFSObject) evt.Params["params"];
            reviveBroadcastEventData = responseParams.GetSFSArray("data");
            // An empty array gives an empty list, so subscribers may receive zero entries.
            reviveBroadcastEventList =
                JsonConvert.DeserializeObject<List<reviveBroadcastEvent>>(reviveBroadcastEventData.ToJson());
        }
        catch (Exception e)
        {
            // Any failure in the cast, lookup or parse ends here with Name and stack trace, and
            // ResponseSuccess is not called.
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        ResponseSuccess(reviveBroadcastEventList);
    }

    public bool CheckData()
    {
        return true;
    }
}
