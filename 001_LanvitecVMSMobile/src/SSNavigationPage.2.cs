/*
 * Navigation helpers that trim a stack back to a target page. RemovePageToPage deletes the pages
 * between pageTo and the top, and PopModalPageToPage pops modals until predicate accepts one.
 * Errors are written to the console and not rethrown.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public static class SSNavigationPage
    {
        public static void RemovePageToPage(INavigation navigation, SSContentPage pageTo)
        {
            try
            {
                List<Page> lstPage = new List<Page>();
                // Starts below the visible top page so that page is kept. Example: with stack
                // A,B,C,D and pageTo B, only C is removed. If pageTo is absent, every page under
                // the top is removed.
                for (int i = navigation.NavigationStack.Count - 2; i >= 0; i--)
                {
                    Page p = navigation.NavigationStack[i];
                    if (p == pageTo) { break; }
                    lstPage.Add(p);
                }
                lstPage.Reverse();
                foreach (Page p in lstPage)
                {
                    navigation.RemovePage(p);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("navigation Error : " + e.Message);
            }
        }
        public static void PopModalPageToPage(this INavigation navigation, Func<Page, bool> predicate)
        {
            try
            {
                for (int i = navigation.ModalStack.Count - 1; i >= 0; i--)
                {
                    Page p = navigation.ModalStack[i];
                    if (predicate.Invoke(p)) { break; }
                    navigation.PopModalAsync();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("navigation Error : " + e.Message);
            }
        }
    }
}
