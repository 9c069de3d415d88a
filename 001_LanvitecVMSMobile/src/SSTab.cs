/*
 * Horizontally scrolling tab strip built on a one-row Grid, with one equal-width star column per
 * tab and a HOME tab first. Each item raises its OnTap, and SSTab relays that through its own
 * OnTap. The items subscribe to that event too, so every tab except the tapped one hides its
 * underline. TapHome selects the home item from code.
 */
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    /// <summary>
    /// Tab callback carrying the tapped item's value string.
    /// </summary>
    public delegate void DelegateTabOnTap(string StrValue);
    public class SSTab : Xamarin.Forms.ScrollView
    {
        Xamarin.Forms.Grid m_Grid = new Xamarin.Forms.Grid();
        /// <summary>
        /// Next free column index; each added tab takes it and then increments it, so tabs appear
        /// left to right in call order.
        /// </summary>
        int m_IntCount = 0;
        public event DelegateTabOnTap OnTap;

        public SSTab() : base()
        {
            Init();
        }
        void Init()
        {
            this.HeightRequest = 40;
            this.BackgroundColor = Xamarin.Forms.Color.Yellow;
            this.Padding = 0;

            this.Orientation = ScrollOrientation.Horizontal;
            this.Content = m_Grid;

            m_Grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });

            AddHomeTab();
        }
        void AddHomeTab()
        {
            AddColumnDefinition();
            SSTabItemHome Item = new SSTabItemHome(this, "HOME", "HOME");
            Item.OnTap += Item_OnTap;
            m_Grid.Children.Add(Item, m_IntCount, 0);
            m_IntCount++;
        }
        public void AddTab(string StrName, string StrValue)
        {
            AddColumnDefinition();
            SSTabItem Item = new SSTabItem(this, StrName, StrValue);
            Item.OnTap += Item_OnTap;
            m_Grid.Children.Add(Item, m_IntCount, 0);
            m_IntCount++;
        }

        private void Item_OnTap(string StrValue)
        {
            // Items subscribe to this event while they are being constructed, so it already has
            // handlers before any tap. The relay both informs outside listeners and deselects the
            // other tabs.
            OnTap(StrValue);
        }

        void AddColumnDefinition()
        {
            m_Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        }
        public void TapHome()
        {
            // Stops at the first child whose IsHome is true; ItemOnTap underlines it and raises
            // the event just as a real tap would.
            foreach (var v in m_Grid.Children)
            {
                var oTabItem = (SSTabItem)v;
                if (oTabItem.IsHome)
                {
                    oTabItem.ItemOnTap();
                    break;
                }
            }
        }

    }
}
