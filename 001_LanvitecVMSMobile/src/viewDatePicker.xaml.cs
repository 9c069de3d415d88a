/*
 * Wraps the date picker dpPicker in a reusable view and forwards Format and Date to it. Error and
 * ResetBackgroundColor switch the picker between a pink error tint and its normal light blue.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class viewDatePicker : ContentView
    {
        public string Format { set { dpPicker.Format = value; } }
        public DateTime Date { get { return dpPicker.Date; } set { dpPicker.Date = value; } }

        public viewDatePicker()
        {
            InitializeComponent();
        }

        public void Error()
        {
            dpPicker.BackgroundColor = Color.Pink;
            this.Focus();
        }
        /// <summary>
        /// Restores the light blue that Error replaced with pink.
        /// </summary>
        public void ResetBackgroundColor() { dpPicker.BackgroundColor = Color.FromRgb(204, 238, 255); }
    }
}
