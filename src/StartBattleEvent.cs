/*
 * Requests "startBattle" with a level and a mode and hands back the map id the server chose.
 * SetParamRequest needs both strings, puts them under "level" and "mode", and creates the outgoing
 * object that MakeRequest returns. HandleResponse reads "result" and "finalMapId" together. On 0
 * the map id goes to ResponseSuccess; otherwise ResponseSuccess is dropped and ResponseError gets
 * the code.
 */
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using System;
using UnityEngine;

public class StartBattleEvent : IResponse, IRequest, IResponseError
{
    public event Action<int, IResponse> ResponseError = (a, b) => { };

    public Action<string> ResponseSuccess;

    private ISFSObject _roomSend;

    public StartBattleEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
    }
    public string Name
    {
        get
        {
            return "startBattle";
        }
    }

    public string ParentRoom { get; }

    public void SetParamRequest(params object[] param)
    {
        // Needs two arguments: a single value such as ("1") fails this check, so nothing is built
        // and an error is logged.
        if (param.Length > 1)
        {
            _roomSend = SFSObject.NewInstance();
            _roomSend.PutUtfString("level", (string)param[0]);
            _roomSend.PutUtfString("mode", (string)param[1]);
        }
        else
        {
            Debug.LogError("Отсутствует обязательный параметр в запросе " + Name);
        }

    }
    public ISFSObject MakeRequest()
    {
        return _roomSend;
    }
    private SFSObject responseParams;
    private int result;
    private string finalMapId;
    public void HandleResponse(BaseEvent evt)
    {
        try
        {
            responseParams = (SFSObject)evt.Params["params"];
            result = responseParams.GetInt("result");
            // This is read even when result is nonzero, so any exception from reading it, even on
            // a failed reply, is wrapped and rethrown like the other reads.
            finalMapId = responseParams.GetUtfString("finalMapId");
        }
        catch (System.Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));

        }

        if (result == 0)
        {
            if (ResponseSuccess != null)
            {
                ResponseSuccess(finalMapId);
            }
        }
        else
        {
            ErrorHandler(result);
            ResponseError(result, this);
        }
    }

    public bool CheckData()
    {
        return true;
    }
    private void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null )
        {
            ResponseSuccess = null;
        }
    }
}
