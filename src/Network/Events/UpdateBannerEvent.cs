/*
 * Sends a single string to the server under the uname key for a banner update and reports the
 * outcome. SetParamRequest builds the request, and MakeRequest returns it, so the setter must run
 * first with at least one argument. HandleResponse treats result 0 as success. Any other code
 * clears ResponseSuccess and raises ResponseError.
 */
namespace Network.Events
{
    using System;
    using Core;
    using Sfs2X.Entities.Data;
    using Sfs2X.Requests;
    using UnityEngine;

    public class UpdateBannerEvent : IResponse, IRequest, IResponseError
    {
        /// <summary>
        /// Has no default handler; the ?. call in HandleResponse skips it when unset.
        /// </summary>
        public Action<int> ResponseSuccess;

        #region Fields

        private ISFSObject _roomSend;

        #endregion

        // параметры
        // 1. System.String username
        public UpdateBannerEvent(string parentRoom)
        {
            ParentRoom = parentRoom;
        }

        /// <summary>
        /// The empty default lambda lets this event be raised directly when a response fails.
        /// </summary>
        public event Action<int, IResponse> ResponseError = (a, b) => { };

        #region IResponse contract

        public string Name
        {
            get { return "updateBanner"; }
        }

        public string ParentRoom { get; }

        public void SetParamRequest(params object[] param)
        {
            if (param.Length > 0)
            {
                _roomSend = SFSObject.NewInstance();
                // Only param[0] is used and it must be a string, or the cast throws
                // InvalidCastException.
                _roomSend.PutUtfString(Constants.Request.var.uname, (string)param[0]);
            }
            else
            {
                // Without arguments, only an error is logged and _roomSend is left as it was, null
                // on a fresh instance.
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
                // The success callback gets the result value, which is 0 on this branch.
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
        /// Sets ResponseSuccess to null, so after an error this instance no longer reports
        /// successes to earlier subscribers; errorCode is unused.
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
