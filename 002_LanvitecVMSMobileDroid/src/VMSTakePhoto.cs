/*
 * Opens the camera through the Media plugin with default options; TakePhoto returns at once
 * because OpenMedia is async void.
 */
using System;
using Plugin.Media;
using Plugin.Media.Abstractions;
[assembly: Xamarin.Forms.Dependency(typeof(Lanvitec.VMS.Mobile.Droid.VMSTakePhoto))]

namespace Lanvitec.VMS.Mobile.Droid
{
	public class VMSTakePhoto : SSInterfaceTakePhoto
	{
		public void TakePhoto()
		{
			OpenMedia();
		}

		private async void OpenMedia()
		{
			MediaFile file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions());
		}
	}
}
