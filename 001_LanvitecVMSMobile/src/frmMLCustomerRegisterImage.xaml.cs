/*
 * Lets the user attach an identity-card photo to a registration object and then submit that
 * object. A photo from the camera or the gallery is turned into a base64 string and stored on the
 * registration object, and the page always redraws the image from that string. Submitting builds a
 * web service wrapper around the object and shows a progress dialog while it runs. On success the
 * page opens a QR display page with the customer GUID the wrapper reports; on failure it shows the
 * wrapper's status text.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmMLCustomerRegisterImage : SSContentPage
	{
		/// <summary>
		/// Most recent photo from the camera or gallery; it is read only right after assignment to
		/// build the base64 string.
		/// </summary>
		private Plugin.Media.Abstractions.MediaFile m_MediaFile;
		/// <summary>
		/// Registration data from the caller; its ImageICBase64 is both read for display and
		/// overwritten when a new photo is taken.
		/// </summary>
		private SSObjectMLRegistration m_ObjRegister;
		/// <summary>
		/// Held as a field so Web_OnCompleted can read Successful, Status and CustomerGUID; a new
		/// wrapper replaces it on each submit.
		/// </summary>
		private Lanvitec.Mobile.MyLokasi.SSWebServiceMLRegisterCustomerInfo m_Web;

        public frmMLCustomerRegisterImage(SSObjectMLRegistration ObjRegister) : base()
		{
			InitializeComponent();

			m_ObjRegister = ObjRegister;
		}

        protected override void OnAppearing()
        {
			base.OnAppearing();
			// Runs on every appearance, so an image already stored on the registration object is
			// shown when the page opens or returns.
			LoadUploadedPhoto();
        }

        private void cmdCancel_Clicked(object sender, EventArgs e)
		{
			Navigation.PopAsync();
		}

		private void cmdSubmit_Clicked(object sender, EventArgs e)
		{
			RegisterCustomer();
		}

		private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            GetPhoto();
        }

        private void cmdTakePhoto_Clicked(object sender, EventArgs e)
        {
            GetPhoto();
        }

		private void LoadUploadedPhoto()
		{
			// An empty or whitespace-only string means no photo yet, and the current image is left
			// as it is.
			if(m_ObjRegister.ImageICBase64.Trim().Length <= 0)
			{
				return;
			}

			byte[] imageByteArray = Convert.FromBase64String(m_ObjRegister.ImageICBase64);
			// The factory lambda opens a new stream on each read of the source.
			imgIC.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(imageByteArray));
		}

		private async void GetPhoto()
        {
            // Choosing Cancel or dismissing the sheet matches neither label below, so nothing
            // happens.
            string strAction = await DisplayActionSheet("Identiy Card Image", LanguageController.Cancel, null, "Take Photo", "From Gallery");

            try
            {
                if (string.Compare(strAction, @"Take Photo", true) == 0)
                {
                    // TakePhoto and FromGallery are async void and have their own try/catch,
                    // because their exceptions would not reach the catch here.
                    TakePhoto();
                }
                
                if (string.Compare(strAction, @"From Gallery", true) == 0)
                {
                    FromGallery();
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Image", ex.Message, LanguageController.OK);
            }
        }

        private async void TakePhoto()
        {
            try
            {
                await Plugin.Media.CrossMedia.Current.Initialize();

                // The camera checks are valid only after Initialize has completed.
                if (!Plugin.Media.CrossMedia.Current.IsCameraAvailable || !Plugin.Media.CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert(LanguageController.Signup, "Camera is not supported on this device.", LanguageController.OK);
                    return;
                }

                Plugin.Media.Abstractions.MediaFile file = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    SaveToAlbum = true,
                    CustomPhotoSize = 50,
                    CompressionQuality = 50,
					PhotoSize = Plugin.Media.Abstractions.PhotoSize.Large,
					DefaultCamera = Plugin.Media.Abstractions.CameraDevice.Front
                });

                m_MediaFile = file;
                m_ObjRegister.ImageICBase64 = SSImaging.GetStreamByMedia(m_MediaFile);
                // Redraws at once from the new base64 string rather than waiting for the next
                // appearance.
                LoadUploadedPhoto();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Image", ex.Message, LanguageController.OK);
            }
        }

        private async void FromGallery()
        {
            try
            {
                Plugin.Media.Abstractions.MediaFile file = await Plugin.Media.CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions
                {
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium,
                    CompressionQuality = 100
                });

                m_MediaFile = file;
                m_ObjRegister.ImageICBase64 = SSImaging.GetStreamByMedia(m_MediaFile);
                LoadUploadedPhoto();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Image", ex.Message, LanguageController.OK);
            }
        }

        private string GetDefaultImage()
		{
			return "ic_card";
		}

		private void RegisterCustomer()
		{
			m_Web = new Lanvitec.Mobile.MyLokasi.SSWebServiceMLRegisterCustomerInfo(m_ObjRegister);
			// Handlers are attached before Start so that neither event is missed.
			m_Web.OnCompleted += Web_OnCompleted;
			m_Web.OnStarted += Web_OnStarted;
			m_Web.Start();
		}

		private void Web_OnStarted()
		{
			ProgressDialog.ShowDialog("Please wait..");
		}

		private void Web_OnCompleted()
		{
			// The dialog is hidden before either outcome is handled.
			ProgressDialog.Hide();

			if (m_Web.Successful == false)
			{
				DisplayAlert("Registration", m_Web.Status, LanguageController.OK);
				return;
			}

			string strCustomerGUID = m_Web.CustomerGUID;

			// This page stays on the navigation stack beneath the QR page.
			Navigation.PushAsync(new frmMLCustomerQRDisplay(strCustomerGUID));
		}
	}
}
