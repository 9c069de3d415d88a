// Part of the stand-in Android host (Xamarin.Forms' Android CarouselView/CollectionView renderer):
// the views an ItemsView shows for its items, made once per item from its ItemTemplate, so that
// the user's eyes and fingers (Screen.cs) reach them as they reach a list's rows.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace AndroidHost
{
    public static partial class Host
    {
        private static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> s_ItemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();

        private static IEnumerable<View> ItemViews(ItemsView items)
        {
            if (items.ItemTemplate == null || items.ItemsSource == null)
            {
                return Enumerable.Empty<View>();
            }
            Dictionary<object, View> Made = s_ItemViews.GetOrCreateValue(items);
            return items.ItemsSource.Cast<object>().Select(Item =>
            {
                if (!Made.TryGetValue(Item, out View Shown))
                {
                    DataTemplate Template = items.ItemTemplate is DataTemplateSelector ? ((DataTemplateSelector)items.ItemTemplate).SelectTemplate(Item, items) : items.ItemTemplate;
                    Shown = (View)Template.CreateContent();
                    Shown.BindingContext = Item;
                    Shown.Parent = items;
                    Made[Item] = Shown;
                }
                return Shown;
            }).ToList();
        }
    }
}
