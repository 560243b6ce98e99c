/*
 * Builds the buyTicketsPackBattle request with an integer amount and maps the reply to callbacks.
 * SetParamRequest stores the amount in a new payload, and MakeRequest returns it; the payload is
 * null before the first call. HandleResponse reads result only. A result of 0 calls
 * ResponseSuccess with the constant false; any other code clears ResponseSuccess and raises
 * ResponseError.
 */
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Debug = UnityEngine.Debug;

public class BuyTicketsPackBattleEvent : IResponse, IRequest, IResponseError
    {
        /// <summary>
        /// Initialised to a no-op, so it can always be raised.
        /// </summary>
        public event Action<int, IResponse> ResponseError = (a, b) => { };
        public Action<bool> ResponseSuccess;
        
        public BuyTicketsPackBattleEvent(string parentRoom) {
            ParentRoom = parentRoom;
        }

        private ISFSObject _roomSend;

        private SFSObject responseParams;
        private int result;

        #region IRequest

        public string Name {
            get { return "buyTicketsPackBattle"; }
        }

        public string ParentRoom { get; }

        public void SetParamRequest(params object[] param) {
            if (param.Length > 0) {
                _roomSend = SFSObject.NewInstance();
                // Unboxing needs a boxed int, so a long, a short or a string as the first argument
                // throws here.
                _roomSend.PutInt("amount", (int) param[0]);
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
                // Any exception reading the reply is rethrown with the request name and the
                // original stack trace.
                result = responseParams.GetInt("result");
            }
            catch (Exception ex) {
                throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name,
                    ex.StackTrace));
            }

            if (result == 0) {
                if (ResponseSuccess != null)
                    ResponseSuccess(false);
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
            // After a failing reply this instance stops reporting success until ResponseSuccess is
            // set again.
            if (ResponseSuccess != null)
                ResponseSuccess = null;
        }

        #endregion
    }
