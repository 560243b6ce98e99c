/*
 * Sends the awardAchievement request for one achievement id and turns the reply into callbacks.
 * SetParamRequest must run first, because MakeRequest returns the payload it created, which is
 * null before that. HandleResponse reads the aid echoed in the reply and the result. On result 0
 * it passes that id to ResponseSuccess; on any other result it clears ResponseSuccess and raises
 * ResponseError.
 */
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Debug = UnityEngine.Debug;

public class AwardAchievementEvent : IResponse, IRequest, IResponseError
    {
        /// <summary>
        /// Has a no-op default, so HandleResponse needs no null check before raising it.
        /// </summary>
        public event Action<int, IResponse> ResponseError = (a, b) => { };
        public Action<string> ResponseSuccess;

        public AwardAchievementEvent(string parentRoom) {
            ParentRoom = parentRoom;
        }

        private ISFSObject _roomSend;

        private SFSObject responseParams;
        private int result;

        #region IRequest

        public string Name {
            get { return "awardAchievement"; }
        }

        public string ParentRoom { get; }

        public void SetParamRequest(params object[] param) {
            if (param.Length > 0) {
                // A new payload on each call; with an empty argument list the earlier payload
                // stays and only an error is logged.
                _roomSend = SFSObject.NewInstance();
                _roomSend.PutUtfString("aid", (string) param[0]);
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
            // Set to empty before the try so it has a value at the success call. The id passed on
            // is the one from the reply, not the one sent.
            string resID = string.Empty;
            try {
                responseParams = (SFSObject) evt.Params["params"];
                // Read before result, so an exception here is wrapped even when the reply reports
                // a failure.
                resID = responseParams.GetUtfString("aid");
                result = responseParams.GetInt("result");
            }
            catch (Exception ex) {
                // The wrapper keeps the request name and stack trace but drops the original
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
            // After a failing reply this instance stops reporting success until a caller assigns
            // the callback again.
            if (ResponseSuccess != null)
                ResponseSuccess = null;
        }

        #endregion
    }
