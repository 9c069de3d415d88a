/*
 * Wraps a search text entry and a search image, re-raising the entry's text changes and completion
 * and the image tap as this view's own events, with this view as sender.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class viewSearchBar : ContentView
    {
        /// <summary>
        /// Raised by a tap on the search image; subscribers get this view as sender, not the
        /// gesture recognizer.
        /// </summary>
        public event EventHandler SearchButtonPressed;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler Completed;

        public string Placeholder
        {
            set
            {
            }
        }

        public Color PlaceholderColor
        {
            set
            {
            }
        }

        /// <summary>
        /// Read-only here; it always returns the inner entry's current text.
        /// </summary>
        public string Text
        {
            get
            {
                return txtSearch.Text;
            }
        }

        public viewSearchBar()
        {
            InitializeComponent();
        }

        void imgSearchTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            SearchButtonPressed?.Invoke(this, e);
        }

        void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The original event args are passed on unchanged, so subscribers still see both old
            // and new text values.
            TextChanged?.Invoke(this, e);
        }

        void txtSearch_Completed(object sender, EventArgs e)
        {
            Completed?.Invoke(this, e);
        }
    }
}
