/*
 * Reads the int "id" from a throwGrenadeBroadcastEvent message and passes that value to
 * ResponseSuccess.
 */
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

public class ThrowGrenadeBroadcastEvent : IResponse
{
    public Action<int> ResponseSuccess = a => { };
    private SFSObject responseParams;
    private int idPLayer;

    public string Name { get { return "throwGrenadeBroadcastEvent"; } }

    public void HandleResponse(BaseEvent evt)
    {
        try
        {
            responseParams = (SFSObject) evt.Params["params"];
            // A failure in this read, like a failed cast above, is rethrown with Name and stack
            // trace before the callback can run.
            idPLayer = responseParams.GetInt("id");
        }
        catch (Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        ResponseSuccess(idPLayer);
    }

    public bool CheckData()
    {
        return true;
    }
}
