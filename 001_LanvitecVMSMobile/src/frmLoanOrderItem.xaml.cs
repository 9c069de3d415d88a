/*
 * Shows a modal page listing each media requirement of a loan order with its captured images, lets
 * the user open an upload page for a new or existing image, and submits the order through a web
 * service. OnAppearing rebuilds the whole list every time, so returning from an upload modal
 * refreshes the counts and thumbnails. Submitting asks for confirmation, creates the service,
 * hooks its started and completed events, then starts it; the completed handler hides progress and
 * either reports the status or closes the page.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;





using Plugin.Media;


using Xamarin.Essentials;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class frmLoanOrderItem : SSContentPage
    {
        /// <summary>
        /// The order supplied by the caller; this same instance is handed to every upload page, so
        /// their changes appear when the list is rebuilt.
        /// </summary>
        private SSObjectLoanOrder m_Order;

        /// <summary>
        /// Kept in a field so Web_OnCompleted can read Successful and Status from the request that
        /// was started.
        /// </summary>
        private SSWebServiceSubmitLoanBravalor m_Web;
        public frmLoanOrderItem(SSObjectLoanOrder order)
        {
            InitializeComponent();

            m_Order = order;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on each appearance, including the return from a pushed upload modal, so the
            // rows reflect the current MediaList.
            BuildList();
        }

        private async void cmdBottom_OnCancel(object sender, EventArgs e)
        {
            if (await DisplayAlert(Title, "Are you sure you want to cancel?", LanguageController.OK, LanguageController.Cancel))
            {
                await Navigation.PopModalAsync();
            }
        }

        private async void cmdBottom_OnSubmit(object sender, EventArgs e)
        {
            if (await DisplayAlert(Title, "Are you sure you want to submit?", LanguageController.OK, LanguageController.Cancel))
            {
                SubmitOrder();
            }
        }

        #region "List Items"
        private void BuildList()
        {
            // Clearing first keeps rows from piling up, since every appearance calls this again.
            pnlRecord.Children.Clear();

            for (int fnLoop = 0; fnLoop < m_Order.MediaList.Count; fnLoop++)
                BuildItem(m_Order.MediaList[fnLoop]);
        }

        /// <summary>
        /// Adds one row to pnlRecord: a status icon, the title, the image count, an optional
        /// horizontal thumbnail strip and an upload link.
        /// </summary>
        private void BuildItem(SSObjectLoanOrderMedia ordermedia)
        {
            StackLayout pnl = new StackLayout();
            pnl.Orientation = StackOrientation.Horizontal;
            pnl.Padding = new Thickness(10);

            SSImage icon = new SSImage();
            icon.VerticalOptions = LayoutOptions.StartAndExpand;
            icon.Margin = new Thickness(0, 10, 0, 0);
            icon.WidthRequest = 30;
            // Picks the icon from MediaCount: a count of 0 shows the in-progress image, a count of
            // 2 shows the other one.
            icon.Source = ordermedia.MediaCount > 0 ? "paymentsuccess" : "status_inprogress2021";
            pnl.Children.Add(icon);

            StackLayout pnlLeft = new StackLayout();
            pnlLeft.Spacing = 0;
            pnlLeft.Padding = new Thickness(20, 0, 20, 0);
            pnl.Children.Add(pnlLeft);

            Label lbltitle = new Label();
            lbltitle.TextColor = Color.DarkBlue;
            lbltitle.FontSize = 20;
            lbltitle.Text = ordermedia.Title;
            pnlLeft.Children.Add(lbltitle);

            Label lblcount = new Label();
            lblcount.TextColor = Color.DarkRed;
            lblcount.FontSize = 15;
            lblcount.Text = "Images : " + ordermedia.MediaCount.ToString();
            pnlLeft.Children.Add(lblcount);

            // The thumbnail strip depends on MediaContents, while the icon and count label depend
            // on MediaCount.
            if (ordermedia.MediaContents.Count > 0)
            {
                ScrollView scroll = new ScrollView();
                scroll.Orientation = ScrollOrientation.Horizontal;
                pnlLeft.Children.Add(scroll);

                StackLayout pnlMediaList = new StackLayout();
                pnlMediaList.Orientation = StackOrientation.Horizontal;
                scroll.Content = pnlMediaList;

                for (int fnLoop = 0; fnLoop < ordermedia.MediaContents.Count; fnLoop++)
                {
                    SSImage img = new SSImage();
                    img.WidthRequest = 60;
                    img.HeightRequest = 100;
                    img.Source = ordermedia.MediaContents[fnLoop].Image;
                    // The tag carries the media file so the tap handler can read it back from the
                    // tapped image.
                    img.Tag = ordermedia.MediaContents[fnLoop];
                    pnlMediaList.Children.Add(img);

                    TapGestureRecognizer tap = new TapGestureRecognizer();
                    tap.Tapped += (s, e) =>
                    {
                        SSMediaFile file = (SSMediaFile)(((SSImage)s).Tag);

                        // Passing the existing file opens the upload page on that image, whereas
                        // UploadTap_Tapped passes null to add a new one.
                        frmLoanFormUpload frmupload = new frmLoanFormUpload(m_Order, ordermedia, file);
                        Navigation.PushModalAsync(frmupload);
                    };
                    img.GestureRecognizers.Add(tap);
                }
            }

            SSLabel lblupload = new SSLabel();
            lblupload.TextColor = Color.Blue;
            lblupload.FontSize = 16;
            lblupload.Text = "Upload image here";
            // The tag lets the one shared handler, UploadTap_Tapped, tell which media entry was
            // tapped.
            lblupload.Tag = ordermedia;
            pnlLeft.Children.Add(lblupload);

            TapGestureRecognizer taptap = new TapGestureRecognizer();
            taptap.Tapped += UploadTap_Tapped;
            lblupload.GestureRecognizers.Add(taptap);

            pnlRecord.Children.Add(pnl);
        }

        private void UploadTap_Tapped(object sender, EventArgs e)
        {
            SSObjectLoanOrderMedia media = (SSObjectLoanOrderMedia)(((SSLabel)sender).Tag);

            if (media != null)
            {
                var page = new frmLoanFormUpload(m_Order, media, null);
                Navigation.PushModalAsync(page);
            }
        }
        #endregion

        private void SubmitOrder()
        {
            // A new service object is made for each submission; its handlers are attached before
            // Start so the started event is caught.
            m_Web = new SSWebServiceSubmitLoanBravalor("", "");

            m_Web.OnStarted += Web_OnStarted;
            m_Web.OnCompleted += Web_OnCompleted;

            m_Web.Start();
        }

        private void Web_OnStarted()
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }

        /// <summary>
        /// Closes the dialog opened in Web_OnStarted; on failure it shows Status and stays on the
        /// page, on success it confirms and closes the modal.
        /// </summary>
        private void Web_OnCompleted()
        {
            ProgressDialog.Hide();

            if (!m_Web.Successful)
            {
                DisplayAlert(Title, m_Web.Status, LanguageController.OK);
            }
            else
            {
                DisplayAlert(Title, "Successful Submitted", LanguageController.OK);

                Navigation.PopModalAsync();
            }
        }
    }
}
