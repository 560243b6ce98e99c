/*
 * Turns a hitBonusBroadcastEvent server message into a hitBonusBroadcastEvent object built from
 * the params JSON and hands it to ResponseSuccess; parse failures are rethrown with the Name and
 * the original stack trace.
 */
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

public class HitBonusBroadcastEvent : IResponse
{
    /// <summary>
    /// Defaults to a no-op so HandleResponse can invoke it before any subscriber is attached.
    /// </summary>
    public Action<hitBonusBroadcastEvent> ResponseSuccess = a => { };
    private SFSObject responseParams;

    private hitBonusBroadcastEvent hitBonus;


    public string Name { get { return "hitBonusBroadcastEvent"; } }

    public void HandleResponse(BaseEvent evt)
    {
        try
        {
            responseParams = (SFSObject) evt.Params["params"];
            hitBonus = new hitBonusBroadcastEvent(responseParams.ToJson());
        }
        catch (Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        ResponseSuccess(hitBonus);
    }

    public bool CheckData()
    {
        return true;
    }
}
