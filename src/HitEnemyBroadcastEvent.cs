/*
 * Reads the "data" array from a hitEnemyBroadcastEvent message, logs its JSON, deserializes it
 * into a list of hitEnemyBroadcast and passes the list to ResponseSuccess.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;

public class HitEnemyBroadcastEvent : IResponse
{
    public Action<List<hitEnemyBroadcast>> ResponseSuccess = a => { };
    private SFSObject responseParams;
    private ISFSArray hitEnemyBroadcastEventData;
    private List<hitEnemyBroadcast> hitEnemyBroadcastEventList;

    public string Name { get { return "hitEnemyBroadcastEvent"; } }

    public void HandleResponse(BaseEvent evt)
    {
        try
        {
            responseParams = (SFSObject) evt.Params["params"];
            hitEnemyBroadcastEventData = responseParams.GetSFSArray("data");
            Debug.Log("hitEnemyBroadcastEventData json = " + hitEnemyBroadcastEventData.ToJson());
            // The array goes through JSON so Json.NET maps each element's fields by name; an empty
            // array gives an empty list.
            hitEnemyBroadcastEventList =
                JsonConvert.DeserializeObject<List<hitEnemyBroadcast>>(hitEnemyBroadcastEventData.ToJson());
        }
        catch (Exception e)
        {
            // Any failure while reading or parsing is rethrown with Name and stack trace, and
            // ResponseSuccess is not called.
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        ResponseSuccess(hitEnemyBroadcastEventList);
    }

    public bool CheckData()
    {
        return true;
    }
}
