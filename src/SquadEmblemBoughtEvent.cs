/*
 * Reads the emblem id string under "eid" from a squadEmblemBought message and passes it to
 * ResponseSuccess.
 */
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;

public class SquadEmblemBoughtEvent : IResponse
{
    public Action<string> ResponseSuccess = a => { };
    private SFSObject responseParams;
    private string emblemId;

    public string Name { get { return "squadEmblemBought"; } }

    public void HandleResponse(BaseEvent evt)
    {
        try
        {
            responseParams = (SFSObject) evt.Params["params"];
            // Set on each call and kept in a field, so the handler holds the id from the most
            // recent message.
            emblemId = responseParams.GetUtfString("eid");
        }
        catch (Exception e)
        {
            // Failures are rethrown with Name and stack trace instead of calling back.
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        ResponseSuccess(emblemId);
    }

    public bool CheckData()
    {
        return true;
    }
}
