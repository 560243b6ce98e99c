using Sfs2X.Entities.Data;
using UnityEngine;

/// <summary>
/// Builds the targetingEvent request from a target spawn number and a direction. SetParamRequest
/// needs both values, in that order. It writes spawn as an int and the direction as three flat
/// floats. MakeRequest returns null until a valid call has been made.
/// </summary>
public class TargetingEvent : IRequest {

        public TargetingEvent(string parentRoom) {
            ParentRoom = parentRoom;
        }
        
        private ISFSObject _roomSend;
        #region IRequest

        public string Name {
            get { return "targetingEvent"; }
        }

        public string ParentRoom { get; }

        public ISFSObject MakeRequest() {
            return _roomSend;
        }

        /// <summary>
        /// Установка параметров запроса
        /// </summary>
        /// <param name="param">int thatTargnum, direction vector3</param>
        public void SetParamRequest(params object[] param) {
            // Both values are required, so a single argument only logs an error and keeps any
            // earlier payload.
            if (param.Length > 1) {
                _roomSend = SFSObject.NewInstance();
                _roomSend.PutInt("spawn", (int) param[0]);
                // The second argument must be a boxed Vector3, and the first must be a boxed int,
                // or the unboxing throws.
                Vector3 temp = (Vector3) param[1];
                _roomSend.PutFloat("x", temp.x);
                _roomSend.PutFloat("y", temp.y);
                _roomSend.PutFloat("z", temp.z);
            }
            else Debug.LogError("Отсутствует обязательный параметр в запросе " + Name);
        }
        #endregion
    }
