// Stand-in for the PanCardView library's CardsView (not served here): only the members this app
// calls.
using System;
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace PanCardView
{
    /// <summary>
    /// Shows one item of ItemsSource at a time, built from ItemTemplate. With a slide show
    /// duration set it moves to the next item every that many milliseconds, and after the last
    /// item back to the first when IsCyclical.
    /// </summary>
    public class CardsView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(CardsView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((CardsView)bindable).OnItemsSourceChanged((IList)oldValue, (IList)newValue));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create("ItemTemplate", typeof(DataTemplate), typeof(CardsView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((CardsView)bindable).ShowCurrent());

        public static readonly BindableProperty IsCyclicalProperty =
            BindableProperty.Create("IsCyclical", typeof(bool), typeof(CardsView), false);

        /// <summary>
        /// Whether moving on by itself is animated; there is no animation here.
        /// </summary>
        public static readonly BindableProperty IsAutoNavigatingAnimationEnabledProperty =
            BindableProperty.Create("IsAutoNavigatingAnimationEnabled", typeof(bool), typeof(CardsView), true);

        /// <summary>
        /// Milliseconds between automatic moves to the next item; 0 turns the slide show off.
        /// </summary>
        public static readonly BindableProperty SlideShowDurationProperty =
            BindableProperty.Create("SlideShowDuration", typeof(int), typeof(CardsView), 0,
                propertyChanged: (bindable, oldValue, newValue) => ((CardsView)bindable).StartSlideShow((int)newValue));

        private int m_Index = 0;
        private int m_SlideShowRun = 0;

        public IList ItemsSource
        {
            get { return (IList)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        private void OnItemsSourceChanged(IList oldItems, IList newItems)
        {
            INotifyCollectionChanged oldObservable = oldItems as INotifyCollectionChanged;
            if (oldObservable != null)
            {
                oldObservable.CollectionChanged -= Items_CollectionChanged;
            }
            INotifyCollectionChanged newObservable = newItems as INotifyCollectionChanged;
            if (newObservable != null)
            {
                newObservable.CollectionChanged += Items_CollectionChanged;
            }

            m_Index = 0;
            ShowCurrent();
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ShowCurrent();
        }

        private void ShowCurrent()
        {
            IList items = ItemsSource;
            DataTemplate template = (DataTemplate)GetValue(ItemTemplateProperty);

            if (items == null || items.Count == 0 || template == null)
            {
                m_Index = 0;
                Content = null;
                return;
            }

            if (m_Index >= items.Count)
            {
                m_Index = items.Count - 1;
            }

            object item = items[m_Index];
            DataTemplateSelector selector = template as DataTemplateSelector;
            if (selector != null)
            {
                template = selector.SelectTemplate(item, this);
            }

            object content = template.CreateContent();
            ViewCell cell = content as ViewCell;
            View view = cell != null ? cell.View : content as View;
            if (view != null)
            {
                view.BindingContext = item;
            }
            Content = view;
        }

        private void StartSlideShow(int duration)
        {
            // A new run makes the timer of any earlier run stop at its next tick.
            m_SlideShowRun++;
            if (duration <= 0)
            {
                return;
            }

            int run = m_SlideShowRun;
            Device.StartTimer(TimeSpan.FromMilliseconds(duration), () =>
            {
                if (run != m_SlideShowRun)
                {
                    return false;
                }
                MoveNext();
                return true;
            });
        }

        private void MoveNext()
        {
            IList items = ItemsSource;
            if (items == null || items.Count <= 1)
            {
                return;
            }

            if (m_Index + 1 < items.Count)
            {
                m_Index++;
            }
            else if ((bool)GetValue(IsCyclicalProperty))
            {
                m_Index = 0;
            }
            else
            {
                return;
            }
            ShowCurrent();
        }
    }
}
