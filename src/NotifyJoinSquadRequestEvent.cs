/*
 * Handles notifyJoinSquadRequest as a bare signal: it casts the params to SFSObject, keeping them
 * in responseParams, then calls ResponseSuccess with no arguments.
 */
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;

public class NotifyJoinSquadRequestEvent : IResponse
{
    public Action ResponseSuccess = () => { };
    private SFSObject responseParams;

    public string Name { get { return "notifyJoinSquadRequest"; } }
    public void HandleResponse(BaseEvent evt)
    {
        try
        {
            // A params value that is not an SFSObject fails this cast and is rethrown with Name
            // and stack trace, so no callback runs.
            responseParams = (SFSObject) evt.Params["params"];
        }
        catch (Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        ResponseSuccess();
    }

    public bool CheckData()
    {
        return true;
    }
}
