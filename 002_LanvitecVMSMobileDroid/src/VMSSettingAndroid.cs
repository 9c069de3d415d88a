/*
 * Builds the app's VMSSetting. The server addresses come from the VMS_SERVER environment variable
 * when it is set and from fixed defaults otherwise; every other field is a fixed value.
 */
using Xamarin.Forms;
[assembly: Xamarin.Forms.Dependency(typeof(Lanvitec.VMS.Mobile.Droid.VMSSettingAndroid))]

namespace Lanvitec.VMS.Mobile.Droid
{
	public class VMSSettingAndroid : VMSInterfaceSetting
	{
		public VMSSetting GetSetting()
		{
			// VMS_SERVER (e.g. http://127.0.0.1:5080) points the app at another server; unset, the fixed addresses stay.
			string StrServer = System.Environment.GetEnvironmentVariable("VMS_SERVER");
			// A blank or whitespace value counts as unset. Otherwise spaces and trailing slashes
			// are removed, so a value ending in several slashes still leaves a single slash before
			// each appended path.
			StrServer = string.IsNullOrWhiteSpace(StrServer) ? null : StrServer.Trim().TrimEnd('/');
			return new VMSSetting()
			{
				SETTING_DOMAIN = StrServer ?? "https://www.portal.example",
				SETTING_WS_HOST = (StrServer ?? "https://www.portal.example:4433") + "/v4.13",
				SETTING_DOMAIN_IMAGE = (StrServer ?? "https://www.portal.example") + "/shopping/resources/image",
				SETTING_POWERED_BY = "Powered by Sample Company 2020",
				SETTING_VERSION = "4.12",
				SETTING_COMPANY_NAME = "Sample Company",
				SETTING_DEFAULT_LOGO = "logo_xpay",
				SETTING_SUPPORT_EMAIL = "admin@portal.example",
				SETTING_SUPPORT_FACEBOOK = "SamplePage",
				SETTING_SUPPORT_MOBILE = "+60000-0000000",
				SETTING_FEATURE_PAYMENTGATEWAY = "IPAY",
				SETTING_FEATURE_INTERNATIONAL = true,
				SETTING_FEATURE_SOFTPIN = true,
				SETTING_FEATURE_INSURANCE = true,
				SETTING_FEATURE_SHOPPING = false,
				SETTING_FEATURE_VISIT = false,
				SETTING_COLORING_FONT_COLOR = Color.White
            };
		}
	}
}
