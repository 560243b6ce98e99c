/*
 * Passes the emblem id found under "eid" in a squadEmblemChanged message to ResponseSuccess; it
 * reads the same key as the emblem-bought handler and differs only in the event Name it answers
 * to.
 */
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;

public class SquadEmblemChangedEvent : IResponse
{
    public Action<string> ResponseSuccess = a => { };
    private SFSObject responseParams;
    private string emblemId;

    public string Name { get { return "squadEmblemChanged"; } }

    public void HandleResponse(BaseEvent evt)
    {
        try
        {
            responseParams = (SFSObject) evt.Params["params"];
            emblemId = responseParams.GetUtfString("eid");
        }
        catch (Exception e)
        {
            // If the params cast or the read fails, a new Exception with Name and the stack trace
            // is thrown and the callback is skipped.
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        ResponseSuccess(emblemId);
    }

    public bool CheckData()
    {
        return true;
    }
}
