/*
 * Deserializes the full params of a vipDailyIncome message into VipDailyIncomeData, logs the raw
 * params, and passes the data to ResponseSuccess.
 */
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Newtonsoft.Json;
using UnityEngine;

public class VipDailyIncomeEvent : IResponse
{
    public Action<VipDailyIncomeData> ResponseSuccess = a => { };
    private SFSObject responseParams;
    private VipDailyIncomeData vipIncomeData;

    public string Name { get { return "vipDailyIncome"; } }

    public void HandleResponse(BaseEvent evt)
    {
        try
        {
            responseParams = (SFSObject) evt.Params["params"];
            vipIncomeData = JsonConvert.DeserializeObject<VipDailyIncomeData>(responseParams.ToJson());
            // The log comes after deserialization, so a parse failure skips it and goes straight
            // to the catch.
            UnityEngine.Debug.LogFormat("response: {0}. params: {1}", Name, responseParams.ToJson());
        }
        catch (Exception e)
        {
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        ResponseSuccess(vipIncomeData);
    }

    public bool CheckData()
    {
        return true;
    }
}
