/*
 * App configuration with empty domain, host, branding and support defaults, version 1.0, a default
 * payment gateway of IPAY, and every feature flag switched on.
 */
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class VMSSetting
    {
        public string SETTING_DOMAIN = "";
        public string SETTING_WS_HOST = "";
        public string SETTING_DOMAIN_IMAGE = "";
        public string SETTING_POWERED_BY = "";
        
        public string SETTING_VERSION = "1.0";
        public string SETTING_COMPANY_NAME = "";
        public string SETTING_DEFAULT_LOGO = "";
        public string SETTING_SUPPORT_MOBILE = "";
        public string SETTING_SUPPORT_EMAIL = "";
        public string SETTING_SUPPORT_FACEBOOK = "";

        public string SETTING_FEATURE_PAYMENTGATEWAY = "IPAY";
        /// <summary>
        /// The switches for soft pins, international, game pins, insurance, shopping and visits all
        /// start true, so each stays on unless set to false.
        /// </summary>
        public bool SETTING_FEATURE_SOFTPIN = true;
        public bool SETTING_FEATURE_INTERNATIONAL = true;
        public bool SETTING_FEATURE_GAMEPIN = true;
        public bool SETTING_FEATURE_INSURANCE = true;
        public bool SETTING_FEATURE_SHOPPING = true;
        public bool SETTING_FEATURE_VISIT = true;
        public Color SETTING_COLORING_FONT_COLOR = Color.Black;
    }
}
