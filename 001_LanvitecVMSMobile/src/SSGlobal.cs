/*
 * Holds app-wide static state: signed-in session values, branding and support details read from
 * the platform setting service, the shopping cart, the current pages and, in SSResource, server
 * lists and logo bytes cached as strings or byte arrays. Several fields call DependencyService
 * during type initialization, so a VMSInterfaceSetting implementation must be registered before
 * SSGlobal is first used. ClearAll restores the session and branding fields to their startup
 * values.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSGlobal
    {
        public static string UserID = "";
        public static string Token = "";
        public static string DealerGUID = "";
        public static string Password = "";
        public static string PushToken = "";
        public static bool HasPIN = false;
        public static bool PushTokenUpdated = false;
        /// <summary>
        /// Read once when the class initializes; ClearAll reads the same settings again to restore
        /// these defaults.
        /// </summary>
        public static string CompanyName = DependencyService.Get<VMSInterfaceSetting>().GetSetting().SETTING_COMPANY_NAME;
        public static string LogoCode = DependencyService.Get<VMSInterfaceSetting>().GetSetting().SETTING_DEFAULT_LOGO;
        public static string SupportMobile = DependencyService.Get<VMSInterfaceSetting>().GetSetting().SETTING_SUPPORT_MOBILE;
        public static string SupportEmail = DependencyService.Get<VMSInterfaceSetting>().GetSetting().SETTING_SUPPORT_EMAIL;
        public static string SupportFacebook = DependencyService.Get<VMSInterfaceSetting>().GetSetting().SETTING_SUPPORT_FACEBOOK;
        
        public static string ReceiptAnnouncement = "";
        public static string PaymentGateway = "IPAY";


        public static SSContentPage MenuPage = null;
        public static SSContentPage ContentPage = null;

        public static SSShoppingCart ShoppingCart = new SSShoppingCart();

        public static bool RequiredSetStateDistrict = false;

        /// <summary>
        /// Loaders that fetch lists and logo data into static fields; the download methods block
        /// the calling thread until their request finishes.
        /// </summary>
        public static class SSResource
        {
            private static SSWebServiceDealerPercentage m_Web;

            public static string OperatorJSON = "";
            public static string BillPayeeJSON = "";

            public static string ShoppingJSON = "";
            public static string BankListJSON = "";

            public static List<SSDealerPercentage> ProductRates = new List<SSDealerPercentage>();

            public static byte[] LogoPandaByte;
            public static byte[] LogoTNB;

            
            public static void LoadOperatorList()
            {
                SSWebClient oWebClient = new SSWebClient();

                // Download errors are swallowed, so OperatorJSON keeps its earlier value, empty
                // before the first success; the bill-payee, shopping and logo loaders behave the
                // same way.
                try
                {
                    OperatorJSON = oWebClient.DownloadString(SSSetting.SETTING_WS_HOST + "/text/operator_list.txt");
                }
                catch { }
            }

            public static void LoadBankInfo()
            {

                SSWebClient oWebClient = new SSWebClient();
                string JsonResult = "";

                try
                {
                    JsonResult = oWebClient.DownloadString(SSSetting.SETTING_WS_HOST + "/text/bank_list.txt");
                }
                catch
                {

                }
                // Unlike the other loaders, a failed download here overwrites BankListJSON with an
                // empty string.
                BankListJSON = JsonResult;
            }

            public static void LoadBillPayeeList()
            {

                SSWebClient oWebClient = new SSWebClient();

                try
                {
                    BillPayeeJSON = oWebClient.DownloadString(SSSetting.SETTING_WS_HOST + "/text/billpay_list.txt");
                }
                catch { }
            }

            public static void LoadShoppingList()
            {
                // Does nothing when the shopping feature is off, leaving ShoppingJSON unchanged.
                if (SSSetting.SETTING_FEATURE_SHOPPING == false) return;

                try
                {
                    SSWebClient oWebClient = new SSWebClient();
                    ShoppingJSON = oWebClient.DownloadString(SSSetting.SETTING_DOMAIN + "/shopping/resources/shopping_list.aspx");
                }
                catch { }
            }

            public static void LoadLogoData()
            {
                SSWebClient oWebClient = new SSWebClient();

                try
                {
                    // The URL is built from the current LogoCode, so that value should be set
                    // before this runs to load the matching logo.
                    LogoPandaByte = oWebClient.DownloadData(SSSetting.SETTING_WS_HOST + "/text/logodata/" + SSGlobal.LogoCode + ".data");
                }
                catch { }
            }

            public static void LoadProductRate()
            {
                // Runs asynchronously: the completion handler is attached before Start, and
                // ProductRates is replaced only when the request reports success, otherwise the
                // earlier list stays.
                m_Web = new SSWebServiceDealerPercentage();
                m_Web.OnCompleted += new SSWebServiceModule.Complete(DealerPercentage_OnCompleted);
                m_Web.Start();
            }


            private static void DealerPercentage_OnCompleted()
            {
                if (m_Web.Successful == true)
                {
                    ProductRates = m_Web.Records;
                }
            }
        }


        public static void ClearAll()
        {
            // Resets only Token, UserID and the branding fields; DealerGUID, Password, PushToken,
            // HasPIN, the cart and the SSResource caches keep their values.
            ClearCredential();

            UserID = "";
            CompanyName = DependencyService.Get<VMSInterfaceSetting>().GetSetting().SETTING_COMPANY_NAME;
            LogoCode = DependencyService.Get<VMSInterfaceSetting>().GetSetting().SETTING_DEFAULT_LOGO;
            SupportMobile = DependencyService.Get<VMSInterfaceSetting>().GetSetting().SETTING_SUPPORT_MOBILE;
            SupportEmail = DependencyService.Get<VMSInterfaceSetting>().GetSetting().SETTING_SUPPORT_EMAIL;
            SupportFacebook = DependencyService.Get<VMSInterfaceSetting>().GetSetting().SETTING_SUPPORT_FACEBOOK;
            
        }


        public static void ClearCredential()
        {
            Token = "";
        }
    }
}
