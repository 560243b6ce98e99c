/*
 * Deserializes the customPlayer response into a CustomPlayerDatas object and raises
 * ResponseSuccess with it. HandleResponse logs the raw params JSON, then maps it with
 * Newtonsoft.Json.
 */
namespace Network.Events
{
    using System;
    using Core;
    using Newtonsoft.Json;
    using Sfs2X.Entities.Data;
    using UnityEngine;

    public class CustomPlayerEvent : IResponse
    {
        /// <summary>
        /// Declared as an event with an empty default handler, so outside code can only add or
        /// remove handlers, and raising it needs no null check.
        /// </summary>
        public event Action<CustomPlayerDatas> ResponseSuccess = (a) => { };

        #region Fields

        private SFSObject responseParams;

        private CustomPlayerDatas customData;
        #endregion

        public CustomPlayerEvent()
        {
            
        }

        #region IResponse contract

        public string Name
        {
            get { return
                    Constants.Response.customPlayer;
            }
        }

        public void HandleResponse(Sfs2X.Core.BaseEvent evt)
        {
            try
            {
                responseParams = (SFSObject)evt.Params["params"];
                // Logged before deserializing, so the payload appears in the log even when the
                // conversion below throws.
                Debug.LogFormat("customPlayer = {0}", responseParams.ToJson());
                customData = JsonConvert.DeserializeObject<CustomPlayerDatas>(responseParams.ToJson());
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}",
                    Name,
                    e.StackTrace));
            }

            // Called after the try, so an exception from a subscriber is not rewrapped.
            ResponseSuccess(customData);
        }

        public bool CheckData()
        {
            return true;
        }

        #endregion
    }
}
