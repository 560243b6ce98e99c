/*
 * Sends the advEnergy request, which carries one done string, and turns the reply into callbacks.
 * SetParamRequest must run before MakeRequest, because the payload is only created there and is
 * null until then. HandleResponse logs the whole reply as JSON and reads result and the go string.
 * When result is 0 it passes that string to ResponseSuccess; otherwise it clears ResponseSuccess
 * and raises ResponseError with the code.
 */
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class AdvEnergyEvent : IResponse, IRequest, IResponseError
    {
        /// <summary>
        /// Initialised to a no-op, so raising it never needs a null check.
        /// </summary>
        public event Action<int, IResponse> ResponseError = (a, b) => { };
        public Action<string> ResponseSuccess;

        public AdvEnergyEvent(string parentRoom) {
            ParentRoom = parentRoom;
        }

        private ISFSObject _roomSend;

        private SFSObject responseParams;
        private int result;
        private string hashCode;

        #region IRequest

        public string Name {
            get { return "advEnergy"; }
        }

        public string ParentRoom { get; }

        public void SetParamRequest(params object[] param) {
            // With no arguments, the error is only logged and any earlier payload is kept. A first
            // argument that is not a string makes the cast throw.
            if (param.Length > 0) {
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
                responseParams = (SFSObject)evt.Params["params"];
                // Logged before result is read, so the raw reply is visible even when a later read
                // throws.
                Debug.LogFormat("advEnergy. params: {0}",responseParams.ToJson());
                result = responseParams.GetInt("result");
                // Read on every reply, including failures, but only passed on when result is 0.
                hashCode = responseParams.GetUtfString("go");
            }
            catch (Exception ex) {
                // The wrapper carries the request name and the original stack trace, not the
                // original message.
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
            // After one failing reply the success callback is gone, so this instance reports later
            // successes to nobody until ResponseSuccess is reassigned.
            if (ResponseSuccess != null)
                ResponseSuccess = null;
        }

        #endregion
    }
