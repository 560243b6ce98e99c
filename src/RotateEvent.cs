/*
 * Builds the rotateEvent request from a camera Euler angle. SetParamRequest writes the x, y and z
 * components as separate floats. MakeRequest returns null until SetParamRequest has run with an
 * argument.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class RotateEvent : IRequest
    {
        public RotateEvent(string parentRoom) {
            ParentRoom = parentRoom;
        }

        private ISFSObject _roomSend;

        #region IRequest

        public string Name {
            get { return "rotateEvent"; }
        }

        public string ParentRoom { get; }

        public ISFSObject MakeRequest() {
            return _roomSend;
        }

        /// <summary>
        /// Установка параметров запроса
        /// </summary>
        /// <param name="param">cameraEuler - Vector3</param>
        public void SetParamRequest(params object[] param) {
            if (param.Length > 0) {
                _roomSend = SFSObject.NewInstance();
                // The argument must be a boxed Vector3, or the unboxing throws before the new
                // payload gets any keys.
                var cameraEuler = (Vector3) param[0];
                // The keys are sent as flat floats because the payload holds no Vector3 type.
                _roomSend.PutFloat("x", cameraEuler.x);
                _roomSend.PutFloat("y", cameraEuler.y);
                _roomSend.PutFloat("z", cameraEuler.z);
            }
            else Debug.LogError("Отсутствует обязательный параметр в запросе " + Name);
        }

        #endregion
    }
