/*
 * Builds the reportDownloadTime request with an integer time and an ip string. SetParamRequest
 * needs at least two arguments in that order. MakeRequest returns null until a valid call has been
 * made.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class ReportDownloadTimeEvent : IRequest
    {
        public ReportDownloadTimeEvent(string parentRoom) {
            ParentRoom = parentRoom;
        }

        private ISFSObject _roomSend;

        #region IRequest

        public string Name {
            get { return "reportDownloadTime"; }
        }

        public string ParentRoom { get; }

        public ISFSObject MakeRequest() {
            return _roomSend;
        }

        /// <summary>
        /// Установка параметров запроса
        /// </summary>
        /// <param name="param">time, ip, </param>
        public void SetParamRequest(params object[] param) {
            // One argument is not enough. Both values are required, so a single argument only logs
            // an error.
            if (param.Length > 1) {
                _roomSend = SFSObject.NewInstance();
                // The first argument must be a boxed int, or the unboxing throws.
                _roomSend.PutInt("time", (int) param[0]);
                _roomSend.PutUtfString("ip", (string) param[1]);
            }
            else Debug.LogError("Отсутствует обязательный параметр в запросе " + Name);
        }

        #endregion
    }
