/*
 * Logs the params of a spawnBonusBroadcastEvent message and deserializes the whole object into a
 * spawnBonusBroadcastEvent for ResponseSuccess.
 */
using System;
using Newtonsoft.Json;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;

public class SpawnBonusBroadcastEvent : IResponse
{
    public Action<spawnBonusBroadcastEvent> ResponseSuccess = a => { };
    private SFSObject responseParams;
    private spawnBonusBroadcastEvent spawnBonusBroadcastData;

    public string Name { get { return "spawnBonusBroadcastEvent"; } }

    public void HandleResponse(BaseEvent evt)
    {
        try
        {
            responseParams = (SFSObject) evt.Params["params"];
            Debug.Log("spawnBonusBroadcastEvent " + responseParams.ToJson());
            // The full params object is mapped, not a sub-key, so the bonus fields must sit at the
            // top level of the message.
            spawnBonusBroadcastData = JsonConvert.DeserializeObject<spawnBonusBroadcastEvent>(responseParams.ToJson());
        }
        catch (Exception e)
        {
            // A cast or parse failure is rethrown with Name and stack trace, and no callback
            // follows.
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        ResponseSuccess(spawnBonusBroadcastData);
    }

    public bool CheckData()
    {
        return true;
    }
}
