/*
 * Turns the server's award-battle response into an AwardBattleData object and hands it to
 * ResponseSuccess. HandleResponse takes the "params" SFSObject, converts it to JSON and
 * deserializes it with Newtonsoft.Json.
 */
namespace Network.Events
{
    using System;
    using Core;
    using Newtonsoft.Json;
    using Sfs2X.Entities.Data;
    using UnityEngine;

    public class AwardBattleEvent : IResponse
    {
        /// <summary>
        /// Defaults to an empty lambda, so HandleResponse can call it with no null check while
        /// nobody has subscribed.
        /// </summary>
        public Action<AwardBattleData> ResponseSuccess = (a) => { };

        #region Fields

        private SFSObject responseParams;

        private AwardBattleData awardBattleData;
        #endregion

        public AwardBattleEvent()
        {
        }

        #region IResponse contract

        public string Name
        {
            get { return
                    Constants.Response.awardBattle;
            }
        }

        public void HandleResponse(Sfs2X.Core.BaseEvent evt)
        {
            try
            {
                responseParams = (SFSObject)evt.Params["params"];
                awardBattleData = JsonConvert.DeserializeObject<AwardBattleData>(responseParams.ToJson());

                // This log runs only after deserialization succeeds, so a payload that fails to
                // parse is never printed.
                Debug.LogFormat("awardBattle json = {0}", responseParams.ToJson());
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}",
                    Name,
                    e.StackTrace));
            }

            // Runs outside the try, so an exception thrown by a subscriber is not rewrapped.
            ResponseSuccess(awardBattleData);           
        }

        public bool CheckData()
        {
            return true;
        }

        #endregion
    }
}
