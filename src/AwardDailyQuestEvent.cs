/*
 * Sends the awardDailyQuest request for one quest id and reports the outcome. SetParamRequest puts
 * qid into a new payload, which MakeRequest returns; until SetParamRequest runs, MakeRequest
 * returns null. HandleResponse stores result and the qid echoed in the reply. It passes that id to
 * ResponseSuccess when result is 0; otherwise it clears ResponseSuccess and raises ResponseError.
 */
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Debug = UnityEngine.Debug;

public class AwardDailyQuestEvent : IResponse, IRequest, IResponseError
    {
        /// <summary>
        /// A no-op default means the event can always be raised.
        /// </summary>
        public event Action<int, IResponse> ResponseError = (a, b) => { };
        public Action<string> ResponseSuccess;

        public AwardDailyQuestEvent(string parentRoom) {
            ParentRoom = parentRoom;
        }

        private ISFSObject _roomSend;

        private SFSObject _responseParams;
        private int _result;
        private string _questId;

        #region IRequest

        public string Name {
            get { return "awardDailyQuest"; }
        }

        public string ParentRoom { get; }

        public void SetParamRequest(params object[] param) {
            if (param.Length > 0) {
                // Rebuilt on each call, so a payload already given to the sender is not touched.
                _roomSend = SFSObject.NewInstance();
                _roomSend.PutUtfString("qid", (string) param[0]);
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
                _responseParams = (SFSObject) evt.Params["params"];
                _result = _responseParams.GetInt("result");
                // The quest id passed to ResponseSuccess comes from the reply, and it is read even
                // when result is nonzero.
                _questId = _responseParams.GetUtfString("qid");
            }
            catch (Exception ex) {
                // Any exception reading the reply becomes a new exception carrying the request
                // name and the original stack trace.
                throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}", Name,
                    ex.StackTrace));
            }

            if (_result == 0) {
                if (ResponseSuccess != null)
                    ResponseSuccess(_questId);
            }
            else {
                ErrorHandler(_result);
                ResponseError(_result, this);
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
            // Clearing this means one error silences every later success on this instance until it
            // is reassigned.
            if (ResponseSuccess != null)
                ResponseSuccess = null;
        }

        #endregion
    }
