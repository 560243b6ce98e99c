/*
 * Builds the disableBots request, which has no parameters.
 */
using Sfs2X.Entities.Data;

public class DisableBotsEvent : IRequest
    {
        private string _parentRoom;
        private ISFSObject _roomSend;
        public DisableBotsEvent(string parentRoom)
        {
            _parentRoom = parentRoom;
            // The empty payload made here is the same object returned by every MakeRequest call.
            _roomSend = SFSObject.NewInstance();
        }

        public string Name
        {
            get
            {
                return "disableBots";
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
        /// Ignores its arguments, so the payload always stays empty.
        /// </summary>
        public void SetParamRequest(params object[] param)
        {
        }
    }
