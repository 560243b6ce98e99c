/*
 * Handles the game-over broadcast by reading a vote timer and a data array from "params". The
 * array is turned into JSON and deserialized into a list of gameOverBroadcastEvent entries, and
 * the list and timer go together to ResponseSuccess.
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

    public class GameOverBroadcastEvent : IResponse
    {
        /// <summary>
        /// Has no default handler and is invoked without a null check, so it must be assigned
        /// before a broadcast arrives.
        /// </summary>
        public Action<List<gameOverBroadcastEvent>, int> ResponseSuccess;

        #region Fields

        private SFSObject responseParams;

        private int voteTime;

        private ISFSArray gameOverBroadcastEventData;

        private List<gameOverBroadcastEvent> gameOverBroadcastEventList;

        #endregion

      
        public GameOverBroadcastEvent()
        {
            
        }

        #region IResponse contract

        public string Name
        {
            get { return
                    Constants.Response.gameOverBroadcastEvent;
            }
        }

        public void HandleResponse(Sfs2X.Core.BaseEvent evt)
        {
            try
            {
                responseParams = (SFSObject)evt.Params["params"];
                // The vote timer is read before the array, so a payload missing the timer fails
                // before any list is built.
                voteTime = responseParams.GetInt(Constants.Response.var.voteTimer);
                gameOverBroadcastEventData = responseParams.GetSFSArray(Constants.Response.var.data);   
                // The SFS array goes through JSON so Newtonsoft.Json can map every element onto a
                // gameOverBroadcastEvent.
                gameOverBroadcastEventList = JsonConvert.DeserializeObject<List<gameOverBroadcastEvent>>(gameOverBroadcastEventData.ToJson());               
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}",
                    Name,
                    e.StackTrace));
            }

            // The list comes first and the vote time second, matching the Action signature.
            ResponseSuccess(gameOverBroadcastEventList, voteTime);
        }

        public bool CheckData()
        {
            return true;
        }

        #endregion
    }
}
