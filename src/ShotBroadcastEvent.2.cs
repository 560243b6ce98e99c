/*
 * Handles shotBroadcastEvent in two stages: the "data" array is deserialized into
 * shotBroadcastDeserialize records, then each is wrapped in a shotBroadcastEvent and the list is
 * sorted by pid before ResponseSuccess receives it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;

public class ShotBroadcastEvent : IResponse
{
    public Action<List<shotBroadcastEvent>> ResponseSuccess = a => { };
    private SFSObject responseParams;
    private ISFSArray shotBroadcastEventData;
    /// <summary>
    /// Raw deserialized form, kept apart from the converted list passed to subscribers.
    /// </summary>
    private List<shotBroadcastDeserialize> shotBroadcastEventList;
    private List<shotBroadcastEvent> shotBroadcastlistData;

    public string Name { get { return "shotBroadcastEvent"; } }

    public void HandleResponse(BaseEvent evt)
    {
        try
        {
            responseParams = (SFSObject) evt.Params["params"];
            shotBroadcastEventData = responseParams.GetSFSArray("data");
            Debug.Log("shotBroadcastEventData json = " + shotBroadcastEventData.ToJson());
            shotBroadcastEventList =
                JsonConvert.DeserializeObject<List<shotBroadcastDeserialize>>(shotBroadcastEventData.ToJson());

            // OrderBy sorts ascending by pid and is stable, so entries with equal pid keep their
            // server order; pids 7, 3, 7 come out as 3, 7, 7.
            shotBroadcastlistData =
                shotBroadcastEventList.Select(d => new shotBroadcastEvent(d)).OrderBy(d => d.pid).ToList();
        }
        catch (Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        ResponseSuccess(shotBroadcastlistData);
    }

    public bool CheckData()
    {
        return true;
    }
}
