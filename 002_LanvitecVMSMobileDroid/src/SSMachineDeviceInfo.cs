/*
 * Gathers the device's name, model, type, manufacturer, idiom, OS version and platform from
 * Xamarin.Essentials into a new SSDeviceInfo, plus an identifier read from Android secure
 * settings.
 */
using System;
using Xamarin.Essentials;
using Lanvitec.VMS;
using Android.Provider;
using Android.App;
[assembly: Xamarin.Forms.Dependency(typeof(Lanvitec.VMS.Mobile.Droid.SSMachineDeviceInfo))]

namespace Lanvitec.VMS.Mobile.Droid
{
	public class SSMachineDeviceInfo :SSInterfaceDeviceInfo
	{
		public SSDeviceInfo GetDeviceInfo()
		{

			SSDeviceInfo DeviceInfo = new SSDeviceInfo();

            DeviceInfo.Name = Xamarin.Essentials.DeviceInfo.Name;
            // ANDROID_ID is read from the secure settings; on Android 8 and later its value
            // differs per app signing key and user.
            DeviceInfo.UUID =  Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Settings.Secure.AndroidId);
            DeviceInfo.Model = Xamarin.Essentials.DeviceInfo.Model;
            DeviceInfo.DeviceType = Xamarin.Essentials.DeviceInfo.DeviceType.ToString();
            DeviceInfo.Manufacturer = Xamarin.Essentials.DeviceInfo.Manufacturer;
            DeviceInfo.Idiom =   Xamarin.Essentials.DeviceInfo.Idiom.ToString();
            DeviceInfo.Version = Xamarin.Essentials.DeviceInfo.VersionString;
            DeviceInfo.Platform = Xamarin.Essentials.DeviceInfo.Platform.ToString();
  
            return DeviceInfo;
		}
	}
}
