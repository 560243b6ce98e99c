/*
 * Sends an attribution record of four strings to the server and reports whether it was accepted.
 * SetParamRequest builds the request object, and MakeRequest returns it, so the two must be called
 * in that order. HandleResponse reads an integer result. A result of 0 goes to ResponseSuccess;
 * any other code clears ResponseSuccess and raises ResponseError.
 */
namespace Network.Events
{
    using System;
    using Core;
    using Sfs2X.Entities.Data;
    using Sfs2X.Requests;
    using UnityEngine;

    public class TrackAttributionEvent : IResponse, IRequest, IResponseError
    {
        /// <summary>
        /// Has no default handler and is invoked through ?., so an unsubscribed success is skipped
        /// quietly.
        /// </summary>
        public Action<int> ResponseSuccess;

        #region Fields

        /// <summary>
        /// Stays null until SetParamRequest gets at least one argument, because the constructor
        /// does not create it.
        /// </summary>
        private ISFSObject _roomSend;

        #endregion

        public TrackAttributionEvent(string parentRoom)
        {
            ParentRoom = parentRoom;
           
        }

        public event Action<int, IResponse> ResponseError = (a, b) => { };

        #region IResponse contract

        public string Name
        {
            get { return "trackAttribution"; }
        }

        public string ParentRoom { get; }

        public void SetParamRequest(params object[] param)
        {
            // The arguments map by position: param[0] is ad_id, then param[1], param[2] and
            // param[3] are st1, st2 and st3. Each one is cast to string, so a non-string value
            // throws InvalidCastException.
            if (param.Length > 0)
            {
                _roomSend = SFSObject.NewInstance();
                _roomSend.PutUtfString(Constants.Request.var.ad_id, (string)param[0]);
                _roomSend.PutUtfString(Constants.Request.var.st1, (string)param[1]);
                _roomSend.PutUtfString(Constants.Request.var.st2, (string)param[2]);
                _roomSend.PutUtfString(Constants.Request.var.st3, (string)param[3]);
            }
            else
            {
                // With no arguments, only an error is logged and _roomSend keeps its earlier
                // value, which is null on a fresh instance.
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
                // On success the callback receives the result itself, which is always 0 here.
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
        /// Clears every success subscriber, so after one error this instance stops reporting later
        /// successes to them; errorCode is not used.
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
