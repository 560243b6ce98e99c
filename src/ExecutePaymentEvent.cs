/*
 * Sends a purchase to the executePayment command and relays the server's verdict. SetParamRequest
 * needs a pack id and a receipt string, sent as "packId" and as UTF-8 bytes under "receipt".
 * HandleResponse reads "result". On 0 it reads the pack id, transaction id and payload and passes
 * them with the code to ResponseSuccess. Code 351 also goes to ResponseSuccess, with three empty
 * strings. Every other code raises ResponseError only. There is no ErrorHandler, so
 * ResponseSuccess stays subscribed after an error.
 */
using System;
using Newtonsoft.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using UnityEngine;
using UnityEngine.UI;


public class ExecutePaymentEvent : IResponse, IRequest, IResponseError
{
    /// <summary>
    /// The arguments are the result code, pack id, transaction id and payload. The empty default
    /// delegate lets it be called below without a null check.
    /// </summary>
    public Action<int, string, string, string> ResponseSuccess = delegate { };

    private ISFSObject _roomSend;
    private SFSObject responseParams;
    private int resultPaymentEvent;
    private string resultPackID;
    private string resultTransactionID;
    private string resultPayload;

    
    public ExecutePaymentEvent(string parentRoom)
    {
        ParentRoom = parentRoom;
    }
    public string Name => "executePayment";
    public string ParentRoom { get; }
    public event Action<int, IResponse> ResponseError = delegate { };
    public void SetParamRequest(params object[] param)
    {
        // Both the pack id and the receipt are required. A single argument only logs an error and
        // leaves _roomSend unchanged.
        if (param.Length > 1)
        {
            _roomSend = new SFSObject();
            _roomSend.PutUtfString("packId", (string)param[0]);

            string receipt = (string)param[1];
            Debug.Log("ExecutePaymentEvent SetParamRequest receipt length = " + (receipt != null ? receipt.Length : 0));
            byte[] b = System.Text.Encoding.UTF8.GetBytes(receipt);
            _roomSend.PutByteArray("receipt", new ByteArray(b));
        }
        else
        {
            UnityEngine.Debug.LogError("Отсутствует обязательный параметр в запросе " + Name);
        }
    }

    public ISFSObject MakeRequest()
    {   
        return _roomSend;
    }
    public void HandleResponse(Sfs2X.Core.BaseEvent evt)
    {
        try
        {
            responseParams = (SFSObject)evt.Params["params"];
            resultPaymentEvent = responseParams.GetInt("result");
        }
        catch (System.Exception e)
        {
            throw new System.Exception(String.Format("{0} HandleResponse error responseParams. \n {1}", Name, e.StackTrace));
        }

        if (resultPaymentEvent != 0)
        {
            // Subscribers must check the code, since a 351 reply reaches ResponseSuccess with
            // empty strings instead of server values.
            if(resultPaymentEvent == 351)
            {
                ResponseSuccess(resultPaymentEvent, string.Empty, string.Empty, string.Empty);
            }
            else
            {
                ResponseError.Invoke(resultPaymentEvent, this);
            }
        }
        else
        {
            // The three strings are read only for result 0. Any failure reading them is rethrown
            // in the same message format as the first block.
            try
            {
                resultPackID = responseParams.GetUtfString("packId");
                resultTransactionID = responseParams.GetUtfString("transactionID");
                resultPayload = responseParams.GetUtfString("payload");
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("{0} HandleResponse error responseParams. \n {1}", Name,
                    e.StackTrace));
            }

            Debug.Log("paymentEvent result code = " + resultPaymentEvent);
            ResponseSuccess(resultPaymentEvent, resultPackID, resultTransactionID, resultPayload);
        }
    }
    public bool CheckData()
    {
        return true;
    }
}
