/*
 * Reads a broadcast that a player moved from one spawn point to another and passes the three
 * integers to ResponseSuccess. HandleResponse fills the fields from the "params" object first and
 * invokes the callback afterwards.
 */
namespace Network.Events
{
    using System;
    using Core;
    using Sfs2X.Entities.Data;
    using UnityEngine;

    public class ChangePositionBroadcastEvent : IResponse
    {
        /// <summary>
        /// The arguments arrive in the order player id, old spawn, new spawn, and the empty default
        /// lambda makes the call null-safe.
        /// </summary>
        public Action<int, int, int> ResponseSuccess = (a, b,c) => { }; 

        #region Fields

        private SFSObject responseParams;

        private int idPLayer;
        private int idOldSpawn;
        private int idNewSpawn;

        #endregion

        public ChangePositionBroadcastEvent()
        {
            
        }

        #region IResponse contract

        public string Name
        {
            get { return
                    Constants.Response.changePositionBroadcastEvent;
            }
        }

        public void HandleResponse(Sfs2X.Core.BaseEvent evt)
        {
            try
            {
                responseParams = (SFSObject)evt.Params["params"];

                // The raw JSON is logged before the reads, so it is still visible when one of the
                // GetInt calls below fails.
                Debug.Log("json changePositionBroadcastEvent = " + responseParams.ToJson());

                idPLayer = responseParams.GetInt(Constants.Response.var.id);
                idOldSpawn = responseParams.GetInt(Constants.Response.var.oldSpawn);
                idNewSpawn = responseParams.GetInt(Constants.Response.var.newSpawn);
            }
            catch (Exception e)
            {
                // A bad cast or a failed key read is rethrown with the event Name and the inner
                // stack trace in the message.
                throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}",
                    Name,
                    e.StackTrace));
            }

            ResponseSuccess(idPLayer, idOldSpawn, idNewSpawn);
        }

        public bool CheckData()
        {
            return true;
        }

        #endregion
    }
}
