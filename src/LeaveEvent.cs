/*
 * Builds the leaveEvent request, which carries no parameters and has no reply handling.
 */
using Sfs2X.Entities.Data;

public class LeaveEvent : IRequest
    {
        private string _parentRoom;
        private ISFSObject _roomSend;

        public LeaveEvent (string parentRoom)
        {
            _parentRoom = parentRoom;
            // Created once, so every MakeRequest call returns this same empty object.
            _roomSend = SFSObject.NewInstance();
        }

        public string Name
        {
            get
            {
                return "leaveEvent";
            }
        }

        public string ParentRoom
        {
            get
            {
                return _parentRoom;
            }
        }

        public ISFSObject MakeRequest()
        {
            return _roomSend;
        }

        /// <summary>
        /// Arguments are ignored; the payload never gains any keys.
        /// </summary>
        public void SetParamRequest(params object[] param) {}
    }
