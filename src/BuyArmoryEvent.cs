/*
 * Builds the buyArmory request for one item string, sent under uarmor, and maps the reply to
 * callbacks. The payload exists only after SetParamRequest runs, so MakeRequest returns null
 * before that. HandleResponse reads result alone. On 0 it calls ResponseSuccess with that result,
 * which is always 0 on that branch; otherwise it clears ResponseSuccess and raises ResponseError
 * with the code.
 */
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Debug = UnityEngine.Debug;

public class BuyArmoryEvent : IResponse, IRequest, IResponseError
    {
        /// <summary>
        /// Starts as a no-op, so it is raised without checking for subscribers.
        /// </summary>
        public event Action<int, IResponse> ResponseError = (a, b) => { };
        public Action<int> ResponseSuccess;

        public BuyArmoryEvent(string parentRoom) {
            ParentRoom = parentRoom;
        }

        private ISFSObject _roomSend;

        private SFSObject responseParams;
        private int result;

        #region IRequest

        public string Name {
            get { return "buyArmory"; }
        }

        public string ParentRoom { get; }

        public void SetParamRequest(params object[] param) {
            if (param.Length > 0) {
                // A new object on each call; an empty argument list only logs and keeps any
                // earlier payload.
                _roomSend = SFSObject.NewInstance();
                _roomSend.PutUtfString("uarmor", (string) param[0]);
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
                // A missing params entry or a failing read is rethrown with the request name and
                // the stack trace only.
                result = responseParams.GetInt("result");
            }
            catch (Exception ex) {
                throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name,
                    ex.StackTrace));
            }

            if (result == 0) {
                // Only reached when result is 0, so the argument is always 0 here.
                if (ResponseSuccess != null)
                    ResponseSuccess(result);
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
            // After a failure, later success replies to this instance reach no callback until it
            // is assigned again.
            if (ResponseSuccess != null)
                ResponseSuccess = null;
        }

        #endregion
    }
