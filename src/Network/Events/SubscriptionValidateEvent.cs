/*
 * Sends the client's subscription receipts for validation and reports the server's verdict.
 * SetParamRequest packs a list of SubsSubscriptionValidate items into an SFSArray, and MakeRequest
 * returns the object holding it. HandleResponse reads a result code and a vip flag. A result of 0
 * goes to ResponseSuccess. Any other code clears ResponseSuccess and raises ResponseError.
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
    using Utils = Core.Utils;

    public class SubscriptionValidateEvent : IResponse, IRequest, IResponseError
    {
        public Action<int, bool> ResponseSuccess;

        #region Fields

        private ISFSObject _roomSend;

        /// <summary>
        /// Filled from every response, before the result code is checked.
        /// </summary>
        private bool vip;

        #endregion

        public SubscriptionValidateEvent(string parentRoom)
        {
            ParentRoom = parentRoom;
        }

        /// <summary>
        /// The empty default lambda lets HandleResponse raise this event with no null check.
        /// </summary>
        public event Action<int, IResponse> ResponseError = (a, b) => { };

        #region IResponse contract

        public string Name
        {
            get { return "subscriptionValidate"; }
        }

        public string ParentRoom { get; }

        public void SetParamRequest(params object[] param)
        {
            SFSArray subs = new SFSArray();

            // With no arguments the loop is skipped, but an empty subs array is still built and
            // sent, so MakeRequest never returns null after this call.
            if (param.Length > 0)
            {
                // The first argument must be a List<SubsSubscriptionValidate>; any other type
                // makes this cast throw InvalidCastException.
                List<SubsSubscriptionValidate> subsSubscriptions = (List<SubsSubscriptionValidate>)param[0];

                foreach (var item in subsSubscriptions)
                {
                    Debug.LogFormat("SubscriptionValidateEvent->SetParamRequest. TransactionID: {0}.", item.TransactionID);
                    Debug.LogFormat("SubscriptionValidateEvent->SetParamRequest. Payload: {0}.", item.Payload);

                    SFSObject sub = SFSObject.NewInstance();
                    sub.PutUtfString(Constants.Request.var.transactionID, item.TransactionID);

                    // The payload string is sent as UTF-8 bytes in an SFS ByteArray, not as a UTF
                    // string. For example, two list items produce a subs array of two objects,
                    // each with a transaction id and payload bytes.
                    byte[] arr = System.Text.Encoding.UTF8.GetBytes(item.Payload);
                    sub.PutByteArray(Constants.Request.var.payload, new Sfs2X.Util.ByteArray(arr));

                    subs.AddSFSObject(sub);
                }
            }

            _roomSend = SFSObject.NewInstance();
            _roomSend.PutSFSArray(Constants.Request.var.subs, subs);
        }

        public ISFSObject MakeRequest()
        {
            return _roomSend;
        }

        private SFSObject responseParams;
        private int result;

        public void HandleResponse(Sfs2X.Core.BaseEvent evt)
        {
            try
            {
                responseParams = (SFSObject)evt.Params["params"];
                result = responseParams.GetInt(Constants.Response.var.result);
                vip = responseParams.GetBool(Constants.Response.var.vip);
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("{0} HandleResponse error responseParams. \n {1}",
                    Name,
                    e.StackTrace));
            }

            // Only 0 counts as success, and the success callback receives that 0 together with the
            // vip flag.
            if (result == 0)
            {
                ResponseSuccess?.Invoke(result, vip);
            }
            else
            {
                ErrorHandler(result);
                ResponseError(result, this);
            }
        }

        public bool CheckData()
        {
            return true;
        }


        #endregion

        /// <summary>
        /// Sets ResponseSuccess to null, so after one failed result this instance no longer
        /// delivers successes to earlier subscribers. The errorCode argument is not read.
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
