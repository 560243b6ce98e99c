/*
 * Signals the kickYouFromSquads server event by calling ResponseSuccess with no data; the event's
 * params are not read.
 */
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;

public class KickYouFromSquadsEvent : IResponse
{
    public Action ResponseSuccess = () => { };

    public string Name { get { return "kickYouFromSquads"; } }

    public void HandleResponse(BaseEvent evt)
    {
        ResponseSuccess();
    }

    public bool CheckData()
    {
        return true;
    }
}
