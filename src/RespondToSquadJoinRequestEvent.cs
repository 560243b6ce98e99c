/*
 * Reads the boolean "status" from a respondToSquadJoinRequest message and passes it to
 * ResponseSuccess.
 */
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;


public class RespondToSquadJoinRequestEvent : IResponse
{
    public Action<bool> ResponseSuccess = a => { };
    private SFSObject responseParams;

    public string Name { get { return "respondToSquadJoinRequest"; } }

    public void HandleResponse(BaseEvent evt)
    {
        // Declared outside the try so the callback can use it; every path that reaches the
        // callback has assigned it, because the catch always throws.
        bool status;
        try
        {
            responseParams = (SFSObject) evt.Params["params"];
            status = responseParams.GetBool("status");
        }
        catch (Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        ResponseSuccess(status);
    }

    public bool CheckData()
    {
        return true;
    }
}
