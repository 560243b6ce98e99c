/*
 * Raises ResponseSuccess with no arguments whenever a subscriptionEnding message arrives; the
 * message params are not read.
 */
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

public class SubscriptionEndingEvent : IResponse
{
    public Action ResponseSuccess = () => { };
    private SFSObject responseParams;

    public string Name { get { return "subscriptionEnding"; } }

    public void HandleResponse(BaseEvent evt)
    {
        ResponseSuccess();
    }


    public bool CheckData()
    {
        return true;
    }
}
