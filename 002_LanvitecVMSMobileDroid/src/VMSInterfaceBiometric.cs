/*
 * Decides whether fingerprint sign-in can be offered. CheckFingerPrintAvailable returns true only
 * when fingerprint hardware is present, the lock screen is secure, at least one fingerprint is
 * enrolled and USE_FINGERPRINT is granted. It checks in that order and returns false at the first
 * failure.
 */
using AndroidX.Core.Hardware.Fingerprint;
using AndroidX.Core.Content;
using AndroidX.Core.App;
using Android.Content.PM;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;
[assembly: Xamarin.Forms.Dependency(typeof(Lanvitec.VMS.Mobile.Droid.VMSInterfaceBiometric))]

namespace Lanvitec.VMS.Mobile.Droid
{
	public class VMSInterfaceBiometric : SSInterfaceBiometric
	{
        private FingerprintManagerCompat fingerprintManager = FingerprintManagerCompat.From(Android.App.Application.Context);

		public VMSInterfaceBiometric()
		{
		}

        public bool CheckFingerPrintAvailable()
        {

            FingerprintManagerCompat fingerprintManager = FingerprintManagerCompat.From(Android.App.Application.Context);

            if (!fingerprintManager.IsHardwareDetected)
            {
                return false;
            }

            KeyguardManager keyguardMgr = Android.App.Application.Context.GetSystemService(Context.KeyguardService) as KeyguardManager;

			// Android lets fingerprints be enrolled only with a secure lock screen, so without one
			// no fingerprint can be used.
			if (!keyguardMgr.IsKeyguardSecure)
			{
                return false;
			}

			if (!fingerprintManager.HasEnrolledFingerprints)
			{
                return false;
			}

            var CheckResult = ContextCompat.CheckSelfPermission(
                Android.App.Application.Context,
                Android.Manifest.Permission.UseFingerprint);

            if(CheckResult != Permission.Granted)
            {
                return false;
            }
            return true;
        }

	}
}
