/*
 * Sends the adv request with a single done string and reports the reply through callbacks. The
 * payload exists only after SetParamRequest has run, so MakeRequest returns null before that.
 * HandleResponse reads result and the go string from the reply's params object. It hands the
 * string to ResponseSuccess on result 0; on any other code it drops the success callback and
 * raises ResponseError.
 */
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Debug = UnityEngine.Debug;

public class AdvEvent : IResponse, IRequest, IResponseError
    {
        /// <summary>
        /// Has a no-op default, so it can be raised when nobody has subscribed.
        /// </summary>
        public event Action<int, IResponse> ResponseError = (a, b) => { };
        public Action<string> ResponseSuccess;

        public AdvEvent(string parentRoom) {
            ParentRoom = parentRoom;
        }

        private ISFSObject _roomSend;

        private SFSObject responseParams;
        private int result;
        private string hashCode;

        #region IRequest

        public string Name {
            get { return "adv"; }
        }

        public string ParentRoom { get; }

        public void SetParamRequest(params object[] param) {
            if (param.Length > 0) {
                // A new object on each call, so a payload already taken from MakeRequest is not
                // altered.
                _roomSend = SFSObject.NewInstance();
                _roomSend.PutUtfString("done", (string) param[0]);
            }
            else Debug.LogError("Отсутствует обязательный параметр в запросе " + Name);
        }

        public ISFSObject MakeRequest() {
            return _roomSend;
        }

        #endregion

        #region IResponse

        /// <summary>
        /// Обработка ответа от сервера. Выставление нужных настроек 
        /// </summary>
        public void HandleResponse(BaseEvent evt) {
            try {
                responseParams = (SFSObject) evt.Params["params"];
                result = responseParams.GetInt("result");
                // Read inside the try, so an exception from this read is wrapped the same way as
                // the others.
                hashCode = responseParams.GetUtfString("go");
            }
            catch (Exception ex) {
                // The new exception keeps the request name and the original stack trace only.
                throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name,
                    ex.StackTrace));
            }

            if (result == 0) {
                if (ResponseSuccess != null)
                    ResponseSuccess(hashCode);
            }
            else {
                ErrorHandler(result);
                ResponseError(result, this);
            }
        }

        /// <summary>
        /// Проверка данных 
        /// </summary>
        public bool CheckData() {
            return true;
        }

        /// <summary>
        /// Обработка ошибок 
        /// </summary>
        /// <param name="errorCode">Код ошибки</param>
        private void ErrorHandler(int errorCode) {
            // Clears the success callback, so after a failure a later success reply on this
            // instance invokes nothing until it is set again.
            if (ResponseSuccess != null)
                ResponseSuccess = null;
        }

        #endregion
    }
