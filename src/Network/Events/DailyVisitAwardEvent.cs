/*
 * Reports the day number carried by a daily-visit award response. HandleResponse reads the
 * integer, logs the raw JSON, and passes the number to ResponseSuccess.
 */
namespace Network.Events
{
    using System;
    using Core;
    using Sfs2X.Entities.Data;
    using UnityEngine;

    public class DailyVisitAwardEvent : IResponse
    {
        /// <summary>
        /// The empty default lambda lets the invoke below run even when nothing has subscribed.
        /// </summary>
        public Action<int> ResponseSuccess = (a) => { }; 

        #region Fields

        private SFSObject responseParams;

        #endregion

        public DailyVisitAwardEvent()
        {
            
        }

        #region IResponse contract

        public string Name
        {
            get { return
                    Constants.Response.dailyVisitAward;
            }
        }

        public void HandleResponse(Sfs2X.Core.BaseEvent evt)
        {
            int result = -1;

            try
            {
                responseParams = (SFSObject)evt.Params["params"];
                // A missing or mistyped dayNumber throws here, before the log line, and ends in
                // the rethrow below.
                result = responseParams.GetInt(Constants.Response.var.dayNumber);

                Debug.LogFormat("dailyVisitAward json = {0}", responseParams.ToJson());
            }
            
            catch (Exception e)
            {
                // Wraps any failure in a new exception whose message holds the event Name and the
                // inner stack trace.
                throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}",
                    Name,
                    e.StackTrace));
            }

            ResponseSuccess(result);           
        }

        public bool CheckData()
        {
            return true;
        }

        #endregion
    }
}
