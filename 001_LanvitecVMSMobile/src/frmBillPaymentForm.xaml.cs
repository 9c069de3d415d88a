/*
 * A Xamarin.Forms page where the user pays a bill to one payee. The constructor stores the payee,
 * then Init fills the header, labels the reference fields from the payee's customization and wires
 * the two scanner images. A scanned barcode returns through a modal ZXing page and is split into
 * fields by a parser chosen by payee code. When reference 1 loses focus, a validation-only web
 * service call sets a tick or cross icon and may show the account name. Submit runs the input
 * checks and a Yes/No confirmation, then calls the submit service, whose completion offers a
 * receipt print and moves on to the payment history; m_IsValidateOnly and the two service fields
 * carry state between starting calls and their callbacks.
 */
using System;
using System.Globalization;
using Lanvitec.Security;

using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmBillPaymentForm : SSContentPage
    {
        /// <summary>
        /// Payee whose code, customization, messages and validation flag drive the labels, input
        /// rules, barcode parsing and both service calls; set once in the constructor.
        /// </summary>
        private SSBillPayee                     m_BillPayee;
        /// <summary>
        /// Kept as a field so Bill_OnCompleted can read Successful, Status and m_Record from the
        /// call started in SubmitBillPayment; each submit replaces it.
        /// </summary>
        private SSWebServiceSubmitBillPayment   bill;
        /// <summary>
        /// Latest validation call, read by Validate_OnCompleted; each focus-loss validation
        /// replaces it.
        /// </summary>
        private SSWebServiceValidateBillPayment validate;
        /// <summary>
        /// True while a focus-loss validation is running, so its callbacks leave the submit button
        /// and progress dialog alone; cleared only at the end of Validate_OnCompleted's success
        /// branch.
        /// </summary>
        private bool                            m_IsValidateOnly;

        public frmBillPaymentForm(SSBillPayee BillPayee)
        {
            m_BillPayee = BillPayee;

            // Must run before Init, because it creates the named controls that Init writes to.
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            imgLogo.Source = (ImageSource)m_BillPayee.Image;
            lblName.Text = m_BillPayee.Name;
            lblSubName.Text = m_BillPayee.SubName;
            // The sub name is hidden when blank or whitespace; Trim needs SubName to be non-null.
            lblSubName.IsVisible = lblSubName.Text.Trim().Length > 0;

            // The special message is shown only when non-blank; otherwise the label keeps its XAML
            // visibility.
            if (m_BillPayee.SpecialMessage.Trim().Length > 0)
            {
                lblSpecialMessage.IsVisible = true;
                lblSpecialMessage.Text = m_BillPayee.SpecialMessage;
            }

            SetReferenceName();

            //Scanner1
            imgScanner1.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => { Scan_Clicked(imgScanner1, "ref1"); })
            });
            // Each image passes its own tag; the default parser fills reference 1 for "ref1" and
            // reference 2 for any other tag.
            imgScanner2.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => { Scan_Clicked(imgScanner2, "ref2"); })
            });
        }

        //---------------------
        // Events

        private async void cmdSubmit_Clicked(object sender, EventArgs e)
        {
            // ValidateInput shows its own alert, so a failed check just ends here.
            if (ValidateInput() == false) return;

            string StrMessage = m_BillPayee.SpecialMessage.Trim();
            // A special message "Fee applies" gives "Fee applies.\nAre you sure to proceed?"; a
            // blank one gives only the question.
            StrMessage += ((StrMessage.Length > 0) ? ".\n" : "");
            StrMessage += "Are you sure to proceed?";

            var action = await DisplayAlert(Title, StrMessage, "Yes", "No");
            if (action == false) return;

            SubmitBillPayment();
        }
        private void txtReference1_UnFocusing(object sender, FocusEventArgs e)
        {
            // Runs only for payees that support validation and only once something has been typed.
            if (m_BillPayee.HasValidation == false) return;
            if (txtReference1.Text.Length == 0) return;

            imgValidation.IsVisible = true;
            imgValidation.Source = (ImageSource)"logo_panda_loading";

            m_IsValidateOnly = true;
            // Validation always sends a fixed amount of 10, not the amount the user entered.
            ValidateBillPayment(new decimal(10));
        }

        private async void Scan_Clicked(object sender, String StrReference)
        {
            // check permission
            if (CheckCameraPermission() == false)
            {
                await DisplayAlert(this.Title, "You do not have the permission to use camera. Please enable in your permission setting", LanguageController.OK);
                return;
            }

            MobileBarcodeScanningOptions options = new MobileBarcodeScanningOptions();
            options.AutoRotate = false;
            options.PureBarcode = true;
            options.UseNativeScanning = true;
            options.TryHarder = true;
            options.TryInverted = true;

            // parameter are option and contentview for default view
            ZXingScannerPage scan = new ZXingScannerPage(null, null);
            // Autofocus is requested before the page is pushed.
            scan.AutoFocus();

            scan.Title = "Bill Barcode";
            scan.OnScanResult += (result) =>
            {
                // Scanning stops at the first result, so later frames do not raise this handler
                // again.
                scan.IsScanning = false;
                VMSSound.PlaySound();

                // Closing the modal and writing to the entry controls are done on the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The pop is not awaited, so the fields are filled while the scanner page is
                    // still closing.
                    Navigation.PopModalAsync();
                    PopulateScannedData(StrReference, result.Text);
                });
            };
            // Returns once the scanner page is shown; the result arrives later through
            // OnScanResult.
            await Navigation.PushModalAsync(scan, true);
        }

        private void PopulateScannedData(String StrReference, String StrBarcode)
        {
            // Payees without a specific layout get the whole barcode copied into one reference
            // box.
            switch (m_BillPayee.Code)
            {
                case "TNB":
                    PopulateScannedDataTNB(StrReference, StrBarcode);
                    break;
                case "TM":
                    PopulateScannedDataTM(StrReference, StrBarcode);
                    break;
                case "INDAH":
                    PopulateScannedDataINDAH(StrReference, StrBarcode);
                    break;
                default:
                    PopulateScannedDefault(StrReference, StrBarcode);
                    break;
            }
        }
        private void PopulateScannedDefault(String StrReference, String StrBarcode)
        {
            // Case-insensitive comparison of the tag.
            if (String.Compare(StrReference, "ref1", true) == 0) txtReference1.Text = StrBarcode;
            else txtReference2.Text = StrBarcode;
        }
        /// <summary>
        /// The TNB layout puts the billing number in the first 12 characters and the amount in
        /// cents from character 25 onward; the tapped reference tag is ignored.
        /// </summary>
        private void PopulateScannedDataTNB(String StrReference, String StrBarcode)
        {
            String StrBillingNumber = "";
            String StrAmount = "";

            //BillingNumber
            if (StrBarcode.Length >= 12) StrBillingNumber = StrBarcode.Substring(0, 12);

            //Amount
            try
            {
                if (StrBarcode.Length >= 30)
                {
                    // For a 33-character barcode whose tail is "00012345", the amount is 12345 /
                    // 100 = 123.45, shown as "123.45" in the current culture's number format.
                    StrAmount = StrBarcode.Substring(25);

                    // If this conversion throws, StrAmount still holds the raw tail, and that text
                    // goes into the amount box.
                    decimal Amount = VMSConvert.ConvertToDecimal(StrAmount);
                    Amount /= 100;
                    StrAmount = Amount.ToString("#######0.00");
                }
            }
            catch (Exception e) { }

            // Reference 1 and the amount are overwritten even when empty, for example when the
            // barcode is shorter than 12 characters.
            txtReference1.Text = StrBillingNumber;
            txtAmount.Text = StrAmount;
        }
        /// <summary>
        /// The TM layout puts the billing number in the first 13 characters and the amount from
        /// character 18 onward; unlike TNB, the amount is not divided by 100.
        /// </summary>
        private void PopulateScannedDataTM(String StrReference, String StrBarcode)
        {
            String StrBillingNumber = "";
            String StrAmount = "";

            //BillingNumber
            if (StrBarcode.Length >= 13) StrBillingNumber = StrBarcode.Substring(0, 13);

            //Amount
            try
            {
                if (StrBarcode.Length >= 25)
                {
                    StrAmount = StrBarcode.Substring(18);
                    // Invariant culture gives a '.' decimal separator whatever the device locale.
                    StrAmount = VMSConvert.ConvertToDecimal(StrAmount).ToString("#######0.00", CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e) { }

            txtReference1.Text = StrBillingNumber;
            txtAmount.Text = StrAmount;
        }
        private void PopulateScannedDataINDAH(String StrReference, String StrBarcode)
        {
            // structure:
            // CCCCCCCCRRRRRRRRRRRRRRRRRRRR
            // CCCCCCCC = Customer ID, 8 digits
            // RRRRRRRRRRRRRRRRRRRR = Reference, 20 chars

            String StrReference1 = "";
            String StrReference2 = "";

            //Reference1
            if (StrBarcode.Length >= 8) StrReference1 = StrBarcode.Substring(0, 8);

            //Reference2
            try
            {
                // A barcode of exactly 8 characters gives an empty reference 2; a shorter one
                // throws, and the catch leaves reference 2 empty.
                StrReference2 = StrBarcode.Substring(8);
            }
            catch { }

            txtReference1.Text = StrReference1;
            txtReference2.Text = StrReference2;
        }

        private Boolean CheckCameraPermission()
        {
            return SSPermission.CheckCameraPermission();
        }

        //---------------------

        private void SetReferenceName()
        {
            //Reference 1
            if (m_BillPayee.Customization.Reference1Name.Trim().Length > 0)
            {
                // The label and placeholder change only when a custom name is set; otherwise the
                // XAML defaults remain.
                lblReference1.Text = m_BillPayee.Customization.Reference1Name.Trim();
                txtReference1.Placeholder = lblReference1.Text;
            }

            //length validation
            if (m_BillPayee.Customization.Reference1Length != 20 &&
                m_BillPayee.Customization.Reference1Length > 0)
            {
                // A length hint appears for any positive length except 20, which counts as no
                // constraint here and in ValidateInputCustom. For example, a length of 10 that
                // need not be exact gives "<label> must not lesser than 10 characters".
                String S = lblReference1.Text;
                if (m_BillPayee.Customization.Reference1LengthEqual == false) S += " must not lesser than ";
                else S += " must be ";
                S = S + m_BillPayee.Customization.Reference1Length.ToString() + " characters";

                lblReference1Length.Text = S;
                lblReference1Length.IsVisible = true;
            }

            // VisiblizeReference2 writes the untrimmed name; the block below then replaces it with
            // the trimmed name when that is non-blank.
            VisiblizeReference2();
            VisiblizeReference3();
            VisiblizeReference4();

            //Reference 2
            if (m_BillPayee.Customization.Reference2Name.Trim().Length > 0)
            {
                lblReference2.Text = m_BillPayee.Customization.Reference2Name.Trim();
                txtReference2.Placeholder = lblReference2.Text;
            }
        }

        private void VisiblizeReference2()
        {
            // A field is shown only when it is both required and named; its label text and
            // placeholder are set even when it is hidden.
            Boolean blnVisible = m_BillPayee.Customization.Reference2Required &&
                                    m_BillPayee.Customization.Reference2Name.Trim().Length > 0;

            pnlReference2.IsVisible = blnVisible;
            lblReference2.IsVisible = blnVisible;
            txtReference2.IsVisible = blnVisible;

            lblReference2.Text = m_BillPayee.Customization.Reference2Name;
            txtReference2.Placeholder = lblReference2.Text;
        }
        private void VisiblizeReference3()
        {
            // Same visibility rule as reference 2.
            Boolean blnVisible = m_BillPayee.Customization.Reference3Required &&
                                    m_BillPayee.Customization.Reference3Name.Trim().Length > 0;

            pnlReference3.IsVisible = blnVisible;
            lblReference3.IsVisible = blnVisible;
            txtReference3.IsVisible = blnVisible;

            lblReference3.Text = m_BillPayee.Customization.Reference3Name;
            txtReference3.Placeholder = lblReference3.Text;
        }
        private void VisiblizeReference4()
        {
            // Same visibility rule as reference 2.
            Boolean blnVisible = m_BillPayee.Customization.Reference4Required &&
                                    m_BillPayee.Customization.Reference4Name.Trim().Length > 0;

            pnlReference4.IsVisible = blnVisible;
            lblReference4.IsVisible = blnVisible;
            txtReference4.IsVisible = blnVisible;

            lblReference4.Text = m_BillPayee.Customization.Reference4Name;
            txtReference4.Placeholder = lblReference4.Text;
        }


        /// <summary>
        /// Checks run in this order and stop at the first failure: reference 1, each required
        /// reference 2 to 4, then the amount, then the length rule, and each failure shows an alert
        /// first.
        /// </summary>
        private Boolean ValidateInput()
        {
            String StrReference1 = txtReference1.Text;
            String StrReference2 = txtReference2.Text;
            String StrReference3 = txtReference3.Text;
            String StrReference4 = txtReference4.Text;
            String StrAmount = txtAmount.Text;

            //ref1
            if (StrReference1 == null || StrReference1.Trim().Length <= 0)
            {
                DisplayAlertMessage("Please enter " + lblReference1.Text);
                return false;
            }
            //ref2
            if (m_BillPayee.Customization.Reference2Required)
            {
                if (StrReference2 == null || StrReference2.Trim().Length <= 0)
                {
                    DisplayAlertMessage("Please enter " + lblReference2.Text);
                    return false;
                }
            }
            //ref3
            if (m_BillPayee.Customization.Reference3Required)
            {
                if (StrReference3 == null || StrReference3.Trim().Length <= 0)
                {
                    DisplayAlertMessage("Please enter " + lblReference3.Text);
                    return false;
                }
            }
            if (m_BillPayee.Customization.Reference4Required)
            {
                if (StrReference4 == null || StrReference4.Trim().Length <= 0)
                {
                    DisplayAlertMessage("Please enter " + lblReference4.Text);
                    return false;
                }
            }

            //amount
            if (StrAmount == null || StrAmount.Trim().Length <= 0)
            {
                DisplayAlertMessage("Please enter amount");
                return false;
            }
            else
            {
                try
                {
                    // The converted value is thrown away; only whether the conversion throws
                    // matters.
                    VMSConvert.ConvertToDecimal(StrAmount.Trim());
                }
                catch
                {
                    DisplayAlertMessage("Enter valid amount");
                    return false;
                }
            }


            // Reached only when reference 1 is non-blank, so ValidateInputCustom can trim it
            // safely.
            return ValidateInputCustom();
        }

        private Boolean ValidateInputCustom()
        {
            String StrReference1 = txtReference1.Text.Trim();

            // A configured length of 20 skips the length rule. Otherwise, with length 12 and exact
            // matching, "12345" fails with "... must be 12 characters". A length of 0 or less
            // without exact matching lets any input pass.
            if (m_BillPayee.Customization.Reference1Length == 20) return true;

            if (m_BillPayee.Customization.Reference1LengthEqual)
            {
                if (StrReference1.Length != m_BillPayee.Customization.Reference1Length)
                {
                    DisplayAlertMessage(lblReference1.Text + " must be " + m_BillPayee.Customization.Reference1Length.ToString() + " characters");
                    return false;
                }
            }
            else
            {
                if (StrReference1.Length < m_BillPayee.Customization.Reference1Length)
                {
                    DisplayAlertMessage(lblReference1.Text + " at least " + m_BillPayee.Customization.Reference1Length.ToString() + " characters");
                    return false;
                }
            }

            return true;
        }

        //----------------

        private void ValidateBillPayment(decimal DcmAmount)
        {
            // Hides the account name from an earlier validation before the new call starts.
            lblAccountName.Text = "";
            lblAccountName.IsVisible = false;

            String StrReference1 = txtReference1.Text.Trim();
            // Only reference 1 is sent for validation; reference 2, mobile and remark go as empty
            // strings.
            String StrReference2 = "";
            String StrMobile = "";
            String StrRemark = "";

            validate = new SSWebServiceValidateBillPayment(m_BillPayee.Code, StrReference1.Trim(), StrReference2.Trim(), StrMobile,
                DcmAmount, StrRemark);
            validate.OnStarted += Validate_OnStarted;
            validate.OnCompleted += Validate_OnCompleted;
            validate.Start();
        }

        void Validate_OnStarted()
        {
            // The button and progress dialog change only for calls that were not started as
            // validation-only.
            if (m_IsValidateOnly == false) ControlRunning(true);
        }
        void Validate_OnCompleted()
        {
            if (m_IsValidateOnly == false) ControlRunning(false);

            if (validate.Successful == false)
            {
                // On failure the cross icon is set and the service status is shown.
                imgValidation.Source = (ImageSource)"xvalidated";

                DisplayAlertMessage(validate.Status);
                return;
            }
            else
            {
                imgValidation.Source = (ImageSource)"validated";

                // An account name is shown only if its trimmed text is longer than three
                // characters.
                if (validate.AccountName.Trim().Length > 3)
                {
                    lblAccountName.Text = validate.AccountName;
                    lblAccountName.IsVisible = true;
                }
            }
            m_IsValidateOnly = false;
        }

        //--------------------

        void SubmitBillPayment()
        {
            String StrReference1 = txtReference1.Text.Trim();
            // Reference 1 was checked as non-null by ValidateInput; a null reference 2 or mobile
            // becomes "".
            String StrReference2 = (txtReference2.Text == null) ? "" : txtReference2.Text.Trim();
            String StrMobile = (txtMobile.Text == null) ? "" : txtMobile.Text.Trim();
            // The amount was already checked to convert in ValidateInput.
            decimal dcmAmount = VMSConvert.ConvertToDecimal(txtAmount.Text);
            String StrRemark = txtRemark.Text;

            // Only Reference 1, Reference 2, mobile, amount and remark go to the service;
            // Reference 3 and 4 are not sent.
            bill = new SSWebServiceSubmitBillPayment(m_BillPayee.Code, StrReference1.Trim(), StrReference2.Trim(), StrMobile,
                dcmAmount, StrRemark);
            bill.OnStarted += Bill_OnStarted;
            bill.OnCompleted += Bill_OnCompleted;
            bill.Start();
        }

        void Bill_OnStarted()
        {
            ControlRunning(true);
        }
        void Bill_OnCompleted()
        {
            // The button is re-enabled and the dialog hidden before the result is handled.
            ControlRunning(false);

            if (bill.Successful == false)
            {
                DisplayAlertMessage(bill.Status);
            }
            else
            {
                // PrintBillReceipt returns at its first await, so the pop and the history push
                // below run without waiting for the print answer.
                PrintBillReceipt();

                // Pops modal pages back down to the menu page, then shows payment history on top
                // of it.
                SSNavigationPage.PopModalPageToPage(Navigation, p => p == SSGlobal.MenuPage);

                Navigation.PushModalAsync(new frmBillPaymentHistory(), true);
            }
        }
        private async void PrintBillReceipt()
        {
            var action = await DisplayAlert("Successful", "Bill payment success.\nDo you want to print the receipt?",
                LanguageController.OK, LanguageController.Cancel);
            if (action == false) return;

            try
            {
                // The receipt is built from the record the submit call returned; it must be
                // rendered before printing, and any error is shown in an alert instead of being
                // passed up.
                VMSReceiptBill br = new VMSReceiptBill(bill.m_Record);
                br.Render();
                br.Print();

            }
            catch (System.Exception ex)
            {
                await DisplayAlert("Print Receipt", ex.Message, LanguageController.OK);
            }
        }

        private void ControlRunning(Boolean running)
        {
            // The submit button stays disabled while a call runs, which blocks repeat submissions.
            cmdSubmit.IsEnabled = !running;

            if (running == true) ProgressDialog.ShowDialog(LanguageController.Loading);
            else ProgressDialog.Hide();
        }

        private void DisplayAlertMessage(String StrText)
        {
            // The alert is not awaited, so callers go on or return at once.
            DisplayAlert("Bill Payment", StrText, LanguageController.OK);
        }
    }
}
