/*
 * Reports a tutorial stage to the server and, on success, hands that same stage back to
 * ResponseSuccess. SetParamRequest stores the stage and builds the request, and MakeRequest
 * returns the object it built. HandleResponse treats result 0 as success. Any other code clears
 * ResponseSuccess and raises ResponseError.
 */
namespace Network.Events
{
    using System;
    using Core;
    using Sfs2X.Entities.Data;
    using Sfs2X.Requests;
    using UnityEngine;

    public class TrackTutorialEvent : IResponse, IRequest, IResponseError
    {
        public Action<int> ResponseSuccess;

        #region Fields

        private ISFSObject _roomSend;

        /// <summary>
        /// Kept between SetParamRequest and HandleResponse, so the success callback can report the
        /// stage that was sent.
        /// </summary>
        private int _currentStage;

        #endregion

        /// <summary>
        /// No request object is made here, so MakeRequest returns null until SetParamRequest has
        /// received an argument.
        /// </summary>
        public TrackTutorialEvent(string parentRoom)
        {
            ParentRoom = parentRoom;
        }

        public event Action<int, IResponse> ResponseError = (a, b) => { };

        #region IResponse contract

        public string Name
        {
            get { return "trackTutorial"; }
        }

        public string ParentRoom { get; }

        public void SetParamRequest(params object[] param)
        {
            if (param.Length > 0)
            {
                // This is an unboxing cast, so param[0] must be a boxed int; a long or a short
                // throws InvalidCastException.
                _currentStage = (int) param[0];

                _roomSend = SFSObject.NewInstance();
                _roomSend.PutInt(Constants.Request.var.step, _currentStage);
            }
            else
            {
                // With no arguments, only an error is logged and both _currentStage and _roomSend
                // keep their earlier values.
                Debug.LogError("Отсутствует обязательный параметр в запросе " + Name);
            }
        }

        public ISFSObject MakeRequest()
        {
            return _roomSend;
        }

        private SFSObject responseParams;
        private int result;

        public void HandleResponse(Sfs2X.Core.BaseEvent evt)
        {
            try
            {
                responseParams = (SFSObject)evt.Params["params"];
                result = responseParams.GetInt(Constants.Response.var.result);
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}",
                    Name,
                    e.StackTrace));
            }

            if (result == 0)
            {
                // Passes the stage, not the result. For example, after SetParamRequest(3), a reply
                // with result 0 calls ResponseSuccess(3).
                ResponseSuccess?.Invoke(_currentStage);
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


        #endregion

        /// <summary>
        /// Sets ResponseSuccess to null, so after a failure later successes on this instance reach
        /// no one; errorCode is not read.
        /// </summary>
        private void ErrorHandler(int errorCode)
        {
            if (ResponseSuccess != null)
            {
                ResponseSuccess = null;
            }
        }
    }
}
