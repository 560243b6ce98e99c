/*
 * Builds the applyToJoinSquad request around a squad id and maps the reply to callbacks.
 * SetParamRequest writes the id into a new payload, and MakeRequest hands that payload to the
 * sender for ParentRoom. HandleResponse reads result. A result of 0 fires the parameterless
 * ResponseSuccess; any other value clears it and raises ResponseError with the code and this
 * instance.
 */
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Debug = UnityEngine.Debug;

public class ApplyToJoinSquadEvent : IResponse, IRequest, IResponseError
    {
        /// <summary>
        /// Starts as a no-op, so raising it is safe with no subscribers.
        /// </summary>
        public event Action<int, IResponse> ResponseError = (a, b) => { };
        public Action ResponseSuccess;

        public ApplyToJoinSquadEvent(string parentRoom) {
            ParentRoom = parentRoom;
            // Gives MakeRequest an empty object if it is called before any parameters are set.
            _roomSend = SFSObject.NewInstance();
        }

        private ISFSObject _roomSend;

        private SFSObject responseParams;
        private int result;

        #region IRequest

        public string Name {
            get { return "applyToJoinSquad"; }
        }

        public string ParentRoom { get; }

        public void SetParamRequest(params object[] param) {
            if (param.Length > 0) {
                // Replaced rather than reused, so a payload already handed out keeps its old
                // contents. A first argument that is not a string makes the cast throw.
                _roomSend = SFSObject.NewInstance();
                _roomSend.PutUtfString("squadId", (string) param[0]);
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
                // Any exception from the cast or the read is rethrown with the request name and
                // the original stack trace.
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
            // Once a failure clears this callback, later success replies on the same instance go
            // unnoticed until it is reassigned.
            if (ResponseSuccess != null)
                ResponseSuccess = null;
        }

        #endregion
    }
