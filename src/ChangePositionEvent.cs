/*
 * Builds the changePosition request, which carries one resource string under resource. It expects
 * no reply handling. MakeRequest returns null until SetParamRequest has created the payload.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class ChangePositionEvent : IRequest
    {    
        public ChangePositionEvent(string parentRoom) {
            ParentRoom = parentRoom;
        }

        private ISFSObject _roomSend;

        #region IRequest

        public string Name {
            get { return "changePosition"; }
        }

        public string ParentRoom { get; }

        public ISFSObject MakeRequest() {
            return _roomSend;
        }

        /// <summary>
        /// Установка параметров запроса
        /// </summary>
        /// <param name="param">resource</param>
        public void SetParamRequest(params object[] param) {
            if (param.Length > 0) {
                // A new object on each call; with no arguments, any earlier payload is kept and
                // only an error is logged.
                _roomSend = SFSObject.NewInstance();
                _roomSend.PutUtfString("resource", (string)param[0]);
            }
            else Debug.LogError("Отсутствует обязательный параметр в запросе " + Name);
        }

        #endregion
    }
