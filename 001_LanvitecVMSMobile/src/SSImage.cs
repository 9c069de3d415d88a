/*
 * Image that carries three string bindable properties and opens Hyperlink in the platform launcher
 * when tapped. Assigning Hyperlink, directly or through the change callback that reassigns it,
 * adds a tap recognizer the first time only. A tap passes a non-blank Hyperlink to
 * Xamarin.Essentials Launcher. AdvertisementType, OperatorType and Tag are only stored here for
 * other code to read, and each string getter returns an empty string when the stored value is
 * null.
 */
using Lanvitec.Security;
using System;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSImage : Xamarin.Forms.Image
    {
        #region IBindableProperty
        public static readonly BindableProperty HyperlinkProperty =
            BindableProperty.Create("Hyperlink", typeof(string), typeof(SSImage), null, propertyChanged: HyperlinkPropertyChanged);
        /// <summary>
        /// Reassigning through the CLR setter is what lets a bound value reach EnableTapEvent;
        /// SetValue with an unchanged value raises no further change, so the callback does not
        /// recurse.
        /// </summary>
        private static void HyperlinkPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var s = ((SSImage)bindable);
            s.Hyperlink = newValue?.ToString();
        }
        public string Hyperlink
        {
            get
            {
                try
                {
                    // An unset property holds null, so ToString throws and the catch turns that
                    // into an empty string.
                    return GetValue(HyperlinkProperty).ToString();
                }
                catch { }
                return "";
            }
            set
            {
                // Each assignment, including one made through a binding, also makes sure the tap
                // recognizer is added.
                SetValue(HyperlinkProperty, value);
                // Add Action
                EnableTapEvent();
            }
        }

        public static readonly BindableProperty AdvertisementTypeProperty =
            BindableProperty.Create("AdvertisementType", typeof(string), typeof(SSImage), null, propertyChanged: AdvertisementTypePropertyChanged);
        /// <summary>
        /// Same pattern as the Hyperlink callback, but this setter does nothing beyond storing, so
        /// the reassignment just writes the same value again.
        /// </summary>
        private static void AdvertisementTypePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var s = ((SSImage)bindable);
            s.AdvertisementType = newValue?.ToString();
        }
        public string AdvertisementType
        {
            get
            {
                try
                {
                    return GetValue(AdvertisementTypeProperty).ToString();
                }
                catch { }
                return "";
            }
            set
            {
                SetValue(AdvertisementTypeProperty, value);
            }
        }
        public static readonly BindableProperty OperatorTypeProperty =
            BindableProperty.Create("OperatorType", typeof(string), typeof(SSImage), null, propertyChanged: OperatorTypePropertyChanged);
        private static void OperatorTypePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var s = ((SSImage)bindable);
            s.OperatorType = newValue?.ToString();
        }
        public string OperatorType
        {
            get
            {
                try
                {
                    return GetValue(OperatorTypeProperty).ToString();
                }
                catch { }
                return "";
            }
            set
            {
                SetValue(OperatorTypeProperty, value);
            }
        }
        public object Tag { get; set; }
        #endregion
        public SSImage() : base()
        {

        }

        /// <summary>
        /// Per-instance flag that stays true once set; clearing Hyperlink later leaves the
        /// recognizer attached, and Tap_Tapped then ignores taps.
        /// </summary>
        private bool m_IsTapEnabled;
        /// <summary>
        /// Adds one tap recognizer on the first call only, and it opens Hyperlink.
        /// </summary>
        private void EnableTapEvent()
        {
            if (m_IsTapEnabled) { return; }
            m_IsTapEnabled = true;
            var singleTap = new TapGestureRecognizer();
            singleTap.Tapped += Tap_Tapped;
            GestureRecognizers.Add(singleTap);
        }

        private void Tap_Tapped(object sender, EventArgs e)
        {
            // Blank or whitespace-only links, including the empty string from an unset property,
            // are ignored.
            if (this.Hyperlink.Trim().Length <= 0) { return; }
            Launcher.OpenAsync(this.Hyperlink);
        }
    }
}
