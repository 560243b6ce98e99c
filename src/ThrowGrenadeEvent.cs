/*
 * Builds the throwGrenade request, which carries one resource string. MakeRequest returns null
 * until SetParamRequest has run with at least one argument.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class ThrowGrenadeEvent : IRequest {

        public ThrowGrenadeEvent(string parentRoom) {
            ParentRoom = parentRoom;
        }

        private ISFSObject _roomSend;
        #region IRequest

        public string Name {
            get { return "throwGrenade"; }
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
                // A new payload per call; a first argument that is not a string makes the cast
                // throw.
                _roomSend = SFSObject.NewInstance();
                _roomSend.PutUtfString("resource", (string) param[0]);
            }
            else Debug.LogError("Отсутствует обязательный параметр в запросе " + Name);
        }
        #endregion
    }
