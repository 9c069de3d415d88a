/*
 * Restores saved preferences and picks the first page. With no stored account ID it shows the
 * splash page. Otherwise it applies the saved language and asks the server for account details
 * through SSGlobal.AccDetail. On success it starts cache loading, fills the shared SSGlobal
 * account state and shows the home page inside a menu. On failure every branch ends on the splash
 * page: a parseable result with a positive code first sends a LoggedOut message, and an
 * unparseable message also raises an alert.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Essentials;
[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
namespace Lanvitec.VMS.Mobile
{
	public partial class App : Application 
	{
		public App ()
		{		
			InitializeComponent();			
			// Missing keys fall back to an empty account ID (which leads to the splash page
			// below), language "en" and credit alert "0".
			SSGlobal.AccID = Preferences.Get("AccID", "");
			SSGlobal.AppLanguage = Preferences.Get("AppLanguage", "en");
			SSGlobal.CreditAlert = Preferences.Get("CreditAlert", "0");
			
			if (string.IsNullOrWhiteSpace(SSGlobal.AccID))			
			{					
				frmSplash frmSplash = new frmSplash();
				MainPage = frmSplash;
			}
			else
			{
				// The language is applied before any page or list is built, so LanguageController
				// strings read later, such as the travel profile labels and the OK button text,
				// are already in the chosen language.
				LanguageController.ApplyLanguage(SSGlobal.AppLanguage);			
				bool IsSuccess = false;
				string StrMessage = "";
				string StrURL = "";
				// AccDetail fills IsSuccess, StrMessage and StrURL by ref, but only its return
				// value picks the branch; StrMessage is reused below as JSON when the call fails.
				if (SSGlobal.AccDetail(SSGlobal.AccID, "s3.php", ref IsSuccess, ref StrMessage, ref StrURL))
				{
					CacheController.LoadCacheThread();
					SSGlobal.AreaSingleton.LoadCacheThread();
					ApplyAcc(SSGlobal.AddInfo(StrURL, StrMessage));
					GoHomePage();
				}
				else
				{
					try
					{
						// A JSON parse failure lands in the catch, which shows the raw message
						// with the exception text appended.
						SSResult Result = Newtonsoft.Json.JsonConvert.DeserializeObject<SSResult>(StrMessage);
						if (Result != null && Result.result > 0)
						{
							MessagingCenter.Send<object>(this, "LoggedOut");						
							frmSplash frmSplash = new frmSplash();
							MainPage = frmSplash;
						}
						else
						{					
							frmSplash frmSplash = new frmSplash();
							MainPage = frmSplash;
						}			
					}
					catch(Exception ex)
					{
						frmSplash frmSplash = new frmSplash();
						MainPage = frmSplash;				
						MainPage.DisplayAlert("Message", StrMessage + ex.Message, LanguageController.OK);
					}
				}				
			}
		}
		public  void ApplyAcc(SSAccount PAccount)
		{
			// Order matters: Account must be set first, because GetAssets reads SSGlobal.Account
			// rather than taking the account as an argument.
			SSGlobal.Account = PAccount;
			SSGlobal.Source = GetAssets();
			SSGlobal.TravelProfileSource = GetTravelProfile();
		}
		public void GoHomePage()
		{
			frmHome frmHome = new frmHome();
			frmMenu frmMenu = new frmMenu(frmHome);
			MainPage = new SSNavigationPage(frmMenu);
		}
		/// <summary>
		/// Builds the asset list with the chosen default first. An "add" entry follows when the
		/// account has an asset list, even an empty one, and an accessory entry always comes last.
		/// </summary>
		private List<SSAccAsset> GetAssets()
		{
			List<SSAccAsset> SourceList = new List<SSAccAsset>();
			SSAccAsset DefaultAsset = SSAccAssetController.CreateAssetDefault();

			if (SSGlobal.Account != null && SSGlobal.Account.Assets != null && SSGlobal.Account.Assets.Count > 0)
			{
				foreach (SSAccAsset asset in SSGlobal.Account.Assets)
				{
					SourceList.Add(asset);
				}
			}
			if (SourceList.Count > 0)
			{
				// Both loops start at index 1, so the first asset stays the default only when
				// neither loop finds a match. The second loop runs last, so a match without a tier
				// label wins over a labelled one. Example: assets A(5), B(7, labelled), C(9,
				// unlabelled) with AccessoryID "9" give [C, A, B, add, accessory].
				DefaultAsset = SourceList[0];
                for (int i = 1; i < SourceList.Count; i++)
                {
                    if (!string.IsNullOrWhiteSpace(SourceList[i].TierLabel))
                    {
                        if (SourceList[i].AssetID.ToString() == SSGlobal.Account.AccessoryID)
                        {
                            DefaultAsset = SourceList[i];
                            break;
                        }
                    }
                }
                for (int i = 1; i < SourceList.Count; i++)
                {
                    if (SourceList[i].AssetID.ToString() == SSGlobal.Account.AccessoryID && string.IsNullOrWhiteSpace(SourceList[i].TierLabel))
                    {
                        DefaultAsset = SourceList[i];
                        break;
                    }
                }
				// Only a default with a positive AssetID is moved to the front; otherwise the
				// received order is kept.
				if (DefaultAsset.AssetID > 0)
				{
					SourceList.Remove(DefaultAsset);
					SourceList.Insert(0, DefaultAsset);
				}
			}
			if (SSGlobal.Account != null && SSGlobal.Account.Assets != null)
			{
				SourceList.Add(SSAccAssetController.CreateAssetAdd());
			}
			SourceList.Add(SSAccAssetController.CreateAssetAccessory());
			return SourceList;
		}
		
		private List<string[]> GetTravelProfile()
		{
			List<string[]> ListTravelProfile = new List<string[]>();
			ListTravelProfile.Add(new string[] { "DISTANCE", LanguageController.Distance });
			ListTravelProfile.Add(new string[] { "TIME", LanguageController.Time });
			return ListTravelProfile;
		}
		protected override void OnStart ()
		{
			MessagingCenter.Subscribe<object>(this, "LoggedOut", (Sender) =>
			 {
			 });
			
        }
		protected override void OnSleep ()
		{
			
        }
		protected override void OnResume ()
		{
			MessagingCenter.Subscribe<object>(this, "LoggedOut", (Sender) =>
			{				
				
			});						
		}			
	}
}
