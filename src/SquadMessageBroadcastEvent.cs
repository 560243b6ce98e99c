/*
 * Maps the params of a squadMessageBroadcast message onto a msgs instance through JSON, the same
 * type the public message handler uses, and passes it to ResponseSuccess.
 */
using System;
using Sfs2X.Entities.Data;
using Newtonsoft.Json;
using Sfs2X.Core;

public class SquadMessageBroadcastEvent : IResponse
{
    public Action<msgs> ResponseSuccess = a => { };
    private SFSObject responseParams;
    private msgs msg;
    
    public string Name { get { return "squadMessageBroadcast"; } }

    public void HandleResponse(BaseEvent evt)
    {
        try
        {
            responseParams = (SFSObject) evt.Params["params"];
            // Json.NET fills the msgs fields by name from the top level of the params.
            msg = JsonConvert.DeserializeObject<msgs>(responseParams.ToJson());
        }
        catch (Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        ResponseSuccess(msg);
    }

    public bool CheckData()
    {
        return true;
    }
}
