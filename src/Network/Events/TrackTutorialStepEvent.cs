/*
 * Sends a tutorial step name as a string and reports whether the server accepted it.
 * SetParamRequest must get the step before MakeRequest is used, because the constructor creates no
 * request object. HandleResponse treats result 0 as success; any other code clears ResponseSuccess
 * and raises ResponseError.
 */
namespace Network.Events
{
    using System;
    using Core;
    using Sfs2X.Entities.Data;
    using Sfs2X.Requests;
    using UnityEngine;

    public class TrackTutorialStepEvent : IResponse, IRequest, IResponseError
    {
        /// <summary>
        /// Has no default handler, so HandleResponse invokes it through ?. and skips it when
        /// nothing is subscribed.
        /// </summary>
        public Action<int> ResponseSuccess;

        #region Fields

        private ISFSObject _roomSend;

        #endregion

        public TrackTutorialStepEvent(string parentRoom)
        {
            ParentRoom = parentRoom;
        }

        /// <summary>
        /// The empty default lambda keeps the direct raise in HandleResponse from failing when no
        /// one listens.
        /// </summary>
        public event Action<int, IResponse> ResponseError = (a, b) => { };

        #region IResponse contract

        public string Name
        {
            get { return "trackTutorialStep"; }
        }

        public string ParentRoom { get; }

        public void SetParamRequest(params object[] param)
        {
            if (param.Length > 0)
            {
                _roomSend = SFSObject.NewInstance();
                // param[0] is cast to string, so any other type throws InvalidCastException; only
                // the first argument is read.
                _roomSend.PutUtfString(Constants.Request.var.tutorialStep, (string)param[0]);
            }
            else
            {
                // With no arguments, only an error is logged and _roomSend keeps its previous
                // value, which is null on a new instance.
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
                // On success the callback receives the result, which is 0 on this branch.
                ResponseSuccess?.Invoke(result);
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
        /// Drops all success subscribers, so an instance that has seen one error no longer reports
        /// successes to them.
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
