/*
 * Label that remembers text assigned through its own Text property. Setting Marque true scrolls
 * the text by dropping the first character every 200 ms, and the remembered text is restored once
 * one character or less remains.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSLabel : Xamarin.Forms.Label
    {
        public object Tag { get; set; }
        public SSLabel() : base() { }
        public bool Marque
        {
            set
            {
                if (value) { MarqueItByChangeChar(); }
            }
        }

        string m_StrOriginalText = "";
        public new string Text {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                // The marquee writes through base.Text, which bypasses this setter, so
                // m_StrOriginalText keeps the full string.
                m_StrOriginalText = value;
            }
        }

        void MarqueItByTranslate()
        {
            Device.StartTimer(TimeSpan.FromMilliseconds(50), () =>
            {
                this.TranslationX -= 3;
                if (Math.Abs(this.TranslationX) > this.Width) { this.TranslationX = this.Width; }
                return true;
            });
        }
        void MarqueItByChangeChar()
        {
            Device.StartTimer(TimeSpan.FromMilliseconds(200), () =>
            {
                // Example with "abc": ticks show "bc", then "c"; the next tick restores "abc" and
                // trims it to "bc" in the same pass.
                if (Text == null || Text.Length <= 1)
                {
                    base.Text = this.m_StrOriginalText;
                }
                try
                {
                    base.Text = Text.Substring(1);
                }
                catch { }
                return true;
            });
        }
    }
}
