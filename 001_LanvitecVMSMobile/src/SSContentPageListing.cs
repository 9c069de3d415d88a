/*
 * Base page for a paged, searchable list. Pull-to-refresh clears Items and calls GetRecords. When
 * the last row appears, LastRecordRetrived asks the subclass for more. Search events pass
 * SearchText to Items.UpdateFilter. IsLoading is never set in this class, so a subclass must hold
 * it true to pause paging.
 */
using System;
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public abstract class SSContentPageListing : SSContentPage
    {
        protected SSListOfObject Items = new SSListOfObject();
        protected abstract void GetRecords();
        protected abstract void LastRecordRetrived(object obj);
        protected bool IsLoading { get; set; }
        protected virtual string SearchText { get { return ""; } }
        protected void LstRecord_Refreshing(object sender, EventArgs e)
        {
            Items.ClearAll();
            GetRecords();
        }

        protected void LstRecord_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            try
            {
                // Paging runs only when the appearing item is the current last one, no load is
                // running and the search box is empty, so a filtered list never fetches more.
                if (e.Item == Items[Items.Count - 1] && !IsLoading && SearchText.Length <= 0)
                {
                    LastRecordRetrived(e.Item);
                }
            }
            catch { }
        }
        protected void Search_Pressed(object sender, EventArgs e)
        {
            FilterListing();
        }

        protected void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Typing refilters only once the box is cleared, which restores the full list.
            if (SearchText.Length <= 0)
            {
                FilterListing();
            }
        }

        protected void searchbox_Completed(object sender, EventArgs e)
        {
            FilterListing();
        }
        protected void FilterListing()
        {
            try
            {
                Items.UpdateFilter(SearchText);
            }
            catch { }
        }
    }
}
