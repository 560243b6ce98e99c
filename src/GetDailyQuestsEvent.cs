/*
 * Wraps the "getDailyQuests" server call: the request is an empty SFSObject built once in the
 * constructor, and HandleResponse reads the reply's integer "result". A zero result converts the
 * "dailyQuests" array to JSON and deserializes it into QuestDeserializeData items with
 * Newtonsoft.Json. It passes them, with the "dailyQuestsDeadline" long, to ResponseSuccess. Any
 * other result clears ResponseSuccess and raises ResponseError with the code. Failures while
 * reading the reply are rethrown as a new Exception that names the command.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Sfs2X.Entities.Data;

public class GetDailyQuestsEvent : IResponse, IRequest, IResponseError
{
    /// <summary>
    /// Starts with a no-op handler, so it can be raised without a null check when nobody has
    /// subscribed.
    /// </summary>
    public event Action<int, IResponse> ResponseError = (a, b) => { };
    public Action<List<QuestDeserializeData>, long> ResponseSuccess;

    private ISFSObject _roomSend;
    private SFSObject _responseParams;
    private int _result;
    private ISFSArray _resultQuestsArray;
    private List<QuestDeserializeData> _dailyQuestsList;
    /// <summary>
    /// Holds the deadline from the last successful reply; after a nonzero result it keeps its
    /// earlier value, which is 0 on a fresh instance.
    /// </summary>
    private long _dailyQuestsTimeout;

    public GetDailyQuestsEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
        _roomSend = SFSObject.NewInstance();
    }

    public string Name
    {
        get { return "getDailyQuests"; }
    }

    public string ParentRoom { get; }

    public void SetParamRequest(params object[] param)
    {
    }

    public ISFSObject MakeRequest()
    {
        return _roomSend;
    }

    public void HandleResponse(Sfs2X.Core.BaseEvent evt)
    {
        try
        {
            _responseParams = (SFSObject) evt.Params["params"];
            _result = _responseParams.GetInt("result");
            if (_result == 0)
            {
                _resultQuestsArray = _responseParams.GetSFSArray("dailyQuests");
                // The quests array is parsed only after a zero result code, so an error reply
                // without "dailyQuests" reaches the error path.
                _dailyQuestsList = JsonConvert.DeserializeObject<List<QuestDeserializeData>>(_resultQuestsArray.ToJson());
                _dailyQuestsTimeout = _responseParams.GetLong("dailyQuestsDeadline");
            }
            UnityEngine.Debug.LogFormat("{0} = {1}", Name, _responseParams.ToJson());
        }
        catch (Exception e)
        {
            // The new exception keeps the command name and the inner stack trace text, but not the
            // inner message or exception object.
            throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        if (_result == 0)
        {
            if (ResponseSuccess != null)
            {
                ResponseSuccess(_dailyQuestsList, _dailyQuestsTimeout);
            }
        }
        else
        {
            ErrorHandler(_result);
            ResponseError(_result, this);
        }
    }

    public bool CheckData()
    {
        return true;
    }

    /// <summary>
    /// After an error the success callback is dropped, so this instance reports no later success
    /// unless a caller assigns it again.
    /// </summary>
    void ErrorHandler(int errorCode)
    {
        if (ResponseSuccess != null)
        {
            ResponseSuccess = null;
        }
    }
}
