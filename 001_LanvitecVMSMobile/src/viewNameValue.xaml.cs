/*
 * A two-label row whose Property and Value are bindable strings. Each change handler copies the
 * new value into its label, and the Value handler also rechecks visibility. When IsHideWhenNoValue
 * is on, the whole view is hidden while Value is null or empty and shown again once it has text.
 * Both setting the flag and changing Value run that check. The other properties pass straight to
 * lblProperty or lblValue and are not bindable.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    /// <summary>
    /// One row of a detail page: the property name on the left and its value on the right.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class viewNameValue : ContentView
    {
        public static readonly BindableProperty PropertyProperty =
            BindableProperty.Create(propertyName: "Property",
            returnType: typeof(String),
            declaringType: typeof(viewNameValue),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: PropertyPropertyChanged);

        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(propertyName: "Value",
            returnType: typeof(String),
            declaringType: typeof(viewNameValue),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: ValuePropertyChanged);

        static void PropertyPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as viewNameValue).lblProperty.Text = newValue?.ToString();
        }

        static void ValuePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            viewNameValue view = bindable as viewNameValue;
            view.lblValue.Text = newValue?.ToString();
            // This runs after the label is set, so Value already returns the new text when
            // visibility is checked.
            view.HideWhenNoValue();
        }

        /// <summary>
        /// Off by default, so a row with an empty value stays visible.
        /// </summary>
        private bool m_IsHideWhenNoValue = false;

        public viewNameValue()
        {
            InitializeComponent();
        }

        public String Property
        {
            get { return (String)GetValue(PropertyProperty); }
            set { SetValue(PropertyProperty, value); }
        }

        public String Value
        {
            get { return (String)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public bool StrikeThrough
        {
            // Reads true only when strike-through is the label's sole decoration; strike-through
            // combined with underline reads false.
            get { return lblValue.TextDecorations == TextDecorations.Strikethrough; }
            // Setting false removes every decoration from the value label, underline included.
            set { lblValue.TextDecorations = value ? TextDecorations.Strikethrough : TextDecorations.None; }
        }

        public bool IsHideWhenNoValue
        {
            get { return m_IsHideWhenNoValue; }
            set
            {
                // The check runs at once, so setting the flag on a row whose value is already
                // empty hides it straight away.
                m_IsHideWhenNoValue = value;
                HideWhenNoValue();
            }
        }

        public double PropertyFontSize
        {
            get { return lblProperty.FontSize; }
            set { lblProperty.FontSize = value; }
        }

        public double ValueFontSize
        {
            get { return lblValue.FontSize; }
            set { lblValue.FontSize = value; }
        }

        public Color PropertyTextColor
        {
            get { return lblProperty.TextColor; }
            set { lblProperty.TextColor = value; }
        }

        public Color ValueTextColor
        {
            get { return lblValue.TextColor; }
            set { lblValue.TextColor = value; }
        }

        public TextAlignment PropertyHorizontalAlignment
        {
            get { return lblProperty.HorizontalTextAlignment; }
            set { lblProperty.HorizontalTextAlignment = value; }
        }

        public TextAlignment ValueHorizontalAlignment
        {
            get { return lblValue.HorizontalTextAlignment; }
            set { lblValue.HorizontalTextAlignment = value; }
        }

        /// <summary>
        /// Applies only to the value label; the property label keeps its own mode.
        /// </summary>
        public LineBreakMode LineBreakMode
        {
            get { return lblValue.LineBreakMode; }
            set { lblValue.LineBreakMode = value; }
        }

        private void HideWhenNoValue()
        {
            // When the flag is off, nothing changes. Turning it off later does not show a view it
            // already hid, because IsVisible keeps its last value.
            if (m_IsHideWhenNoValue)
                IsVisible = !String.IsNullOrEmpty(Value);
        }
    }
}
