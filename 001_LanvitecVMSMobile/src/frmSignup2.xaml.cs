/*
 * One page class serves every image-upload step of a signup, with the step passed to its
 * constructor. Init uses that step to set the title and the preview, showing either the image
 * already stored in the shared registration object or a sample picture. The Photo button takes a
 * camera shot or picks a gallery image, shows it, and writes it into the registration field that
 * matches the step. Next checks that this field is filled and then pushes a new frmSignup2 for the
 * following step, passing the same registration object along. The chain runs IC, Selfie, then
 * Utility for Personal, or Borang A, Borang D and Utility for Business, and ends at
 * frmSignupFinal.
 */
using System;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmSignup2 : SSContentPage
    {
        /// <summary>
        /// The last image taken or picked on this page. It is null until then, or after a cancelled
        /// capture, and SaveImageFile copies it into the registration.
        /// </summary>
        MediaFile m_MediaFile;
        /// <summary>
        /// Every page in the chain holds this same instance, so an image saved on one step is still
        /// there for later steps, for back navigation and for frmSignupFinal.
        /// </summary>
        SSObjectRegistration m_ObjRegistration;
        /// <summary>
        /// Fixed for the life of the page. It decides the title, the sample image, which
        /// registration field is read and written, and which page comes next.
        /// </summary>
        SSObjectRegistration.RegistrationStep m_Step;

        protected override bool IsLoginPage
        {
            get
            {
                return true;
            }
        }


        public frmSignup2(SSObjectRegistration ObjRegistration, SSObjectRegistration.RegistrationStep step)
        {
            this.m_Step = step;
            InitializeComponent();
            this.m_ObjRegistration = ObjRegistration;

            // Runs after InitializeComponent and after both fields are set, because the step
            // helpers write lblTitle and imgImage and read m_ObjRegistration.
            Init();
        }
        #region Button Event
        async void CmdPhoto_Clicked(System.Object sender, System.EventArgs e)
        {
            // Cancelling or dismissing the sheet gives a value that matches neither option, so
            // nothing further happens.
            string action = await DisplayActionSheet("Self Photo",LanguageController.Cancel,null, "Take Photo", "From Gallery");
            try
            {
                // The true argument makes the match case-insensitive.
                if (string.Compare(action,"Take Photo",true) == 0)
                {
                    // TakePhoto and FromGallery are async void and not awaited, so their
                    // exceptions never reach this catch; each has its own.
                    TakePhoto();
                }
                else if (string.Compare(action,"From Gallery",true) == 0)
                {
                    FromGallery();        
                }
                        
            }
            catch (Exception ex)
            {
                await this.DisplayAlert("ok", ex.Message, "OK");
            }
        }

        void CmdNext_Clicked(System.Object sender, System.EventArgs e)
        {
            // On failure ValidateInput has already shown an alert, and the page stays on the
            // current step.
            if (!ValidateInput())
            {
                return;
            }

            // m_Step never changes and the two Selfie branches need different BusinessType values,
            // so at most one of these pushes runs per tap.
            if (this.m_Step == SSObjectRegistration.RegistrationStep.ICImage)
            {
                // PushAsync is not awaited, so the handler returns before the new page appears.
                Navigation.PushAsync(new frmSignup2(this.m_ObjRegistration,SSObjectRegistration.RegistrationStep.SelfieImage));
            }

            if (this.m_Step == SSObjectRegistration.RegistrationStep.SelfieImage && this.m_ObjRegistration.BusinessType == SSObjectRegistration.RegistrationType.Personal)
            {
                Navigation.PushAsync(new frmSignup2(this.m_ObjRegistration,SSObjectRegistration.RegistrationStep.UtilityImage));
            }

            if (this.m_Step == SSObjectRegistration.RegistrationStep.SelfieImage && this.m_ObjRegistration.BusinessType == SSObjectRegistration.RegistrationType.Business)
            {
                Navigation.PushAsync(new frmSignup2(this.m_ObjRegistration,SSObjectRegistration.RegistrationStep.BorangAImage));
            }

            if (this.m_Step == SSObjectRegistration.RegistrationStep.BorangAImage)
            {
                Navigation.PushAsync(new frmSignup2(this.m_ObjRegistration,SSObjectRegistration.RegistrationStep.BorangDImage));
            }

            if (this.m_Step == SSObjectRegistration.RegistrationStep.BorangDImage)
            {
                Navigation.PushAsync(new frmSignup2(this.m_ObjRegistration,SSObjectRegistration.RegistrationStep.UtilityImage));
            }

            if (this.m_Step == SSObjectRegistration.RegistrationStep.UtilityImage)
            {
                Navigation.PushAsync(new frmSignupFinal(this.m_ObjRegistration));
            }

        }
        #endregion

        #region Method
        /// <summary>
        /// Sends each step to its own setup helper; a step with no helper keeps the title and image
        /// defined in XAML.
        /// </summary>
        private void Init()
        {
            if (this.m_Step == SSObjectRegistration.RegistrationStep.ICImage)
            {
                InitIC();
            }

            if (this.m_Step == SSObjectRegistration.RegistrationStep.SelfieImage)
            {
                InitSelfie();
            }

            if (this.m_Step == SSObjectRegistration.RegistrationStep.UtilityImage)
            {
                InitUtility();
            }

            if (this.m_Step == SSObjectRegistration.RegistrationStep.BorangAImage )
            {
                InitBorangA();
            }

            if (this.m_Step == SSObjectRegistration.RegistrationStep.BorangDImage)
            {
                InitBorangD();
            }
        }
        private void InitIC()
        {
            // Business registrations are asked for an SSM form here, but the image is still stored
            // in the ICImage field.
            if (this.m_ObjRegistration.BusinessType == SSObjectRegistration.RegistrationType.Personal)
            {
                this.lblTitle.Text = "Please upload a photo of your Identity Card";
            }
            else
            {
                this.lblTitle.Text = "Please upload a photo of your SSM Form";
            }

            if (this.m_ObjRegistration.ICImage != null)
            {
                // The lambda delays GetStream until the image control loads, so the preview reads
                // the stored MediaFile on demand.
                this.imgImage.Source = ImageSource.FromStream(() => { return this.m_ObjRegistration.ICImage.GetStream(); });
            }
            else
            {
                // No image stored yet for this step, so the sample picture for the step is shown.
                this.imgImage.Source = GetDefaultImage();
            }
        }

        private void InitSelfie()
        {
            this.lblTitle.Text = "Please upload a photo of your Selfie holding your IC";

            if (this.m_ObjRegistration.SelfieWithICImage != null)
            {
                this.imgImage.Source = ImageSource.FromStream(() => { return this.m_ObjRegistration.SelfieWithICImage.GetStream(); });
            }
            else
            {
                this.imgImage.Source = GetDefaultImage();
            }
        }

        private void InitUtility()
        {
            this.lblTitle.Text = "Please upload a photo of your (Utility Bill/Credit Card Statement/Bank Statement) having the same address with your IC to prove your identity";

            if (this.m_ObjRegistration.UtilityImage != null)
            {
                this.imgImage.Source = ImageSource.FromStream(() => { return this.m_ObjRegistration.UtilityImage.GetStream(); });
            }
            else
            {
                this.imgImage.Source = GetDefaultImage();
            }
        }

        private void InitBorangA()
        {
            this.lblTitle.Text = "Please upload a photo of your Borang A";

            if (this.m_ObjRegistration.BorangAImage != null)
            {
                this.imgImage.Source = ImageSource.FromStream(() => { return this.m_ObjRegistration.BorangAImage.GetStream(); });
            }
            else
            {
                this.imgImage.Source = GetDefaultImage();
            }
        }
        private void InitBorangD()
        {
            this.lblTitle.Text = "Please upload a photo of your Borang D";

            if (this.m_ObjRegistration.BorangDImage != null)
            {
                this.imgImage.Source = ImageSource.FromStream(() => { return this.m_ObjRegistration.BorangDImage.GetStream(); });
            }
            else
            {
                this.imgImage.Source = GetDefaultImage();
            }
        }

        /// <summary>
        /// Passes only when the registration field for the current step is non-null; a step not
        /// listed here always passes. The alert is not awaited, so false is returned at once.
        /// </summary>
        private Boolean ValidateInput()
        {
            if ((this.m_Step == SSObjectRegistration.RegistrationStep.ICImage && this.m_ObjRegistration.ICImage == null) ||
                (this.m_Step == SSObjectRegistration.RegistrationStep.SelfieImage && this.m_ObjRegistration.SelfieWithICImage == null) ||
                (this.m_Step == SSObjectRegistration.RegistrationStep.UtilityImage && this.m_ObjRegistration.UtilityImage == null) ||
                (this.m_Step == SSObjectRegistration.RegistrationStep.BorangAImage && this.m_ObjRegistration.BorangAImage == null) ||
                (this.m_Step == SSObjectRegistration.RegistrationStep.BorangDImage && this.m_ObjRegistration.BorangDImage == null))
            {
                DisplayAlert(LanguageController.Signup, "Please take the photo before move to next step.", LanguageController.OK);
                return false;
            }
            return true;
        }
        private async void TakePhoto()
        {
            try
            {
                // Stops with an alert when the device has no camera or cannot take photos, without
                // changing the preview or the registration.
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await this.DisplayAlert(LanguageController.Signup, "Camera is not supported on this device.", LanguageController.OK);
                    return;
                }


                // Opens the front camera by default, keeps a copy in the device album, and asks
                // for a compressed large photo.
                MediaFile file = await CrossMedia.Current.TakePhotoAsync(
                    new StoreCameraMediaOptions
                    {
                        SaveToAlbum = true,
                        CustomPhotoSize = 50,
                        CompressionQuality = 50,
                        PhotoSize = PhotoSize.Large,
                        DefaultCamera = CameraDevice.Front
                    });

                // A cancelled capture returns null, which clears the field; the else branch then
                // shows the sample and skips SaveImageFile, so the registration keeps any image
                // saved earlier.
                this.m_MediaFile = file;


                if (m_MediaFile != null)
                {
                    this.imgImage.Source = ImageSource.FromStream(() => { return m_MediaFile.GetStream(); });
                    // Enables Next as soon as an image exists, though CmdNext_Clicked still checks
                    // the stored field through ValidateInput.
                    this.cmdNext.IsEnabled = true;
                    // Must run after m_MediaFile is set, since SaveImageFile copies that field
                    // into the registration.
                    SaveImageFile();
                }
                else
                {
                    this.imgImage.Source = GetDefaultImage();
                }
            }
            catch (Exception ex)
            {
                await this.DisplayAlert("ok", ex.Message, "OK");
            }
        }

        private async void FromGallery()
        {
            try
            {

                // Uses default picker options, so the image is not resized or compressed as the
                // camera path is.
                MediaFile file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions());

                this.m_MediaFile = file;

                if (m_MediaFile != null)
                {
                    this.imgImage.Source = ImageSource.FromStream(() => { return m_MediaFile.GetStream(); });
                    this.cmdNext.IsEnabled = true;
                    SaveImageFile();
                }
                else
                {
                    this.imgImage.Source = GetDefaultImage();
                }
            }
            catch (Exception ex)
            {
                await this.DisplayAlert("ok", ex.Message, "OK");
            }
        }



        /// <summary>
        /// Returns the bundled sample image name for the current step, and unknown.png for any
        /// other step.
        /// </summary>
        private String GetDefaultImage()
        {
            if (this.m_Step == SSObjectRegistration.RegistrationStep.ICImage)
            {
                return "ic_sample.png";
            }

            if (this.m_Step == SSObjectRegistration.RegistrationStep.SelfieImage)
            {
                return "selfie.png";
            }

            if (this.m_Step == SSObjectRegistration.RegistrationStep.UtilityImage)
            {
                return "utility.png";
            }

            if (this.m_Step == SSObjectRegistration.RegistrationStep.BorangAImage)
            {
                return "boranga.png";
            }

            if (this.m_Step == SSObjectRegistration.RegistrationStep.BorangDImage)
            {
                return "borangd.png";
            }

            return "unknown.png";
        }

        /// <summary>
        /// Writes m_MediaFile into the registration field for the current step, which ValidateInput
        /// and the Init helpers read later; any other step stores nothing.
        /// </summary>
        private void SaveImageFile()
        {
            if (this.m_Step == SSObjectRegistration.RegistrationStep.ICImage)
            {
                this.m_ObjRegistration.ICImage = this.m_MediaFile;
            }

            if (this.m_Step == SSObjectRegistration.RegistrationStep.SelfieImage)
            {
                this.m_ObjRegistration.SelfieWithICImage = this.m_MediaFile;
            }

            if (this.m_Step == SSObjectRegistration.RegistrationStep.UtilityImage)
            {
                this.m_ObjRegistration.UtilityImage = this.m_MediaFile;
            }

            if (this.m_Step == SSObjectRegistration.RegistrationStep.BorangAImage)
            {
                this.m_ObjRegistration.BorangAImage = this.m_MediaFile;
            }

            if (this.m_Step == SSObjectRegistration.RegistrationStep.BorangDImage)
            {
                this.m_ObjRegistration.BorangDImage = this.m_MediaFile;
            }
        }
        #endregion
    }
}
