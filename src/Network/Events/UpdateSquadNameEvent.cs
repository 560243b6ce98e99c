/*
 * Sends a new squad name as a string under the uname key and reports whether the server accepted
 * it. SetParamRequest has to run with an argument before MakeRequest, because the constructor
 * creates no request object. HandleResponse treats result 0 as success; any other code clears
 * ResponseSuccess and raises ResponseError.
 */
namespace Network.Events
{
    using System;
    using Core;
    using Sfs2X.Entities.Data;
    using Sfs2X.Requests;
    using UnityEngine;

    public class UpdateSquadNameEvent : IResponse, IRequest, IResponseError
    {
        /// <summary>
        /// Has no default handler; HandleResponse calls it through ?. so an empty delegate is
        /// skipped.
        /// </summary>
        public Action<int> ResponseSuccess;

        #region Fields

        private ISFSObject _roomSend;

        #endregion

        // параметры
        // 1. System.String username
        public UpdateSquadNameEvent(string parentRoom)
        {
            ParentRoom = parentRoom;
        }

        /// <summary>
        /// The empty default lambda keeps the direct raise on failure safe when nobody listens.
        /// </summary>
        public event Action<int, IResponse> ResponseError = (a, b) => { };

        #region IResponse contract

        public string Name
        {
            get { return "updateSquadName"; }
        }

        public string ParentRoom { get; }

        public void SetParamRequest(params object[] param)
        {
            if (param.Length > 0)
            {
                _roomSend = SFSObject.NewInstance();
                // Only param[0] is read and it must be a string, or the cast throws
                // InvalidCastException.
                _roomSend.PutUtfString(Constants.Request.var.uname, (string)param[0]);
            }
            else
            {
                // Without arguments, only an error is logged and the request object stays as
                // before, null on a new instance.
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
                // On this branch the callback receives the result, which is 0.
                ResponseSuccess?.Invoke(result);
            }
            else
            {
                ErrorHandler(result);
                // Raised after ErrorHandler, so error listeners see the failure after success
                // subscribers have been dropped.
                ResponseError(result, this);
            }
        }

        public bool CheckData()
        {
            return true;
        }


        #endregion

        /// <summary>
        /// Replaces ResponseSuccess with null, so this instance stops reporting successes after one
        /// error; errorCode is unused.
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
