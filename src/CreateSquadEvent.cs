/*
 * Wraps the createSquad server command: it sends a name and a type string, and on success it
 * returns the new squad's "usid" string. HandleResponse reads both "result" and "usid" inside the
 * same try block, before the result is checked. On 0, ResponseSuccess gets the code and the id.
 * Otherwise ErrorHandler clears ResponseSuccess and ResponseError is raised with the code and this
 * instance.
 */
using System;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using UnityEngine.UI;


public class CreateSquadEvent : IResponse, IRequest, IResponseError
{
    public Action<int, string> ResponseSuccess;

    private ISFSObject _roomSend;
    private SFSObject responseParams;
    private int result;
    /// <summary>
    /// Holds the squad id from the last reply. It is read whatever the result code is, but passed
    /// on only on success.
    /// </summary>
    private string createSquadData;
    
    public CreateSquadEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
    }
    public string Name => "createSquad";
    public string ParentRoom { get; }
    public event Action<int, IResponse> ResponseError = delegate { };
    public void SetParamRequest(params object[] param)
    {
        // Both arguments are required: param[0] becomes "name" and param[1] becomes "type". A
        // single argument only logs an error and leaves _roomSend unchanged.
        if (param.Length > 1)
        {
            _roomSend = new SFSObject();
            _roomSend.PutUtfString("name", (string)param[0]);
            _roomSend.PutUtfString("type", (string)param[1]);
        }
        else
        {
            UnityEngine.Debug.LogError("Отсутствует обязательный параметр в запросе " + Name);
        }
    }
    
    public ISFSObject MakeRequest()
    {
        return _roomSend;
    }
    public void HandleResponse(Sfs2X.Core.BaseEvent evt)
    {
        try
        {
            responseParams = (SFSObject)evt.Params["params"];
            result = responseParams.GetInt("result");
            createSquadData = responseParams.GetUtfString("usid");
        }
        catch (System.Exception e)
        {
            throw new System.Exception(String.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));   
        }
        if (result == 0)
        {
            ResponseSuccess?.Invoke(result, createSquadData);
        }
        else
        {
            ErrorHandler(result);
            ResponseError.Invoke(result, this);
        }
    }
    public bool CheckData()
    {
        return true;
    }
    /// <summary>
    /// Runs before ResponseError is raised, so error subscribers already see ResponseSuccess as
    /// null.
    /// </summary>
    private void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null)
            ResponseSuccess = null;
    }
}
