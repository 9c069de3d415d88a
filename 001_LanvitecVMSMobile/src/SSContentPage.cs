/*
 * A base page for the app's screens. Construction registers the page as SSGlobal.ContentPage, sets
 * a white background, binds a new SSLanguageController and applies optional iOS top padding. Each
 * appearance runs the platform hook and resets IsSubmitted. On a non-login page with an empty
 * SSGlobal.Token, it pops the modal and stops there. Otherwise the first appearance adds hidden
 * progress and announcement dialogs to the content before OnAppeared runs. Disappearing raises
 * OnFormClosing.
 */
using System;

using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
	public abstract class SSContentPage : ContentPage
	{
        protected SSLanguageController LanguageController;

        protected viewProgressDialog ProgressDialog = new viewProgressDialog();
        public viewAnnoucement AnnoucementDialog = new viewAnnoucement();

        protected virtual bool IsLoginPage
		{
			get
			{
				return false;
			}
		}

        protected virtual bool IsModalPage
        {
            get
            {
                return false;
            }
        }

        protected virtual bool IsTopPaddingRequiredPage
        {
            get
            {
                return false;
            }
        }

        public bool IsSubmitted = false;
		bool m_AppearedOnce = false;

        protected bool FormAppeared = false;

		public delegate void FormClosing();
		public event FormClosing OnFormClosing;


		public SSContentPage() : base()
		{
			// Each new page overwrites this shared reference, so it points at the most recently
			// constructed page.
			SSGlobal.ContentPage = this;
			this.Init();
		}

		private void Init()
		{
			this.BackgroundColor = Color.White;
		    this.LanguageController = new SSLanguageController();
            this.BindingContext = this.LanguageController;

			this.AdjustScreenPadding();
			this.InitEvent();

		}

		protected override void OnAppearing()
		{
			this.InitByDevice();

			this.IsSubmitted = false;
			this.FormAppeared = true;
			base.OnAppearing();

			if (!this.IsLoginPage)
			{
			    // An empty token pops the modal in both branches and returns before
			    // OnAppearingOnce and OnAppeared, so the setup hooks of subclasses are skipped.
			    if (SSGlobal.Token.Length <= 0)
			    {
                    if (!IsModalPage)
			            this.Navigation.PopModalAsync();
			        else
                        this.Navigation.PopModalAsync();

			        return;
                }
			}

			// The flag confines dialog creation to the first appearance. Running it again would
			// add duplicate dialog children to the layout.
			if (!this.m_AppearedOnce)
			{
				this.m_AppearedOnce = true;
				this.OnAppearingOnce();
			}

			this.OnAppeared();
		}

		protected virtual void OnAppearingOnce()
		{
			this.AddDialogs();
		}

		protected virtual void OnAppeared()
		{
		}

		protected override void OnDisappearing()
		{
			this.FormAppeared = false;
			base.OnDisappearing();

			// The null check covers pages with no subscriber to OnFormClosing.
			if (OnFormClosing != null)
			{
				this.OnFormClosing();
			}
		}

		private void SSContentPage_SizeChanged(object sender, EventArgs e)
		{
		}

		private void InitByDevice()
		{
			if (SSSetting.ThisDevice == DeviceType.Android)
			{
				this.InitAndroid();
			}

			if (SSSetting.ThisDevice == DeviceType.iOS)
			{
				this.InitIOS();
			}
		}
		protected virtual void InitAndroid()
		{
		}

		protected virtual void InitIOS()
		{
		}

		private void InitEvent()
		{
			this.SizeChanged += SSContentPage_SizeChanged;
		}

		private void AdjustScreenPadding()
		{
			if (Device.RuntimePlatform == Device.iOS && this.IsTopPaddingRequiredPage == true)
			{
				// Only iOS pages whose subclass overrides IsTopPaddingRequiredPage to true get 30
				// units of top padding.
				this.Padding = new Thickness(0, 30, 0, 0);
			}
		}

		private void AddDialogs()
		{
			this.AddDialog(this.ProgressDialog);
            this.AddDialog(this.AnnoucementDialog);
        }

		/// <summary>
		/// Content must be an AbsoluteLayout; otherwise the cast fails and the dialog stays off the
		/// page, so showing it does nothing.
		/// </summary>
		private void AddDialog(ContentView view)
		{
			try
			{
				// Each dialog starts hidden and is stretched over the whole layout with
				// proportional bounds 0,0,1,1.
				view.IsVisible = false;
				((AbsoluteLayout)this.Content).Children.Add(view);

				AbsoluteLayout.SetLayoutBounds(view, new Rectangle(0, 0, 1, 1));
				AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.All);
			}
			catch (Exception)
			{
			}
		}

		protected double ScreenWidth
		{
			get
			{
				// This is the width of the application's main page, which can differ from this
				// page's own Width.
				return Application.Current.MainPage.Width;
			}
		}
	}
}
