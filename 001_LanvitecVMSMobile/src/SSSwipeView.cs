/*
 * SwipeView whose instances close each other's open items. Every view that finishes a swipe is
 * recorded in a static list shared by all instances. When any instance starts a swipe, the other
 * listed views are closed and the list is emptied. Key is a bindable string with no change
 * handling.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSSwipeView : Xamarin.Forms.SwipeView
    {
        #region Proprties
        public static readonly BindableProperty KeyProperty =
          BindableProperty.Create("Key", typeof(string), typeof(SSSwipeView), null, propertyChanged: KeyPropertyChanged);
        private static void KeyPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {        }
        public string Key
        {
            get
            {
                return GetValue(KeyProperty)?.ToString();
            }
            set
            {
                SetValue(KeyProperty, value);
            }
        }
        #endregion
        /// <summary>
        /// Filled with the sender on SwipeEnded. Starting a swipe closes every other view listed, then
        /// empties the list.
        /// </summary>
        static List<Xamarin.Forms.SwipeView> m_LstOpenedSwipeView = new List<SwipeView>();
        public SSSwipeView() : base()
        {
            // Both handlers are wired per instance, but they act on the one static list, so views
            // on different pages close each other as well.
            SwipeStarted += SSSwipeView_SwipeStarted;
            SwipeEnded += SSSwipeView_SwipeEnded;
        }

        void SSSwipeView_SwipeStarted(object sender, SwipeStartedEventArgs e)
        {
            CloseAllOpenedSwipeView();
        }

        void SSSwipeView_SwipeEnded(object sender, SwipeEndedEventArgs e)
        {
            m_LstOpenedSwipeView.Add((SwipeView)sender);
        }

        void CloseAllOpenedSwipeView()
        {
            foreach (SwipeView sv in m_LstOpenedSwipeView)
            {
                // The view being swiped is skipped so it does not close itself; it is still
                // cleared from the list and added back when its swipe ends.
                if (sv != this)
                    sv.Close(animated: true);
            }
            m_LstOpenedSwipeView.Clear();
        }
    }
}
