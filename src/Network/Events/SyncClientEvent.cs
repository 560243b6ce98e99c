/*
 * Asks the server for a time value and forwards it as a long. The request is an empty SFSObject
 * made in the constructor. HandleResponse reads the long from the reply's params and passes it to
 * ResponseSuccess.
 */
namespace Network.Events
{
    using System;
    using Core;
    using Sfs2X.Entities.Data;
    using Sfs2X.Requests;

    public class SyncClientEvent : IResponse, IRequest
    {
        /// <summary>
        /// The empty default lambda makes the direct call in HandleResponse safe while it stays
        /// assigned.
        /// </summary>
        public Action<long> ResponseSuccess = (a) => { };

        #region Fields

        private ISFSObject _roomSend;

        #endregion

        public SyncClientEvent(string parentRoom)
        {
            ParentRoom = parentRoom;
            _roomSend = SFSObject.NewInstance();
        }

        #region IResponse contract

        public string Name
        {
            // The name comes from the request constants, and the same name is used to match the
            // reply.
            get { return
                    Constants.Request.syncClient;
            }
        }

        public string ParentRoom { get; }

        public void SetParamRequest(params object[] param)
        {
        }

        public ISFSObject MakeRequest()
        {
            return _roomSend;
        }

        private SFSObject responseParams;
        private long result;

        public void HandleResponse(Sfs2X.Core.BaseEvent evt)
        {
            try
            {
                responseParams = (SFSObject)evt.Params["params"];
                // Read as a 64-bit long, so a value sent under another numeric type fails here and
                // reaches the rethrow below.
                result = responseParams.GetLong(Constants.Response.var.time);
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}",
                    Name,
                    e.StackTrace));
            }

            // Runs outside the try, so a subscriber's exception is not rewrapped.
            ResponseSuccess(result);           
        }

        public bool CheckData()
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Replaces ResponseSuccess with null; HandleResponse does not call it, and if it ran, the
        /// unguarded call above would then throw.
        /// </summary>
        private void ErrorHandler(int errorCode)
        {
            if (ResponseSuccess != null)
            {
                ResponseSuccess = null;
            }
        }
    }
}
