/*
 * Shows a six-dot PIN indicator over a text entry. Each text change raises OnTextChanged, then
 * redraws the dots so that, for N characters, the first N are selected. Focus is removed once six
 * or more characters are entered. Tapping the dot panel or calling Focus sends input to the entry,
 * and PIN reads its text, with null read as empty.
 */
using Lanvitec.VMS.Mobile;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    public delegate void DelegateTextChanged();

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class viewPIN : ContentView
    {
        public event DelegateTextChanged OnTextChanged;
        bool m_IsPasswordEntered = false;

        public string Caption
        {
            set
            {
                lblCaption.Text = value;
            }
        }

        public string PIN
        {
            get
            {
                return txtPassword.Text ?? "";
            }
            set
            {
                txtPassword.Text = "";
            }
        }

        public viewPIN()
        {
            InitializeComponent();
        }

        private void DotPanel_Tapped(object sender, EventArgs e)
        {
            txtPassword.Focus();
        }

        private void txtPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Handlers run after the entry's text has already changed, so reading PIN from a
            // handler gives the new value.
            _OnTextChanged();
            var PIN = txtPassword.Text;
            ValidatePINIcon(PIN.Length);
            if (PIN.Length >= 6)
            {
                txtPassword.Unfocus();
            }
        }

        /// <summary>
        /// Dots are redrawn in order; with a length of 3, dots 1–3 get "dot_select" and dots 4–6
        /// get "dot_deselect".
        /// </summary>
        public void ValidatePINIcon(int IntLength)
        {
            imgDot1.Source = GetSourceName(1, IntLength);
            imgDot2.Source = GetSourceName(2, IntLength);
            imgDot3.Source = GetSourceName(3, IntLength);
            imgDot4.Source = GetSourceName(4, IntLength);
            imgDot5.Source = GetSourceName(5, IntLength);
            imgDot6.Source = GetSourceName(6, IntLength);
        }

        private string GetSourceName(int IntSourceID, int IntLength)
        {
            // A length of 0 leaves every dot deselected, and any length of 6 or more selects all
            // six.
            if (IntSourceID <= IntLength)
            {
                return "dot_select";
            }
            else
            {
                return "dot_deselect";
            }
        }

        public void Focus()
        {
            txtPassword.Focus();
        }

        private void _OnTextChanged()
        {
            if(OnTextChanged != null)
            {
                OnTextChanged();
            }
        }

    }
}
