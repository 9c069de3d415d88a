/*
 * Fetches a sales report for a date range and report type, and builds one SSSalesReport per dealer
 * entry, each with a per-product breakdown. The constructor stores the range and sends it,
 * formatted with SSFormat.FORMAT_DATE in the invariant culture, along with the type. The handler
 * reads the "Dealer" array. For every dealer it fills the record's Operator list from "Products",
 * then adds the record to Records.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceSalesReport : SSWebServiceModuleDealer
    {
        /// <summary>
        /// Kept so that every record built from the reply carries the requested range as DateFrom
        /// and DateTo.
        /// </summary>
        private DateTime m_DateStart = new DateTime();
        private DateTime m_DateEnd = new DateTime();

        protected override string Function { get { return "GetSalesReport"; } }
        public List<SSSalesReport> Records = new List<SSSalesReport>();

        public SSWebServiceSalesReport(DateTime DtStart, DateTime DtEnd, ReportType type)
        {
            m_DateStart = DtStart;
            m_DateEnd = DtEnd;
            NameValueCollection Params = new NameValueCollection();
            Params.Add("Start", DtStart.ToString(SSFormat.FORMAT_DATE, System.Globalization.CultureInfo.InvariantCulture));
            Params.Add("End", DtEnd.ToString(SSFormat.FORMAT_DATE, System.Globalization.CultureInfo.InvariantCulture));
            // Convert.ToString on an enum gives its member name, so the type is sent as text, not
            // as its number.
            Params.Add("Type", Convert.ToString(type));
            Init(Params);
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {
            if (!Successful) return;

            var jarr = SSJSON.GetJsonValueFromJSONObject(xml.JSONResult, "Dealer");

            // A reply without "Dealer" adds nothing.
            if (jarr == null) 
                return;

            for (int n = 0; n < jarr.Count; n++)
            {
                var jobj = jarr[n];

                String Name = SSJSON.GetStringFromJSONObject(jobj, "Name");
                decimal TotalSales = SSJSON.GetDecimalFromJSONObject(jobj, "TotalSales");
                decimal TotalProfit = SSJSON.GetDecimalFromJSONObject(jobj, "TotalProfit");

                SSSalesReport SalesReport = new SSSalesReport
                {
                    DateFrom = m_DateStart,
                    DateTo = m_DateEnd,
                    Name = Name,
                    TotalSales = TotalSales,
                    TotalProfit = TotalProfit
                };

                var jProducts = jobj["Products"];

                for (int p = 0; p < jProducts.Count; p++)
                {
                    var jProduct = jProducts[p];

                    // Each product is parsed inside its own try, so a product that throws is
                    // skipped while the others and the dealer record are kept.
                    try
                    {
                        String StrName = SSJSON.GetStringFromJSONObject(jProduct, "Name");
                        String Image = SSJSON.GetStringFromJSONObject(jProduct, "Image");
                        int Quantity = SSJSON.GetIntFromJSONObject(jProduct, "TotalItem");
                        decimal Sales = SSJSON.GetDecimalFromJSONObject(jProduct, "TotalSales");
                        decimal Profit = SSJSON.GetDecimalFromJSONObject(jProduct, "TotalProfit");

                        var oOperator = new SSSalesReport.SSSalesReportOperator();

                        oOperator.Name = StrName;
                        oOperator.Image = Image;
                        oOperator.Quantity = Quantity;
                        oOperator.Sales = Sales;
                        oOperator.Profit = Profit;

                        SalesReport.Operator.Add(oOperator);
                    }
                    catch { }
                }

                // The dealer is added only after all its products are processed, so Records does
                // not hold a half-filled entry.
                Records.Add(SalesReport);
            }
        }
    }
}
