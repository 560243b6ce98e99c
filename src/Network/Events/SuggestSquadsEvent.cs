/*
 * Requests a list of recommended squads and passes them to ResponseSuccess together with the
 * server's result code. The request is an empty SFSObject made in the constructor. HandleResponse
 * reads the result inside the try and parses the squads array only when the result is 0.
 */
namespace Network.Events
{
    using System;
    using System.Collections.Generic;
    using Core;
    using Newtonsoft.Json;
    using Sfs2X.Entities.Data;
    using Sfs2X.Requests;
    using UnityEngine;

    public class SuggestSquadsEvent : IResponse, IRequest
    {
        /// <summary>
        /// Has no default handler, so every call below goes through ?. and does nothing when no one
        /// has subscribed.
        /// </summary>
        public Action<int, List<RecommendedSquadData>> ResponseSuccess;

        #region Fields

        private ISFSObject _roomSend;

        #endregion

        public SuggestSquadsEvent(string parentRoom)
        {
            ParentRoom = parentRoom;
            _roomSend = SFSObject.NewInstance();
        }

        #region IResponse contract

        public string Name
        {
            get { return "suggestSquads"; }
        }

        public string ParentRoom { get; }

        /// <summary>
        /// Takes no parameters: MakeRequest always returns the empty object made in the
        /// constructor.
        /// </summary>
        public void SetParamRequest(params object[] param)
        {
        }

        public ISFSObject MakeRequest()
        {
            return _roomSend;
        }

        private SFSObject responseParams;
        private int resultSuggestSquads;

        public void HandleResponse(Sfs2X.Core.BaseEvent evt)
        {
            try
            {
                responseParams = (SFSObject)evt.Params["params"];
                resultSuggestSquads = responseParams.GetInt(Constants.Response.var.result);
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}",
                    Name,
                    e.StackTrace));
            }

            if (resultSuggestSquads == 0)
            {
                Debug.Log("suggestSquads = " + responseParams.ToJson());

                // Reading and deserializing the squads happens outside the try, so failures here
                // are not wrapped with the event Name.
                ISFSArray squadsSFSArray = responseParams.GetSFSArray(Constants.Response.var.squads);

                List<RecommendedSquadData> squads = JsonConvert.DeserializeObject<List<RecommendedSquadData>>(squadsSFSArray.ToJson());
               
                ResponseSuccess?.Invoke(resultSuggestSquads, squads);
            }
            else
            {              
                // On a nonzero result, subscribers get that code with a null list, so handlers
                // must check the code or the list before using it.
                ResponseSuccess?.Invoke(resultSuggestSquads, null);

            }
        }

        public bool CheckData()
        {
            return true;
        }


        #endregion

        /// <summary>
        /// Sets ResponseSuccess to null, dropping every subscriber; HandleResponse does not call
        /// it.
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
