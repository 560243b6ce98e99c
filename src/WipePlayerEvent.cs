/*
 * Builds the wipePlayer request, which has no parameters.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class WipePlayerEvent : IRequest
    {
        public WipePlayerEvent (string parentRoom)
        {
            ParentRoom = parentRoom;
            // Created once, so MakeRequest always returns this same empty object.
            _roomSend = SFSObject.NewInstance();
        }

        private ISFSObject _roomSend;

        public string Name
        {
            get
            {
                return "wipePlayer";
            }
        }

        public string ParentRoom { get; }

        /// <summary>
        /// Формирует запрос к серверу 
        /// </summary>
        /// <returns>Возвращает запрос в виде ISFSObject</returns>
        public ISFSObject MakeRequest() 
        {       
            return _roomSend;
        }

        /// <summary>
        /// Arguments are ignored, so the payload never changes after construction.
        /// </summary>
        public void SetParamRequest(params object[] param)
        {
        }
    }
