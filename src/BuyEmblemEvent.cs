/*
 * Sends the buyEmblem request for one emblem id and turns the reply into callbacks.
 * SetParamRequest must come first, because MakeRequest returns the payload it built, which is null
 * until then. HandleResponse reads the eid echoed in the reply and the result. On result 0 it
 * passes that id to ResponseSuccess; on any other result it clears ResponseSuccess and raises
 * ResponseError with the code.
 */
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Debug = UnityEngine.Debug;

public class BuyEmblemEvent : IResponse, IRequest, IResponseError
    {
        /// <summary>
        /// Starts with a no-op handler, so it is raised without a null check.
        /// </summary>
        public event Action<int, IResponse> ResponseError = (a, b) => { };
        public Action<string> ResponseSuccess;

        public BuyEmblemEvent(string parentRoom) {
            ParentRoom = parentRoom;
        }

        private ISFSObject _roomSend;

        private SFSObject responseParams;
        private int result;

        #region IRequest

        public string Name {
            get { return "buyEmblem"; }
        }

        public string ParentRoom { get; }

        public void SetParamRequest(params object[] param) {
            if (param.Length > 0) {
                // A new object on each call, so a payload already taken by the sender keeps its
                // contents.
                _roomSend = SFSObject.NewInstance();
                _roomSend.PutUtfString("eid", (string) param[0]);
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
            // Initialised empty so it is assigned before the success call. The id passed on is the
            // one the server sent back.
            string resID = string.Empty;
            try {
                responseParams = (SFSObject) evt.Params["params"];
                // Read before result, so an exception here is wrapped even on a failing reply.
                resID = responseParams.GetUtfString("eid");
                result = responseParams.GetInt("result");
            }
            catch (Exception ex) {
                // The wrapper holds the request name and original stack trace, not the original
                // message.
                throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name,
                    ex.StackTrace));
            }

            if (result == 0) {
                if (ResponseSuccess != null)
                    ResponseSuccess(resID);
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
            // After one error the success callback is gone for this instance until a caller
            // reassigns it.
            if (ResponseSuccess != null)
                ResponseSuccess = null;
        }

        #endregion
    }
