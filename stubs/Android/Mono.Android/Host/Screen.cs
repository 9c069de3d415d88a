// Part of the stand-in Android host (no Android counterpart): the user's eyes and fingers on the
// page shown. Tap lands where a finger on a name, toolbar item or visible text would land; Pick
// chooses a picker item or a list row; Show reads out the texts the page shows.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AndroidHost
{
    public static partial class Host
    {
        /// <summary>
        /// Taps, on the page shown, the element with this x:Name, else the toolbar item with this
        /// Name or text, else the visible element showing this text, else a row's action with this
        /// text, else the image showing this file (an icon without a name or text, or a picture
        /// downloaded from an address ending with it).
        /// </summary>
        public static void Tap(string name)
        {
            Tap(Find<object>(name) ?? FindToolbarItem(name) ?? Visible(CurrentPage).FirstOrDefault(e => TextOf(e) == name) ?? (Element)FindRowAction(name)
                ?? Visible(CurrentPage).OfType<Image>().FirstOrDefault(i => i.Source is FileImageSource && ((FileImageSource)i.Source).File == name
                    || i.Source is UriImageSource && ((UriImageSource)i.Source).Uri.AbsolutePath.EndsWith("/" + name)), name);
        }

        /// <summary>
        /// Taps an element as a finger on it would: the nearest element from it up with a click or
        /// tap handler (a button, a single-tap gesture, a list row) gets it, or a view with a tap
        /// gesture laid over it in the same grid cell; a toolbar item is activated.
        /// </summary>
        public static void Tap(object target, string name = null)
        {
            if (target is ISwipeItem)
            {
                ((ISwipeItem)target).OnInvoked();
                return;
            }
            if (target is MenuItem)
            {
                ((IMenuItemController)target).Activate();
                return;
            }
            for (Element Hit = target as Element; Hit != null; Hit = Hit.Parent)
            {
                Grid Cell = Hit.Parent as Grid;
                Hit = (Cell == null ? null : Cell.Children.Skip(Cell.Children.IndexOf((View)Hit) + 1).LastOrDefault(v => v.IsVisible && !v.InputTransparent
                    && Grid.GetRow(v) == Grid.GetRow(Hit) && Grid.GetColumn(v) == Grid.GetColumn(Hit) && SingleTap(v) != null)) ?? Hit;
                TapGestureRecognizer Gesture = Hit is View ? SingleTap((View)Hit) : null;
                if (Hit is IButtonController)
                {
                    ((IButtonController)Hit).SendClicked();
                    return;
                }
                if (Gesture != null)
                {
                    Gesture.SendTapped((View)Hit);
                    return;
                }
                if (Hit is Cell && Hit.Parent is ListView)
                {
                    TapRow((ListView)Hit.Parent, (Cell)Hit);
                    return;
                }
            }
            throw new InvalidOperationException("Nothing to tap named " + (name ?? target?.ToString()) + " on " + CurrentPage);
        }

        private static TapGestureRecognizer SingleTap(View view)
        {
            return view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault(g => g.NumberOfTapsRequired == 1);
        }

        /// <summary>Selects item index of the named Picker, or taps row index of the named list.</summary>
        public static void Pick(string name, int index)
        {
            object Target = Find<object>(name);
            if (Target is Picker)
            {
                ((Picker)Target).SelectedIndex = index;
            }
            else if (Target is ListView)
            {
                TapRow((ListView)Target, Rows((ListView)Target).Where(r => !r.Value).ElementAt(index).Key);
            }
            else
            {
                throw new InvalidOperationException("No Picker or ListView named " + name + " on " + CurrentPage);
            }
        }

        /// <summary>The texts the page shown shows, one line per element or list row.</summary>
        public static List<string> Show()
        {
            List<string> Lines = new List<string>();
            Page Shown = CurrentPage;
            if (Shown == null)
            {
                return Lines;
            }
            Lines.Add("[" + Shown.GetType().Name + "] " + Shown.Title);
            foreach (Element Item in Visible(Shown, false))
            {
                string Line = ShowLine(Item);
                if (!string.IsNullOrWhiteSpace(Line))
                {
                    Lines.Add("  " + Line);
                }
            }
            IEnumerable<ToolbarItem> Toolbar = GetShownChain().SelectMany(p => p.ToolbarItems);
            if (Toolbar.Any())
            {
                Lines.Add("  toolbar: " + string.Join(", ", Toolbar.Select(t => string.IsNullOrEmpty(t.Text) ? t.Name : t.Text)));
            }
            return Lines;
        }

        private static string ShowLine(Element item)
        {
            string Name = string.IsNullOrEmpty(item.StyleId) ? "" : item.StyleId + ": ";
            if (item is Picker)
            {
                Picker Choice = (Picker)item;
                return Name + (Choice.SelectedIndex < 0 ? "(" + Choice.Title + ")" : Choice.Items[Choice.SelectedIndex]) + " of " + Choice.Items.Count;
            }
            if (item is DatePicker)
            {
                return Name + "[" + ((DatePicker)item).Date.ToString("yyyy-MM-dd") + "]";
            }
            if (item is InputView || item is Switch || item is CheckBox)
            {
                string Value = item is Switch ? (((Switch)item).IsToggled ? "on" : "off") : item is CheckBox ? (((CheckBox)item).IsChecked ? "on" : "off") : ((InputView)item).Text;
                return Name + "[" + Value + "]";
            }
            if (item is ListView)
            {
                // Reading the rows is scrolling them into view: each appears, as a renderer reports.
                foreach (KeyValuePair<Cell, bool> Shown in Rows((ListView)item).ToList())
                {
                    ((ListView)item).SendCellAppearing(Shown.Key);
                }
                int Row = 0;
                return Name + Rows((ListView)item).Aggregate("rows", (Text, r) => Text + "\n    " + (r.Value ? "" : Row++ + ": ")
                    + string.Join(" | ", new[] { r.Key }.Concat(Visible(r.Key)).Select(TextOf).Where(t => !string.IsNullOrWhiteSpace(t))));
            }
            if (item is Button)
            {
                return "(" + ((Button)item).Text + ")";
            }
            return TextOf(item);
        }

        private static string TextOf(Element item)
        {
            if (item is Label)
            {
                Label Text = (Label)item;
                return Text.FormattedText != null ? Text.FormattedText.ToString() : Text.Text;
            }
            if (item is Button)
            {
                return ((Button)item).Text;
            }
            if (item is TextCell)
            {
                return (((TextCell)item).Text + " " + ((TextCell)item).Detail).Trim();
            }
            return null;
        }

        /// <summary>The visible elements under root, in page order, with or without the lists' rows.</summary>
        private static IEnumerable<Element> Visible(Element root, bool intoRows = true)
        {
            if (root == null)
            {
                yield break;
            }
            foreach (Element Child in ((IElementController)root).LogicalChildren)
            {
                if (Child is VisualElement && !((VisualElement)Child).IsVisible)
                {
                    continue;
                }
                yield return Child;
                IEnumerable<Element> Inner = Child is ItemsView ? ItemViews((ItemsView)Child).SelectMany(v => new[] { v }.Concat(Visible(v, intoRows))) : !(Child is ListView) ? Visible(Child, intoRows) : !intoRows ? Enumerable.Empty<Element>() : Rows((ListView)Child).SelectMany(r => new[] { r.Key }.Concat(Visible(r.Key)));
                foreach (Element Descendant in Inner)
                {
                    yield return Descendant;
                }
            }
        }

        /// <summary>The cells of a list as its renderer would make them; Value is true for a group header.</summary>
        private static IEnumerable<KeyValuePair<Cell, bool>> Rows(ListView list)
        {
            ITemplatedItemsList<Cell> Items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (int i = 0; i < Items.Count; i++)
            {
                if (!list.IsGroupingEnabled)
                {
                    yield return new KeyValuePair<Cell, bool>(Items[i], false);
                    continue;
                }
                yield return new KeyValuePair<Cell, bool>(Items[i], true);
                ITemplatedItemsList<Cell> Group = Items.GetGroup(i);
                for (int j = 0; j < Group.Count; j++)
                {
                    yield return new KeyValuePair<Cell, bool>(Group[j], false);
                }
            }
        }

        private static void TapRow(ListView list, Cell row)
        {
            ITemplatedItemsList<Cell> Items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (!list.IsGroupingEnabled)
            {
                list.NotifyRowTapped(Items.GetGlobalIndexOfItem(row.BindingContext), row);
                return;
            }
            Tuple<int, int> Place = Items.GetGroupAndIndexOfItem(row.BindingContext);
            list.NotifyRowTapped(Place.Item1, Place.Item2, row);
        }

        /// <summary>
        /// The long-press (context) or swipe action with this text of the first list row that
        /// offers it, as a finger holding or swiping that row reaches it.
        /// </summary>
        private static MenuItem FindRowAction(string name)
        {
            return Visible(CurrentPage).OfType<Cell>().SelectMany(c => c.ContextActions.Concat(c is ViewCell && ((ViewCell)c).View is SwipeView
                ? new[] { ((SwipeView)((ViewCell)c).View).LeftItems, ((SwipeView)((ViewCell)c).View).RightItems }.SelectMany(i => i.OfType<MenuItem>())
                : Enumerable.Empty<MenuItem>())).FirstOrDefault(m => m.Text == name && !(m is SwipeItem && !((SwipeItem)m).IsVisible));
        }

        private static ToolbarItem FindToolbarItem(string name)
        {
            return GetShownChain().SelectMany(p => p.ToolbarItems).FirstOrDefault(t => t.Name == name || t.Text == name);
        }
    }
}
