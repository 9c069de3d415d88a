// Stand-in for Mono.Android's Android.Views, Android.Widget (EditText, Toast) and Android.Text:
// views hold their properties but draw nothing; a toast is printed and recorded (Host.Toasts).
using Android.Content;
using Android.Graphics.Drawables;
using AndroidHost;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; private set; }

        public Drawable Background { get; set; }

        /// <summary>
        /// Always 0 in this stub, whatever padding is set, unlike Android, which returns the view's
        /// padding in pixels.
        /// </summary>
        public virtual int PaddingBottom
        {
            get { return 0; }
        }

        public virtual int PaddingEnd
        {
            get { return 0; }
        }

        protected virtual int BottomPaddingOffset
        {
            get { return 0; }
        }
    }

    public abstract class ViewGroup : View
    {
        protected ViewGroup(Context context) : base(context)
        {
        }
    }
}

namespace Android.Text
{
    public static class TextUtils
    {
        public enum TruncateAt
        {
            Start,
            Middle,
            End,
            Marquee
        }
    }
}

namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
        public TextView(Context context) : base(context)
        {
        }

        public int Lines { get; private set; }

        public bool SingleLine { get; private set; }

        public Android.Text.TextUtils.TruncateAt? Ellipsize { get; set; }

        public void SetLines(int lines)
        {
            Lines = lines;
        }

        public void SetSingleLine(bool singleLine)
        {
            SingleLine = singleLine;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public sealed class Toast : Java.Lang.Object
    {
        private Toast(string text, ToastLength duration)
        {
            Text = text;
            Duration = duration;
        }

        public string Text { get; private set; }

        public ToastLength Duration { get; private set; }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text, duration);
        }

        public void Show()
        {
            Host.RecordToast(Text);
        }
    }
}
