/*
 * Starts an upgrade by sending "startUpgradeArmory" with one string under "aupgrade", then reports
 * the server's answer. SetParamRequest stores that string, builds the outgoing object, and must
 * run before MakeRequest. HandleResponse reads "result" and, only on success, a long "time". A
 * result of 0 passes both to ResponseSuccess if it is set; a nonzero code clears ResponseSuccess
 * and raises ResponseError.
 */
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using System;
using UnityEngine;

public class StartUpgradeArmoryEvent : IRequest, IResponse, IResponseError
{
    public event Action<int, IResponse> ResponseError = (a, b) => { };

    public Action<int, long> ResponseSuccess;

    private string aupgrade;
    private ISFSObject _roomSend;
    private SFSObject responseParams;
    private int result;
    /// <summary>
    /// Keeps the time from the last successful reply; a failed reply does not update it or pass it
    /// on.
    /// </summary>
    private long time;
    public StartUpgradeArmoryEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
    }

    public string Name
    {
        get
        {
            return "startUpgradeArmory";
        }
    }

    public string ParentRoom { get; }

    public void HandleResponse(BaseEvent evt)
    {
        try
        {
            responseParams = (SFSObject)evt.Params["params"];
            result = responseParams.GetInt("result");
            // "time" is read only when the result reports success.
            if (result == 0)
            {
                // Reading "time" inside the try means that a success reply which fails here is
                // wrapped like any other read error.
                time = responseParams.GetLong("time");
            }
        }
        catch (System.Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));

        }

        if (result == 0)
        {
            if (ResponseSuccess != null)
            {
                // Example: a reply with result 0 and time 3600 calls ResponseSuccess(0, 3600).
                ResponseSuccess(result, time);
            }
        }
        else
        {
            ErrorHandler(result);
            ResponseError(result, this);
        }
    }

    public void SetParamRequest(params object[] param)
    {
        if (param.Length > 0)
        {
            aupgrade = (string)param[0];
            _roomSend = SFSObject.NewInstance();
            _roomSend.PutUtfString("aupgrade", aupgrade);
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
