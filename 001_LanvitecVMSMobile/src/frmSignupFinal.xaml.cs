/*
 * Shows a summary of a registration collected earlier, together with its document images, and then
 * runs two web exchanges: first requesting an OTP, then submitting the registration with that OTP.
 * The constructor stores the registration and builds the summary. Request OTP starts
 * SSWebServiceRequestOTP and a countdown that keeps the button disabled; when the request
 * succeeds, the confirm button is shown and the returned OTPID is saved. Confirm checks the code,
 * asks the user to confirm, writes the code into the registration and starts
 * SSWebServiceRegisterDealer. Both services report start and completion through handlers that show
 * and hide a progress dialog.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace Lanvitec.VMS.Mobile
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class frmSignupFinal : SSContentPage
  {
    /// <summary>
    /// OTPID and OTP are written into this object before it is passed to the register service.
    /// </summary>
    SSObjectRegistration m_ObjRegistration;
    SSWebServiceRegisterDealer m_web;

    /// <summary>
    /// A new instance is created on each tap, and the completion handler reads Successful, Message
    /// and OTPID from the latest one.
    /// </summary>
    SSWebServiceRequestOTP m_OTP;

    protected override bool IsLoginPage => true;

    public frmSignupFinal(SSObjectRegistration objectRegistration)
    {
      InitializeComponent();

      m_ObjRegistration = objectRegistration;
      Init();
    }

    private void Init()
    {
      LoadInfo();
    }

    /// <summary>
    /// Seconds left in the countdown; each tap resets it to 60.
    /// </summary>
    int m_IntCounter;
    private void CmdRequestOTP_Clicked(object sender, EventArgs e)
    {
      m_OTP = new SSWebServiceRequestOTP();
      m_OTP.OnCompleted += new SSWebServiceModule.Complete(OTP_OnCompleted);
      m_OTP.OnStarted += new SSWebServiceModule.Started(OTP_OnStarted);
      m_OTP.Start();

      // Disabled at once so the button cannot be tapped again until the timer below re-enables it.
      cmdRequestOTP.IsEnabled = false;
      cmdRequestOTP.BackgroundColor = Color.DarkGray;

      m_IntCounter = 60;
      // Fires every second and shows 60 down to 1, decrementing each time; on the 61st tick the
      // count is 0, so it restores the button and returns false to stop the timer.
      Device.StartTimer(new TimeSpan(0,0,0,1), () =>
      {
        if (m_IntCounter > 0)
        {
          cmdRequestOTP.Text = "Wait " + m_IntCounter.ToString() + " seconds";
          m_IntCounter--;
          return true;
        }
        else
        {
          cmdRequestOTP.Text = "Request OTP";
          cmdRequestOTP.IsEnabled = true;
          cmdRequestOTP.BackgroundColor = Color.DarkRed;
          return false;
        }
      });
    }

    private async void CmdConfirm_Clicked(object sender, EventArgs e)
    {
      // Only the trimmed length is checked, not whether the characters are digits.
      if (txtOTP.Text == null || txtOTP.Text.Trim().Length != 6)
      {
        await DisplayAlert(LanguageController.Signup,"Please enter 6 digits OTP code from SMS.", LanguageController.OK);        
        return;
      }

      // Returns true for "Yes"; "No" leaves the page unchanged.
      if (!await DisplayAlert(LanguageController.Signup, "Are you sure the information correct", "Yes", "No"))
      {
        return;
      }

      m_ObjRegistration.OTP = txtOTP.Text.Trim();
      m_web = new SSWebServiceRegisterDealer(m_ObjRegistration);
      m_web.OnStarted += new SSWebServiceModule.Started(web_OnStarted);
      m_web.OnCompleted += new SSWebServiceModule.Complete(web_OnCompleted);
      m_web.Start();

    }

    void OTP_OnStarted()
    {
      ProgressDialog.ShowDialog("Getting OTP");
    }

    void OTP_OnCompleted()
    {
      ProgressDialog.Hide();

      // On failure the confirm button is not revealed.
      if (!m_OTP.Successful)
      {
        DisplayAlert(LanguageController.Signup, m_OTP.Message, LanguageController.OK);
        return;
      }

      // OTPID ties the code entered later to this request.
      cmdConfirm.IsVisible = true;
      m_ObjRegistration.OTPID = m_OTP.OTPID;
      DisplayAlert(LanguageController.Signup, "OTP will be sent out as SMS to " + m_ObjRegistration.Number, LanguageController.OK);
    }


    void web_OnStarted()
    {
      ProgressDialog.ShowDialog("Please wait..");
    }

    void web_OnCompleted()
    {
      ProgressDialog.Hide();
      if (!m_web.Successful)
      {
        // This failure reads Status, while the OTP handler reads Message.
        DisplayAlert(LanguageController.Signup, m_web.Status, LanguageController.OK);
        return;
      }

      DisplayAlert(LanguageController.Signup, "Successful. You will receive a SMS when your registration is confirmed.", LanguageController.OK);
      // The alert is not awaited, so the modal page is popped without waiting for OK.
      Navigation.PopModalAsync();
    }


    private void LoadInfo()
    {
      lblName.Text = m_ObjRegistration.Name;
      // An empty IntroducerGUID shows the fixed "Sample Agency" text instead of a name.
      lblIntroducer.Text = m_ObjRegistration.IntroducerGUID.Length > 0 ? m_ObjRegistration.IntroducerName : "Sample Agency";
      lblNumbers.Text = m_ObjRegistration.Number;

      // FromStream takes a factory, so GetStream runs when the image loads rather than here.
      Image imgIC = new Image()
      {
        Source = ImageSource.FromStream(() => m_ObjRegistration.ICImage.GetStream()),
      };


      Label lblIC = new Label()
      {
        FontSize = 15,
        Text = m_ObjRegistration.BusinessType == SSObjectRegistration.RegistrationType.Personal ? "IC" : "SSM",
      };

      layoutInfo.Children.Add(lblIC);
      layoutInfo.Children.Add(imgIC);

      Image imgSelfie = new Image()
      {
        Source = ImageSource.FromStream(() => m_ObjRegistration.SelfieWithICImage.GetStream()),
      };

      Label lblSelfie = new Label()
      {
        FontSize = 15,
        Text = "Selfie"
      };

      layoutInfo.Children.Add(lblSelfie);
      layoutInfo.Children.Add(imgSelfie);

      // The Borang A and D images are optional and added only when present, while the IC, selfie
      // and utility images are always added, each placed after its caption.
      if (m_ObjRegistration.BorangAImage != null)
      {
        Image imgBorangA = new Image()
        {
          Source = ImageSource.FromStream(() => m_ObjRegistration.BorangAImage.GetStream()),
        };

        Label lblBorangA = new Label()
        {
          FontSize = 15,
          Text = "Borang A"
        };

        layoutInfo.Children.Add(lblBorangA);
        layoutInfo.Children.Add(imgBorangA);
      }

      if (m_ObjRegistration.BorangDImage != null)
      {
        Image imgBorangD = new Image()
        {
          Source = ImageSource.FromStream(() => m_ObjRegistration.BorangDImage.GetStream()),
        };

        Label lblBorangD = new Label()
        {
          FontSize = 15,
          Text = "Borang D",
        };

        layoutInfo.Children.Add(lblBorangD);
        layoutInfo.Children.Add(imgBorangD);
      }

      Image imgUtility = new Image()
      {
        Source = ImageSource.FromStream(() => m_ObjRegistration.UtilityImage.GetStream()),
      };

      Label lblUtility = new Label()
      {
        FontSize = 15,
        Text = "Utility Bill",
      };
      layoutInfo.Children.Add(lblUtility);
      layoutInfo.Children.Add(imgUtility);
    }    
  }
}
