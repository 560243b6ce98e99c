/*
 * Builds the acceptSquadJoin request for an account and turns the server's reply into callbacks. A
 * caller puts an account id string into the payload through SetParamRequest, and the sender reads
 * it from MakeRequest and sends it under Name in ParentRoom. The reply comes back into
 * HandleResponse. A result of 0 fires ResponseSuccess; any other code clears that callback and
 * raises ResponseError with the code and this instance.
 */
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Debug = UnityEngine.Debug;

public class AcceptSquadJoinEvent : IResponse, IRequest, IResponseError
    {
        /// <summary>
        /// Starts with a no-op handler, so HandleResponse can raise it without a null check.
        /// </summary>
        public event Action<int, IResponse> ResponseError = (a, b) => { };
        public Action ResponseSuccess;

        public AcceptSquadJoinEvent(string parentRoom) {
            ParentRoom = parentRoom;
            // Gives MakeRequest an empty payload if it is called before SetParamRequest.
            _roomSend = SFSObject.NewInstance();
        }

        private ISFSObject _roomSend;

        private SFSObject responseParams;
        private int result;

        #region IRequest

        public string Name {
            get { return "acceptSquadJoin"; }
        }

        public string ParentRoom { get; }

        public void SetParamRequest(params object[] param) {
            if (param.Length > 0) {
                // A new object is made on each call, so a payload already taken from MakeRequest
                // is left as it was. With no arguments, the previous payload stays and only an
                // error is logged.
                _roomSend = SFSObject.NewInstance();
                _roomSend.PutUtfString("accountId", (string) param[0]);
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
                // Any exception while reading params or result is rethrown with the request name
                // and the original stack trace, but not the original message.
                responseParams = (SFSObject) evt.Params["params"];
                result = responseParams.GetInt("result");
            }
            catch (Exception ex) {
                throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name,
                    ex.StackTrace));
            }

            if (result == 0) {
                if (ResponseSuccess != null)
                    ResponseSuccess();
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
            // Clearing the success callback means a later success reply to this same instance
            // invokes nothing until a caller assigns ResponseSuccess again.
            if (ResponseSuccess != null)
                ResponseSuccess = null;
        }

        #endregion
    }
