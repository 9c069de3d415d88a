/*
 * First sign-up step: collects a name, a primary mobile number, an optional list of extra numbers,
 * a Personal or Business registration type and an optional introducer read from a scanned QR code.
 * All of these are gathered into one SSObjectRegistration held by the page. Next validates the
 * inputs, copies them into that object and pushes frmSignup2 at the ICImage step. Back pops the
 * modal page.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Mobile;

using System.Json;
using Lanvitec.Security;
using System.Linq;
using ZXing.Net.Mobile.Forms;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmSignup1 : SSContentPage
    {
        protected override bool IsLoginPage
        {
            get
            {
                return true;
            }
        }
        private ListOfNumber m_LstNumber = new ListOfNumber();
        private string m_StrIntroducerNumber = "";
        private SSObjectRegistration m_ObjRegistration = new SSObjectRegistration();

        public frmSignup1()
        {
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            // Binds the list view to the same collection that CmdAddNumber_Clicked adds to.
            lstNumber.ItemsSource = m_LstNumber;
        }

        private void CmdPersonal_Clicked(object sender, EventArgs e)
        {
            ChangeBusinessTypeButton(SSObjectRegistration.RegistrationType.Personal);
        }

        private void CmdBusiness_Clicked(object sender, EventArgs e)
        {
            ChangeBusinessTypeButton(SSObjectRegistration.RegistrationType.Business);
        }

        private void imgQRTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Clears the previous introducer id and hides its label before scanning, so a failed
            // or cancelled scan leaves no introducer id.
            lblQRDealer.IsVisible = false;
            m_StrIntroducerNumber = "";
            ShowCamera();
        }

        private void CmdAddNumber_Clicked(object sender, EventArgs e)
        {
            if (txtNumber.Text == null)
            {
                return;
            }

            // Dashes and spaces are removed before checking and storing, e.g. "012-345 6789"
            // becomes "0123456789". Repeated numbers are not rejected.
            string StrTemp = txtNumber.Text.Trim().Replace("-", "").Replace(" ", "");

            if (ValidateNumber(StrTemp) == false)
            {
                return;
            }

            m_LstNumber.Add(new OBJ_NUMBER { Number = StrTemp });
            txtNumber.Text = "";
        }

        private void cmdNext_Clicked(object sender, EventArgs e)
        {
            if (ValidateInput() == false)
            {
                return;
            }

            m_ObjRegistration.Name = txtName.Text.Trim();
            // The primary number is stored trimmed, with any dashes and spaces kept; only the
            // validation in ValidateInput uses a stripped copy.
            m_ObjRegistration.Number = txtNumber.Text.Trim();
            m_ObjRegistration.Numbers = m_LstNumber.ToList();
            m_ObjRegistration.IntroducerGUID = m_StrIntroducerNumber;
            // The introducer name comes from the label text, which PopulateIntroducerInfo sets
            // from the second QR field.
            m_ObjRegistration.IntroducerName = lblQRDealer.Text.Trim();

            Navigation.PushAsync(new frmSignup2(m_ObjRegistration, SSObjectRegistration.RegistrationStep.ICImage));
        }

        private void cmdBack_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        /// <summary>
        /// Records the chosen type on the registration, then highlights the chosen button and greys
        /// out the other. It also sets the name prompt to match the type.
        /// </summary>
        private void ChangeBusinessTypeButton(SSObjectRegistration.RegistrationType businessType)
        {
            m_ObjRegistration.BusinessType = businessType;

            if (m_ObjRegistration.BusinessType == SSObjectRegistration.RegistrationType.Personal)
            {
                lblLabelName.Text = "Name (as per IC)";

                cmdPersonal.BackgroundColor = Color.DarkRed;
                cmdPersonal.TextColor = Color.White;
                cmdBusiness.BackgroundColor = Color.LightGray;
                cmdBusiness.TextColor = Color.Black;
            }
            else
            {
                lblLabelName.Text = "Name (as per SSM)";

                cmdBusiness.BackgroundColor = Color.DarkRed;
                cmdBusiness.TextColor = Color.White;
                cmdPersonal.BackgroundColor = Color.LightGray;
                cmdPersonal.TextColor = Color.Black;
            }
        }

        private bool ValidateInput()
        {
            if (txtName.Text == null || txtName.Text.Trim().Length <= 0)
            {
                DisplayAlert(LanguageController.Signup, "Please enter your name", LanguageController.OK);
                return false;
            }

            // Uses the same stripping as CmdAddNumber_Clicked, so "012-345 6789" passes here too.
            if (txtNumber.Text == null || ValidateNumber(txtNumber.Text.Trim().Replace("-", "").Replace(" ", "")) == false)
            {
                DisplayAlert(LanguageController.Signup, "Please enter valid mobile number", LanguageController.OK);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requires at least 10 characters, made up only of digits, '+' and '-'. A '+' is allowed
        /// only as the first character, e.g. "+60123456789" passes but "60+123456789" fails.
        /// </summary>
        private bool ValidateNumber(string StrNumber)
        {
            bool IsValid = true;

            if (StrNumber.Length < 10)
            {
                return false;
            }

            for(int i=0;i < StrNumber.Length;i ++)
            {
                if ("0123456789+-".Contains(StrNumber[i]) == false)
                {
                    IsValid = false;
                    break;
                }
            }

            // LastIndexOf gives -1 when there is no '+' and 0 for a leading one; any later '+'
            // makes the number invalid.
            if (StrNumber.LastIndexOf("+") > 0)
            {
                IsValid = false;
            }
            return IsValid;
        }

        private async void ShowCamera()
        {
            ZXingScannerPage scan = new ZXingScannerPage();
            scan.AutoFocus();
            scan.Title = "Dealer QR Code";
            scan.OnScanResult += (result) =>
            {
                // Stops scanning on the first result so that one code does not raise repeated
                // callbacks.
                scan.IsScanning = false;
                VMSSound.PlaySound();
                // Closing the scanner and updating labels are UI work, so they are sent to the
                // main thread.
                Device.BeginInvokeOnMainThread(() => {
                Navigation.PopAsync();
                    PopulateIntroducerInfo(result.Text);
                });
            };

            await Navigation.PushAsync(scan);
        }

        private void PopulateIntroducerInfo(string StrInfo)
        {
            // Expects exactly two '|'-separated fields, the introducer id and then its name, e.g.
            // "X|Y" gives id "X" and label "Y". "X|Y|Z" and strings with no '|' are rejected, and
            // no introducer id is set.
            string[] LstInfo = StrInfo.Split('|');

            if (LstInfo.Length !=2)
            {
                DisplayAlert(LanguageController.Signup, "Invalid Panda VMS QR Code", LanguageController.OK);
                return;
            }
            m_StrIntroducerNumber = LstInfo[0].Trim();
            lblQRDealer.Text = LstInfo[1].Trim();
            lblQRDealer.IsVisible = true;
        }
    }
}
