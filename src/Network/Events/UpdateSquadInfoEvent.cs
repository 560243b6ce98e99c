/*
 * Sends a squad description string under the sdesk key and reports whether the server accepted it.
 * SetParamRequest builds the request object, and MakeRequest returns it, so the setter must run
 * first with an argument. HandleResponse treats result 0 as success; any other code clears
 * ResponseSuccess and raises ResponseError.
 */
namespace Network.Events
{
    using System;
    using Core;
    using Sfs2X.Entities.Data;
    using Sfs2X.Requests;
    using UnityEngine;

    public class UpdateSquadInfoEvent : IResponse, IRequest, IResponseError
    {
        /// <summary>
        /// Has no default handler, which is why HandleResponse guards the call with ?..
        /// </summary>
        public Action<int> ResponseSuccess;

        #region Fields

        private ISFSObject _roomSend;

        #endregion

        // параметры
        // 1. System.String sdesk - описание отряда
        public UpdateSquadInfoEvent(string parentRoom)
        {
            ParentRoom = parentRoom;
          
        }

        /// <summary>
        /// Defaults to an empty lambda, so failures can be raised with no null check.
        /// </summary>
        public event Action<int, IResponse> ResponseError = (a, b) => { };

        #region IResponse contract

        public string Name
        {
            get { return "updateSquadInfo"; }
        }

        public string ParentRoom { get; }

        public void SetParamRequest(params object[] param)
        {
            if (param.Length > 0)
            {
                _roomSend = SFSObject.NewInstance();
                // param[0] must be a string or the cast throws InvalidCastException; any further
                // arguments are ignored.
                _roomSend.PutUtfString(Constants.Request.var.sdesk, (string)param[0]);
            }
            else
            {
                // With no arguments, only an error is logged and _roomSend keeps its old value,
                // which is null on a fresh instance.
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

            // Only result 0 counts as success, and that 0 is what the success callback receives.
            if (result == 0)
            {
                ResponseSuccess?.Invoke(result);
            }
            else
            {
                ErrorHandler(result);
                // ErrorHandler runs first, so success subscribers are already gone when error
                // listeners are told of the failure.
                ResponseError(result, this);
            }
        }

        public bool CheckData()
        {
            return true;
        }


        #endregion

        /// <summary>
        /// Sets ResponseSuccess to null, so later successes on this instance reach nobody;
        /// errorCode is not read.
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
