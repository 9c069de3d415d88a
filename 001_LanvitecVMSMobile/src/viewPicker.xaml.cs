/*
 * Wraps the picker cboPicker so callers set its items, selection, font size and display binding
 * through this view, which forwards each to the inner picker. cboPicker_SelectedIndexChanged
 * re-raises SelectedIndexChanged with this view as sender and copies the selected item's text into
 * lblPicker. Taps and Focus route focus to cboPicker, while Error and ResetBackgroundColor switch
 * the pnlMain background.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lanvitec.VMS.Mobile;
namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class viewPicker : ContentView
    {
        public event EventHandler SelectedIndexChanged;

        /// <summary>
        /// The change callback pushes each new value into cboPicker.ItemDisplayBinding, so the
        /// inner picker receives the binding only through this property.
        /// </summary>
        public static readonly BindableProperty ItemDisplayBindingProperty = BindableProperty.Create("ItemDisplayBinding", typeof(BindingBase), typeof(viewPicker), default(BindingBase), BindingMode.TwoWay, null, ItemDisplayBindingPropertyChanged);
        public object SelectedItem
        {
            get { return cboPicker.SelectedItem; }
            set
            {
                cboPicker.SelectedItem = value;

                // Calling the handler directly means subscribers and lblPicker are updated
                // whenever SelectedItem is assigned in code.
                cboPicker_SelectedIndexChanged(cboPicker, new EventArgs());
            }
        }
        public int SelectedIndex
        {
            get { return cboPicker.SelectedIndex; }
            set { cboPicker.SelectedIndex = value; }
        }
        public string Title
        {
            set { cboPicker.Title = value; }
        }
        /// <summary>
        /// Returns the same collection as Items.
        /// </summary>
        public IList<string> Item
        {
            get
            {
                return cboPicker.Items;
            }

        }

        public IList ItemsSource
        {
            set
            {
                cboPicker.ItemsSource = value;
            }
        }

        public double FontSize
        {
            get
            {
                return cboPicker.FontSize;
            }
            set
            {
                cboPicker.FontSize = value;
                // Both controls get the size so the label text matches the picker.
                this.lblPicker.FontSize = value;
            }
        }

        public BindingBase ItemDisplayBinding
        {
            get { return (BindingBase)GetValue(ItemDisplayBindingProperty); }
            set { SetValue(ItemDisplayBindingProperty, value); }
        }
        static void ItemDisplayBindingPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as viewPicker).cboPicker.ItemDisplayBinding = (BindingBase)newValue;
        }
        public SSPicker Picker
        {
            get { return this.cboPicker; }
        }


        public IList<string> Items
        {
            get
            {
                return cboPicker.Items;
            }
            // Copies entries one by one into the existing collection; a null value throws on
            // value.Count. For example, assigning ["A","B"] clears, adds both and selects index 0,
            // while an empty list adds nothing and sets no index.
            set
            {
                cboPicker.Items.Clear();
                for (int index = 0; index < value.Count; index++)
                {
                    cboPicker.Items.Add(value[index]);
                }
                if (cboPicker.Items.Count > 0)
                {
                    cboPicker.SelectedIndex = 0;
                }
            }
        }

        public viewPicker()
        {
            InitializeComponent();
        }
        private void cboPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (SelectedIndexChanged != null)
            {
                SelectedIndexChanged(this, e);
            }
            // When nothing is selected the label keeps its previous text.
            if (cboPicker.SelectedItem != null)
            {
                lblPicker.Text = cboPicker.SelectedItem.ToString();
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            cboPicker.Focus();
        }

        private void imgIcon_Tapped(object sender, EventArgs e)
        {
            cboPicker.Focus();
        }
        public void Focus()
        {
            cboPicker.Focus();
        }

        public void Error()
        {
            pnlMain.BackgroundColor = Color.Pink;
        }

        public void ResetBackgroundColor()
        {
            // Restores light blue (204, 238, 255) in place of the pink set by Error.
            pnlMain.BackgroundColor = Color.FromRgb(204, 238, 255);
        }
    }
}
