/*
 * Looks up a squad by name through the findSquad command. On result 0, the reply's "squad"
 * SFSObject is converted to JSON and deserialized by Newtonsoft.Json into SquadData. Any other
 * code is also reported through ResponseSuccess, with a null squad, because this class has no
 * ResponseError event. Subscribers therefore tell success from failure only by the code.
 */
using System;
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using UnityEngine.UI;


public class FindSquadEvent : IResponse, IRequest
{
    public Action<int, SquadData> ResponseSuccess;

    private ISFSObject _roomSend;
    private SFSObject responseParams;
    private int resultFindSquad;
    
    public FindSquadEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
    }
    public string Name => "findSquad";
    public string ParentRoom { get; }
    public void SetParamRequest(params object[] param)
    {
        if (param.Length > 0)
        {
            _roomSend = new SFSObject();
            _roomSend.PutUtfString("name", (string)param[0]);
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
            resultFindSquad = responseParams.GetInt("result");
        }
        catch (System.Exception e)
        {
            throw new System.Exception(String.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));   
        }
        if (resultFindSquad == 0)
        {
            // This step runs outside the try block, so a conversion failure propagates as the raw
            // exception rather than the wrapped one.
            var squadResult = responseParams.GetSFSObject("squad");
            var squad = JsonConvert.DeserializeObject<SquadData>(squadResult.ToJson());
            ResponseSuccess?.Invoke(resultFindSquad, squad);
        }
        else
        {
            // Non-zero codes leave ResponseSuccess subscribed, so the same handler also receives
            // later replies.
            ResponseSuccess?.Invoke(resultFindSquad, null);
        }
    }
    public bool CheckData()
    {
        return true;
    }
    private void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null)
            ResponseSuccess = null;
    }
}
