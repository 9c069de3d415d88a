/*
 * One tab cell: a single-cell Grid that stacks an underline, a bold label and a transparent tap
 * surface. They are added in that order, so the surface is drawn on top and receives the taps. A
 * tap underlines the item and raises OnTap with its value. The item also listens to the parent
 * SSTab's OnTap and hides its underline when a different value is announced. Subclasses can
 * override IsHome, AddLabel and Init.
 */
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSTabItem : Xamarin.Forms.Grid
    {
        SSTab m_ParentTab;
        Xamarin.Forms.BoxView m_Underline;
        Xamarin.Forms.Label m_Label;
        Xamarin.Forms.ContentView m_Canvas;
        string m_StrText = "";
        public event DelegateTabOnTap OnTap;
        public virtual bool IsHome
        {
            get { return false; }
        }
        string m_StrValue = "";
        public SSTabItem(SSTab tab, string StrText, string StrValue) : base()
        {
            m_ParentTab = tab;
            m_StrText = StrText;
            m_StrValue = StrValue;
            Init();
        }
        /// <summary>
        /// Runs inside the base constructor after the fields above are assigned, so an override can
        /// use m_StrText and m_StrValue but nothing a subclass constructor body sets.
        /// </summary>
        protected virtual void Init()
        {
            // This subscription is how deselection reaches every sibling; the parent's event keeps
            // a reference to each item.
            m_ParentTab.OnTap += M_ParentTab_OnTap;
            SetSize();
            AddUnderLine();
            AddLabel();
            AddCanvas();
        }

        private void M_ParentTab_OnTap(string StrValue)
        {
            // The comparison ignores case, so a tab whose value differs only in case from the
            // tapped one keeps its underline; tapping "home" leaves a tab valued "HOME" selected.
            if (string.Compare(StrValue, m_StrValue, true) == 0) { return; }
            Deselect();
        }

        void SetSize()
        {
            HeightRequest = 40;
            Margin = new Thickness(20, 0, 20, 0);
            HorizontalOptions = LayoutOptions.FillAndExpand;
            // A single star column lets the underline, label and canvas share cell 0,0.
            ColumnDefinitions.Add(new ColumnDefinition());
        }
        void AddUnderLine()
        {
            m_Underline = new BoxView();
            m_Underline.IsVisible = false;
            m_Underline.HeightRequest = 3;
            m_Underline.BackgroundColor = Color.FromRgb(255, 100, 50);
            // Aligned to the bottom of the cell and 3 units tall, so it sits beneath the centred
            // label within the 40-unit height.
            m_Underline.VerticalOptions = LayoutOptions.End;
            m_Underline.HorizontalOptions = LayoutOptions.FillAndExpand;
            Children.Add(m_Underline, 0, 0);
        }
        protected virtual void AddLabel()
        {
            m_Label = new Label();
            m_Label.Text = m_StrText;
            m_Label.FontSize = 15;
            m_Label.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center;
            m_Label.FontAttributes = Xamarin.Forms.FontAttributes.Bold;
            m_Label.HorizontalOptions = LayoutOptions.CenterAndExpand;
            m_Label.VerticalOptions = LayoutOptions.Center;
            Children.Add(m_Label, 0, 0);
        }
        void AddCanvas()
        {
            m_Canvas = new ContentView();
            m_Canvas.BackgroundColor = Xamarin.Forms.Color.Transparent;
            // Tap action
            TapGestureRecognizer g = new TapGestureRecognizer();
            g.Tapped += (s, e) =>
            {
                ItemOnTap();
            };
            m_Canvas.GestureRecognizers.Add(g);

            Children.Add(m_Canvas, 0, 0);
        }
        public void ItemOnTap()
        {
            Selected();
            // Selected runs before the event, and the parent's relay skips this item because its
            // own value matches, so it stays underlined while the others clear.
            OnTap(m_StrValue);
        }
        private void Selected()
        {
            m_Underline.IsVisible = true;
        }
        private void Deselect()
        {
            m_Underline.IsVisible = false;
        }
    }
}
