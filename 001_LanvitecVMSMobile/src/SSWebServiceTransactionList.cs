/*
 * Fetches one page of the dealer's credit transactions from the server function
 * GetTransactionListEndLess and turns the JSON reply into SSTransaction records. The constructor
 * puts the paging position into the request data and passes it to Init. The completion handler
 * reads the Transactions array.
 */
using System;
using System.Json;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Lanvitec.VMS.Mobile
{
    /// <summary>
    /// One page of the dealer's credit transactions, newest first, older than the time and
    /// offset of the last record received.
    /// </summary>
    public class SSWebServiceTransactionList : SSWebServiceModuleDealer
    {
        protected override string Function { get { return "GetTransactionListEndLess"; } }

        public List<SSTransaction> Records = new List<SSTransaction>();

        public SSWebServiceTransactionList(DateTime DtLast, int IntOffset)
        {
            NameValueCollection Data = new NameValueCollection();
            // Uses the invariant culture and a 24-hour clock, so the server gets the same text
            // whatever the phone's locale.
            Data.Add("LastReceived", DtLast.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
            Data.Add("Offset", IntOffset.ToString());
            Init(Data);
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {
            // When the call fails, Records stays empty.
            if (!Successful)
                return;

            JsonValue arrTransactions = xml.JSONResult["Transactions"];
            // Records are appended in the order of the reply, so a caller that keeps the same
            // instance gathers one page after another.
            for (int i = 0; i < arrTransactions.Count; i++)
            {
                JsonValue json = arrTransactions[i];

                Records.Add(new SSTransaction
                {
                    Time = SSJSON.GetDateTimeFromJSONObject(json, "Time"),
                    Offset = SSJSON.GetIntFromJSONObject(json, "Offset"),
                    Amount = SSJSON.GetDecimalFromJSONObject(json, "Amount"),
                    Value = SSJSON.GetDecimalFromJSONObject(json, "Value"),
                    Description = SSJSON.GetStringFromJSONObject(json, "Description")
                });
            }
        }
    }
}
