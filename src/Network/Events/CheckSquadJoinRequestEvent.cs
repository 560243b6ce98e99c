/*
 * Asks the server for the state of a squad join request and reports it as a SquadJoinRequestState.
 * The request sent is an empty SFSObject made in the constructor, and HandleResponse reads a
 * status string from the reply.
 */
namespace Network.Events
{
    using System;
    using Core;
    using Sfs2X.Entities.Data;
    using Sfs2X.Requests;

    public class CheckSquadJoinRequestEvent : IResponse, IRequest
    {
        /// <summary>
        /// Has no default value, which is why HandleResponse invokes it through ?. and quietly
        /// skips it when no one has subscribed.
        /// </summary>
        public Action<SquadJoinRequestState> ResponseSuccess;

        #region Fields

        private ISFSObject _roomSend;

        #endregion

        public CheckSquadJoinRequestEvent(string parentRoom)
        {
            ParentRoom = parentRoom;
            // Created once here and never filled, because SetParamRequest ignores its arguments,
            // so MakeRequest always returns this empty object.
            _roomSend = SFSObject.NewInstance();
        }

        #region IResponse contract

        public string Name
        {
            get { return "checkSquadJoinRequest"; }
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
        
        public void HandleResponse(Sfs2X.Core.BaseEvent evt)
        {
            string result;

            try
            {
                responseParams = (SFSObject)evt.Params["params"];
                result = responseParams.GetUtfString(Constants.Response.var.status);
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}",
                    Name,
                    e.StackTrace));
            }

            // The status text goes through Core.Utils.ParseEnum together with
            // SquadJoinRequestState.WAIT, and the call sits outside the try so parsing is not
            // wrapped.
            ResponseSuccess?.Invoke(Core.Utils.ParseEnum(result, SquadJoinRequestState.WAIT));
        }

        public bool CheckData()
        {
            return true;
        }


        #endregion
    }
}
