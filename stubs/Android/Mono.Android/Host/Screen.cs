// Part of the stand-in Android host (no Android counterpart): the user's eyes and fingers on the
// page shown. Tap lands where a finger on a name, toolbar item or visible text would land; Pick
// chooses a picker item or a list row; Show reads out the texts the page shows (with what its QR
// codes hold and the names of its downloaded pictures).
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
        /// downloaded from an address ending with it), else the element with this x:Name in a list
        /// row (the first such row). NAME@N looks in list row N alone (numbered as Show numbers them).
        /// </summary>
        public static void Tap(string name)
        {
            int Row = RowOf(ref name);
            if (Row >= 0)
            {
                Tap(RowAt(Row).Select(c => FindShown(new[] { c }.Concat(Visible(c)), name)).FirstOrDefault(e => e != null), name);
                return;
            }
            Tap(Find<object>(name) ?? FindToolbarItem(name) ?? FindShown(Visible(CurrentPage), name), name);
        }

        private static Element FindShown(IEnumerable<Element> shown, string name)
        {
            List<Element> Shown = shown.ToList();
            return Shown.FirstOrDefault(e => TextOf(e) == name) ?? (Element)FindRowAction(Shown.OfType<Cell>(), name)
                ?? Shown.OfType<Image>().FirstOrDefault(i => i.Source is FileImageSource && ((FileImageSource)i.Source).File == name
                    || i.Source is UriImageSource && ((UriImageSource)i.Source).Uri.AbsolutePath.EndsWith("/" + name))
                ?? Shown.FirstOrDefault(e => e.StyleId == name);
        }

        /// <summary>
        /// The row number of NAME@N, with name cut to NAME; -1 (name kept) without one.
        /// </summary>
        private static int RowOf(ref string name)
        {
            int At = name.LastIndexOf('@');
            int Row;
            if (At <= 0 || !int.TryParse(name.Substring(At + 1), System.Globalization.NumberStyles.None, null, out Row))
            {
                return -1;
            }
            name = name.Substring(0, At);
            return Row;
        }

        /// <summary>Row index (group headings not counted) of each list on the page shown that has one.</summary>
        private static IEnumerable<Cell> RowAt(int index)
        {
            return Visible(CurrentPage).OfType<ListView>().Select(l => Rows(l).Where(r => !r.Value).Select(r => r.Key).ElementAtOrDefault(index)).Where(c => c != null);
        }

        /// <summary>Whether the element and every view holding it are visible.</summary>
        private static bool IsShown(Element element)
        {
            for (Element Up = element; Up != null; Up = Up.Parent)
            {
                if (Up is VisualElement && !((VisualElement)Up).IsVisible)
                {
                    return false;
                }
            }
            return true;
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
                if (Hit is Switch)
                {
                    ((Switch)Hit).IsToggled = !((Switch)Hit).IsToggled;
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

        /// <summary>
        /// Selects item index of the named Picker (or of the one a named view wraps), or taps row
        /// index of the named list.
        /// </summary>
        public static void Pick(string name, int index)
        {
            object Target = Find<object>(name);
            if (!(Target is ListView))
            {
                // A named view that wraps a Picker: the finger lands on its picker.
                Target = FirstPicker(Target as Element) ?? Target;
            }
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
            if (item is Image && ((Image)item).Source is StreamImageSource)
            {
                string Code = ReadQR((StreamImageSource)((Image)item).Source);
                return Code == null ? null : Name + "[QR " + Code + "]";
            }
            if (item is Image && ((Image)item).Source is UriImageSource)
            {
                return Name + "[picture " + System.IO.Path.GetFileName(((UriImageSource)((Image)item).Source).Uri.AbsolutePath) + "]";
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
        /// The long-press (context) or swipe action with this text of the first of these list rows
        /// that offers it, as a finger holding or swiping that row reaches it.
        /// </summary>
        private static MenuItem FindRowAction(IEnumerable<Cell> rows, string name)
        {
            return rows.SelectMany(c => c.ContextActions.Concat(c is ViewCell && ((ViewCell)c).View is SwipeView
                ? new[] { ((SwipeView)((ViewCell)c).View).LeftItems, ((SwipeView)((ViewCell)c).View).RightItems }.SelectMany(i => i.OfType<MenuItem>())
                : Enumerable.Empty<MenuItem>())).FirstOrDefault(m => m.Text == name && !(m is SwipeItem && !((SwipeItem)m).IsVisible));
        }

        private static Picker FirstPicker(Element element)
        {
            if (element == null || element is Picker)
            {
                return (Picker)element;
            }
            return ((IElementController)element).LogicalChildren.Select(FirstPicker).FirstOrDefault(p => p != null);
        }

        private static ToolbarItem FindToolbarItem(string name)
        {
            return GetShownChain().SelectMany(p => p.ToolbarItems).FirstOrDefault(t => t.Name == name || t.Text == name);
        }
    }
}
