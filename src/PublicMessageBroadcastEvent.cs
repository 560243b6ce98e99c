/*
 * Deserializes the whole params object of a publicMessageBroadcast message into a msgs instance
 * through its JSON and passes it to ResponseSuccess; errors in the cast or parse are rethrown with
 * Name and stack trace.
 */
using System;
using Sfs2X.Entities.Data;
using Newtonsoft.Json;
using Sfs2X.Core;

public class PublicMessageBroadcastEvent : IResponse
{
    /// <summary>
    /// The no-op default lets the message be handled even when nothing has subscribed.
    /// </summary>
    public Action<msgs> ResponseSuccess = a => { };
    private SFSObject responseParams;
    private msgs publicMessageBroadcastData;

    public string Name { get { return "publicMessageBroadcast"; } }

    public void HandleResponse(BaseEvent evt)
    {
        try
        {
            responseParams = (SFSObject) evt.Params["params"];
            publicMessageBroadcastData = JsonConvert.DeserializeObject<msgs>(responseParams.ToJson());
        }
        catch (Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        ResponseSuccess(publicMessageBroadcastData);
    }

    public bool CheckData()
    {
        return true;
    }
}
