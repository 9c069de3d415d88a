/*
 * Lets the user capture or pick photos for one media slot of a loan order and manage the photos
 * attached to that slot. The constructor stores the order, the slot and an optional preselected
 * file, and Init, run on every appearance, resolves the slot and refreshes the title, preview and
 * thumbnails. Camera or gallery results are held in m_MediaFile, then wrapped into m_SSMediaFile
 * and appended to the slot by SaveImageFile. Tapping a thumbnail makes that file the current
 * m_SSMediaFile, which the delete handler then removes from the slot.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmLoanFormUpload : SSContentPage
    {
        /// <summary>
        /// Raw result of the last camera or gallery request in this session. It is cleared each
        /// time the photo action sheet opens, and ValidateInput checks it.
        /// </summary>
        object m_MediaFile;
        /// <summary>
        /// The file shown in the preview and targeted by delete. It is set by the constructor, a
        /// new capture or a thumbnail tap.
        /// </summary>
        SSMediaFile m_SSMediaFile;

        SSObjectLoanOrder m_LoanOrder;
        SSObjectLoanOrderMedia m_OrderMedia;

		public frmLoanFormUpload(SSObjectLoanOrder order, SSObjectLoanOrderMedia mediaorder, SSMediaFile mediaFile = null)
		{
			InitializeComponent();

            m_LoanOrder = order;
            m_OrderMedia = mediaorder;

            if (mediaFile != null)
            {
                m_SSMediaFile = mediaFile; 
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            Init();
        }
        async void CmdPhoto_Clicked(object sender, EventArgs e)
        {
            m_MediaFile = null;

            // Only "Take Photo" and "From Gallery" are handled. "File Manager" and Cancel fall
            // through with nothing done.
            string action = await DisplayActionSheet("Self Photo", LanguageController.Cancel, null, "Take Photo", "From Gallery", "File Manager");

            try
            {
                if (string.Compare(action, "Take Photo", true) == 0)
                {
                    // TakePhoto and FromGallery run without being awaited, so each one catches and
                    // reports its own errors.
                    TakePhoto();
                }
                else if (string.Compare(action, "From Gallery", true) == 0)
                {
                    FromGallery();
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("ok", ex.Message, "OK");
            }
        }
        async void cmdDelete_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert(Title, "Are you sure?", LanguageController.OK, LanguageController.Cancel))
            {
                m_OrderMedia.MediaContents.Remove(m_SSMediaFile);
            }

            // Thumbnails are rebuilt even when the user declines. The preview then falls back to
            // the newest remaining file, or to the sample image once the slot is empty.
            BuildItem();

            if (m_OrderMedia.MediaContents.Count > 0)
            {
                imgImage.Source = m_OrderMedia.MediaContents[m_OrderMedia.MediaContents.Count - 1].Image;
            }
            else
            {
                imgImage.Source = GetDefaultImage();
            }
        }
        void CmdNext_Clicked(object sender, EventArgs e)
        {
            // Only a photo taken or picked since the action sheet last opened passes here. A file
            // passed in through the constructor or selected by tapping a thumbnail does not count.
            if (!ValidateInput()) return;

            Navigation.PopModalAsync();
        }
        void viewSubmitCancel_OnCancel(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }
        void Init()
        {
            // With no slot given, the first slot in MediaList that has no contents yet is used.
            if (m_OrderMedia == null)
            {
                for (int i = 0; i < m_LoanOrder.MediaList.Count; i++)
                {
                    if (m_LoanOrder.MediaList[i].MediaContents.Count <= 0)
                    {
                        m_OrderMedia = m_LoanOrder.MediaList[i];
                        break;
                    }
                }
            }

            viewTop.Title = "Upload " + m_OrderMedia.Title;
            lblTitle.Text = "Please snap/upload a photo of your " + m_OrderMedia.Title;

            // A preselected file wins over the slot's sample image for the initial preview.
            imgImage.Source = m_SSMediaFile != null ? m_SSMediaFile.Image : m_OrderMedia.SampleImage;

            BuildItem();
        }
        async void TakePhoto()
        {
            try
            {
                await CrossMedia.Current.Initialize();

                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert(LanguageController.Signup, "Camera is not supported on this device.", LanguageController.OK);
                    return;
                }

                var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    SaveToAlbum = true,
                    CompressionQuality = 100,
                    PhotoSize = PhotoSize.Full,
                    DefaultCamera = m_OrderMedia.CameraOption
                });

                // A cancelled capture yields null, so SaveImageFile shows the sample image instead
                // of adding anything.
                m_MediaFile = file;

                SaveImageFile();
            }
            catch (Exception ex)
            {
                await DisplayAlert("ok", ex.Message, "OK");
            }
        }
        async void FromGallery()
        {
            try
            {
                var file = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions { });

                m_MediaFile = file;

                SaveImageFile();
            }
            catch (Exception ex)
            {
                await DisplayAlert("ok", ex.Message, "OK");
            }
        }
        void FromPicker()
        {
            SaveImageFile();
        }
        string GetDefaultImage()
        {
            return m_OrderMedia.SampleImage;
        }
        void SaveImageFile()
        {
            // Null here means nothing was captured or picked, so only the default image is
            // restored.
            if (m_MediaFile != null)
            {
                ProgressDialog.ShowDialog("Loading image");

                // Only a MediaFile is wrapped into a new SSMediaFile before it is added to the
                // slot.
                if (m_MediaFile is MediaFile)
                {
                    m_SSMediaFile = new SSMediaFile((MediaFile)m_MediaFile);
                }

                // AddMedia places the file into MediaContents, which BuildItem and the delete
                // handler read.
                m_OrderMedia.AddMedia(m_SSMediaFile);

                imgImage.Source = m_SSMediaFile.Image;

                BuildItem();

                // The progress dialog is closed only after the thumbnails have been rebuilt.
                ProgressDialog.Hide();
            }
            else
            {
                imgImage.Source = GetDefaultImage();
            }
        }
        bool ValidateInput()
        {
            if (m_MediaFile == null)
            {
                DisplayAlert(m_OrderMedia.Title, "Please take the photo before move to next step.", LanguageController.OK);

                return false;
            }

            return true;
        }
        /// <summary>
        /// Uses == against the last entry of MediaList to tell whether this slot is the final one.
        /// </summary>
        bool IsLastMedia()
        {
            return m_LoanOrder.MediaList[m_LoanOrder.MediaList.Count - 1] == m_OrderMedia;
        }
        void BuildItem()
        {
            // Clearing first keeps the thumbnails in step with MediaContents on every call.
            // IsVisible is only ever turned on here, so an empty slot leaves the panel shown but
            // empty.
            pnlImage.Children.Clear();

            if (m_OrderMedia.MediaContents.Count > 0)
            {
                pnlImage.IsVisible = true;

                for (int i = 0; i < m_OrderMedia.MediaContents.Count; i++)
                {
                    var image = new SSImage();
                    // Tag carries the SSMediaFile so Image_Tapped can recover which file the
                    // thumbnail belongs to.
                    image.Tag = m_OrderMedia.MediaContents[i];
                    image.WidthRequest = 60;
                    image.HeightRequest = 100;
                    image.Source = m_OrderMedia.MediaContents[i].Image;
                  

                    pnlImage.Children.Add(image);

                    // Each thumbnail gets its own tap recognizer, and all of them share the
                    // Image_Tapped handler.
                    var tapper = new TapGestureRecognizer();
                    tapper.Tapped += Image_Tapped;

                    image.GestureRecognizers.Add(tapper);
                }
            }
        }
        void Image_Tapped(object sender, EventArgs e)
        {
            m_SSMediaFile = (SSMediaFile)((SSImage)sender).Tag;

            imgImage.Source = m_SSMediaFile.Image;

            // The delete button is revealed only after a thumbnail is chosen, so delete has a
            // selected file to remove.
            cmdDelete.IsVisible = true;
        }        
    }
}
