/*
 * Verifies a user's credentials and, on success, captures the session token and the dealer's
 * settings. The constructor builds a timestamp reference and hashes the upper-cased user ID, the
 * password and that reference. It also encrypts the device string with a key made of the password
 * plus the reference; the password itself is not among the parameters. Web_OnCompleted copies the
 * reply's fields into the public properties only when xml.IsSuccess is true. ClearData resets only
 * Token, Logo and CompanyName.
 */
using System;
using System.Collections.Specialized;
namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceLogon : SSWebServiceModuleLogon
    {
        protected override string Function { get { return "Verify"; } }
        public string Token { get; set; } = "";
        public string DealerGUID { get; set; } = "";
        /// <summary>
        /// Stays 1 until a successful reply sets it from "TwoFactorRequired".
        /// </summary>
        public int Required2Factor { get; set; } = 1;
        public bool RequiredStateDistrictSelection { get; set; }
        public string Logo { get; set; } = "";
        public string CompanyName { get; set; } = "";
        public string SupportMobile { get; set; } = "";
        public string SupportEmail { get; set; } = "";
        public string SupportFacebook { get; set; } = "";
        public string SpecialMessage { get; set; } = "";

        public string ReceiptAnnouncement { get; set; } = "";
        /// <summary>
        /// Keeps this default unless a successful reply supplies "PaymentGateway".
        /// </summary>
        public string FeaturePaymentGateway { get; set; } = "IPAY";
        public SSWebServiceLogon(string StrVersion, string StrDevice, string StrUserID, string StrPassword)
        {
            // The reference is the local time down to milliseconds, for example
            // "20240305140709123". It feeds both the hash and the encryption key, and it is also
            // sent as the Reference parameter.
            string Reference = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            SSHash ObjHash = new SSHash();
            // Only the user ID is upper-cased, so "abc" and "ABC" hash alike, while the password
            // keeps its case.
            string hash = ObjHash.GetHash((StrUserID.ToUpper() + StrPassword + Reference));


            string StrEncryptedDevice = Encrypt(StrDevice, StrPassword + Reference);


            NameValueCollection Params = new NameValueCollection();
            Params.Add("Version", StrVersion);
            Params.Add("Device", StrEncryptedDevice);
            Params.Add("UserID", StrUserID);
            Params.Add("Reference", Reference);
            Params.Add("Hash", hash);


            Init(Params);
        }
        /// <summary>
        /// Other properties, such as DealerGUID and the feature flags, keep their previous values.
        /// </summary>
        protected override void ClearData()
        {
            this.Token = "";
            this.Logo = "";
            this.CompanyName = "";
        }
        protected override void Web_OnCompleted(SSXMLParser xml)
        {
            var jobj = xml.JSONResult;
            // Checks xml.IsSuccess directly rather than the Successful property; a failed reply
            // leaves every property unchanged.
            if (xml.IsSuccess)
            {
                Token = SSJSON.GetStringFromJSONObject(jobj, "Token");
                DealerGUID = SSJSON.GetStringFromJSONObject(jobj, "DealerID");
                Required2Factor = SSJSON.GetIntFromJSONObject(jobj, "TwoFactorRequired");
                RequiredStateDistrictSelection = SSJSON.GetBoolFromJSONObject(jobj, "StateDistrictRequired");
                Logo = SSJSON.GetStringFromJSONObject(jobj, "LogoCode");
                CompanyName = SSJSON.GetStringFromJSONObject(jobj, "CompanyName");
                SupportMobile = SSJSON.GetStringFromJSONObject(jobj, "SupportMobile");
                SupportEmail = SSJSON.GetStringFromJSONObject(jobj, "SupportEmail");
                SupportFacebook = SSJSON.GetStringFromJSONObject(jobj, "SupportFacebook");
                SpecialMessage = SSJSON.GetStringFromJSONObject(jobj, "SpecialMessage");
                ReceiptAnnouncement = SSJSON.GetStringFromJSONObject(jobj, "ReceiptAnnouncement");
                FeaturePaymentGateway = SSJSON.GetStringFromJSONObject(jobj, "PaymentGateway");
                FeatureShopping = SSJSON.GetBoolFromJSONObject(jobj, "FeatureShoppingEnabled");
                FeatureVisit = SSJSON.GetBoolFromJSONObject(jobj, "FeatureVisitEnabled");
                FeatureInsurance = SSJSON.GetBoolFromJSONObject(jobj, "FeatureInsuranceEnabled");
                FeatureJomPay = SSJSON.GetBoolFromJSONObject(jobj, "FeatureJomPayEnabled");
            }
        }
        public bool FeatureShopping { get; set; }
        public bool FeatureVisit { get; set; }
        public bool FeatureInsurance { get; set; }
        public bool FeatureJomPay { get; set; }
    }
}
