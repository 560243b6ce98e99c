/*
 * Sends a new username to the server and, on success, returns that same name through
 * ResponseSuccess. SetParamRequest stores the name and builds the request, and MakeRequest returns
 * the object it built. HandleResponse checks the result code first. A nonzero code clears the
 * success handlers, resets the player's username-update flag in GameEnvironment and raises
 * ResponseError. Zero passes the stored name on.
 */
namespace Network.Events
{
    using System;
    using Core;
    using Sfs2X.Entities.Data;
    using Sfs2X.Requests;
    using UnityEngine;

    public class UpdateUsernameEvent : IRequest, IResponse, IResponseError
    {
        /// <summary>
        /// Declared as an event with no default handler, so outside code can only add or remove
        /// handlers, and the class raises it through ?..
        /// </summary>
        public event Action<string> ResponseSuccess;

        #region Fields

        /// <summary>
        /// Kept from SetParamRequest so HandleResponse can report the submitted name without
        /// reading it from the reply.
        /// </summary>
        private string _uname;

        private string _parentRoom;

        private ISFSObject _roomSend;

        #endregion

        // параметры
        // 1. System.String username
        public UpdateUsernameEvent(string parentRoom)
        {
            _parentRoom = parentRoom;
        }

        public event Action<int, IResponse> ResponseError = (a, b) => { };

        #region IRequest contract

        public string Name
        {
            get { return "updateUsername"; }
        }

        public string ParentRoom
        {
            get { return _parentRoom; }
        }

        #endregion

        #region IResponse contract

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

            // The check is the reverse of the sibling events, but 0 still means success and any
            // other value is treated as an error.
            if (result != 0)
            {
                ErrorHandler(result);
                ResponseError(result, this);
            }
            else
            {
                // Passes the name that was sent, so a SetParamRequest call made in between would
                // change what is reported here.
                ResponseSuccess?.Invoke(_uname);
            }
        }

        #endregion

        public void SetParamRequest(params object[] param)
        {
            if (param.Length > 0)
            {
                // param[0] must be a string or this cast throws InvalidCastException; the same
                // value is stored and sent.
                _uname = (string) param[0];
                _roomSend = SFSObject.NewInstance();
                _roomSend.PutUtfString(Constants.Request.var.uname, _uname);
            }
            else
            {
                // With no arguments, only an error is logged and both _uname and _roomSend keep
                // their earlier values, null on a fresh instance.
                Debug.LogError("Отсутствует обязательный параметр в запросе " + Name);
            }
        }

        public ISFSObject MakeRequest()
        {
            return _roomSend;
        }

        public bool CheckData()
        {
            return true;
        }


        /// <summary>
        /// Clears the success handlers and then turns off the player's username-update flag, so the
        /// flag is reset on every failed result; errorCode is not read.
        /// </summary>
        private void ErrorHandler(int errorCode)
        {
            if (ResponseSuccess != null)
            {
                ResponseSuccess = null;
            }

            MonoBehaviourSingleton<GameEnvironment>.Instance.Player.SetUpdateUsernameProcess(false);
        }
    }
}
