/*
 * Sends the buyArmoryPaint request with one string under apaint and turns the reply into
 * callbacks. SetParamRequest must run before MakeRequest, because the payload is created only
 * there. HandleResponse reads result from the reply's params object. On 0 it fires the
 * parameterless ResponseSuccess; on any other code it removes that callback and raises
 * ResponseError with the code and this instance.
 */
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Debug = UnityEngine.Debug;

public class BuyArmoryPaintEvent : IResponse, IRequest, IResponseError
    {
        /// <summary>
        /// Has a no-op default, so raising it never needs a null check.
        /// </summary>
        public event Action<int, IResponse> ResponseError = (a, b) => { };
        public Action ResponseSuccess;

        public BuyArmoryPaintEvent(string parentRoom) {
            ParentRoom = parentRoom;
        }

        private ISFSObject _roomSend;

        private SFSObject responseParams;
        private int result;

        #region IRequest

        public string Name {
            get { return "buyArmoryPaint"; }
        }

        public string ParentRoom { get; }

        public void SetParamRequest(params object[] param) {
            if (param.Length > 0) {
                // A fresh payload per call. A first argument that is not a string makes the cast
                // throw before anything is written.
                _roomSend = SFSObject.NewInstance();
                _roomSend.PutUtfString("apaint", (string) param[0]);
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
                // Any exception here is wrapped with the request name and the original stack
                // trace, without its message.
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
            // Once cleared by a failure, this instance reports no later success until a caller
            // sets the callback again.
            if (ResponseSuccess != null)
                ResponseSuccess = null;
        }

        #endregion
    }
