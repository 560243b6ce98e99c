/*
 * Sends "startUpgradeWeapon" with one string under "wupgrade" and passes the result and a long
 * "time" from the reply to ResponseSuccess. SetParamRequest has to run first because it creates
 * the outgoing object. A nonzero "result" goes through ErrorHandler, which clears ResponseSuccess
 * and logs the code, and then to ResponseError.
 */
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using System;
using UnityEngine;

public class StartUpgradeWeaponEvent : IRequest, IResponse, IResponseError
{
    public event Action<int, IResponse> ResponseError = (a, b) => { };

    public Action<int, long> ResponseSuccess;

    private string wupgrade;
    private ISFSObject _roomSend;
    private SFSObject responseParams;
    private int result;
    private long time;
    public StartUpgradeWeaponEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
    }

    public string Name
    {
        get
        {
            return "startUpgradeWeapon";
        }
    }

    public string ParentRoom { get; }

    public void HandleResponse(BaseEvent evt)
    {
        try
        {
            responseParams = (SFSObject)evt.Params["params"];
            result = responseParams.GetInt("result");
        }
        catch (System.Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));

        }

        if (result == 0)
        {
            // Read outside the try block, so an exception here reaches the caller as it is, not
            // wrapped with Name.
            time = responseParams.GetLong("time");
            if (ResponseSuccess != null)
            {
                // Example: result 0 with time 120 calls ResponseSuccess(0, 120).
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
            wupgrade = (string)param[0];
            _roomSend = SFSObject.NewInstance();
            _roomSend.PutUtfString("wupgrade", wupgrade);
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

    /// <summary>
    /// Example: result 2 clears ResponseSuccess and logs the code 2, and then HandleResponse raises
    /// ResponseError(2, this).
    /// </summary>
    private void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null )
        {
            ResponseSuccess = null;
        }
        Debug.LogError("event StartUpgradeWeaponEvent responce error : " + errorCode);
    }
}
