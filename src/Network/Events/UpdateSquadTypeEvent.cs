/*
 * Sends a squad type string under the utype key and signals success with a parameterless callback.
 * The constructor creates an empty request object, so MakeRequest returns something even before
 * SetParamRequest runs. HandleResponse treats result 0 as success; any other code clears
 * ResponseSuccess and raises ResponseError.
 */
namespace Network.Events
{
    using System;
    using Core;
    using Sfs2X.Entities.Data;
    using Sfs2X.Requests;
    using UnityEngine;

    public class UpdateSquadTypeEvent : IResponse, IRequest, IResponseError
    {
        /// <summary>
        /// A plain Action with no arguments, since callers only need to know that the change went
        /// through; it has no default and is guarded with ?..
        /// </summary>
        public Action ResponseSuccess;

        #region Fields

        private ISFSObject _roomSend;

        #endregion

        public UpdateSquadTypeEvent(string parentRoom)
        {
            ParentRoom = parentRoom;
            // Pre-created so MakeRequest never returns null; a call without the type sends this
            // empty object.
            _roomSend = SFSObject.NewInstance();
        }

        public event Action<int, IResponse> ResponseError = (a, b) => { };

        #region IResponse contract

        public string Name
        {
            get { return "updateSquadType"; }
        }

        public string ParentRoom { get; }

        public void SetParamRequest(params object[] param)
        {
            if (param.Length > 0)
            {
                // Replaces the constructor's empty object, so each call sends only the latest
                // type; param[0] must be a string or the cast throws.
                _roomSend = SFSObject.NewInstance();
                _roomSend.PutUtfString(Constants.Request.var.utype, (string)param[0]);
            }
            else
            {
                // With no arguments, only an error is logged and the previous request object,
                // possibly the empty one, is kept.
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
                ResponseSuccess?.Invoke();
            }
            else
            {
                ErrorHandler(result);
                // ErrorHandler runs first, so error listeners are told after the success callback
                // has already been cleared.
                ResponseError(result, this);
            }
        }

        public bool CheckData()
        {
            return true;
        }


        #endregion

        /// <summary>
        /// Sets ResponseSuccess to null, so later successes on this instance are not reported;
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
