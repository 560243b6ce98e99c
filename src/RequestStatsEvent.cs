/*
 * Builds the requestStatsEvent request, which has no parameters.
 */
using Sfs2X.Entities.Data;

public class RequestStatsEvent : IRequest
    {
        private string _parentRoom;
        private ISFSObject _roomSend;

        public RequestStatsEvent (string parentRoom)
        {
            _parentRoom = parentRoom;
            // The same empty payload is returned by every MakeRequest call.
            _roomSend = SFSObject.NewInstance();
        }

        public string Name
        {
            get
            {
                return "requestStatsEvent";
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
        /// Arguments are ignored, so nothing is ever added to the payload.
        /// </summary>
        public void SetParamRequest(params object[] param)
        {
        }
    }
