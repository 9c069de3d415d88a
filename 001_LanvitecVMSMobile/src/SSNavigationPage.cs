/*
 * Extends the Xamarin.Forms NavigationPage so each wrapped page gets the app's bar colours and,
 * optionally, a sidebar toggle and a search toolbar item; the root page is pushed as the
 * constructor's last step. The static helpers act on any INavigation. RemovePagesBetween trims
 * pages until two remain in total. PopModalPageToPage unwinds modal or pushed pages until a
 * predicate matches. The two modal helpers wrap a page in a new SSNavigationPage and push it
 * modally. GetCurrentPage returns either the bottom or the top page of the sender's stack. Pops
 * and removals are started without awaiting their tasks.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Forms;
namespace Lanvitec.VMS.Mobile
{
    public class SSNavigationPage : Xamarin.Forms.NavigationPage
    {
        public ToolbarItem ToolbarNavigationButton;
        /// <summary>
        /// Each toolbar item is added both to this page and to Root, so it shows whichever one the
        /// platform renders. BindingContext is set to Root, and Root is pushed without animation
        /// only after its toolbar items are in place.
        /// </summary>
        public SSNavigationPage(Page Root, bool IsHamburger = false, bool IsSearchControl = false, string Title = "", string Icon = "")
        {
            BarBackgroundColor = SSGlobal.Colors.NavigationBackground;
            BarTextColor = SSGlobal.Colors.NavigationForeground;
            if (IsHamburger)
            {
                ToolbarNavigationButton = new SSToolbarItem();
                ToolbarNavigationButton.Clicked +=(object Sender, EventArgs E) =>
                {
                    // The toggle first looks for a MasterDetailPage as Root's direct parent, then
                    // falls back to SSGlobal.PageMasterDetail; if neither exists, the click does
                    // nothing.
                    MasterDetailPage PageMasterDetail = Root.Parent as MasterDetailPage;
                    if (PageMasterDetail == null)
                    {
                        PageMasterDetail = SSGlobal.PageMasterDetail;
                    }
                    if (PageMasterDetail != null)
                    {
                        PageMasterDetail.IsPresented = !PageMasterDetail.IsPresented;
                    }                 
                };
                ToolbarNavigationButton.IconImageSource = "Sidebar";
                ToolbarItems.Add(ToolbarNavigationButton);
                Root.ToolbarItems.Add(ToolbarNavigationButton);                
			}            			
            if (IsSearchControl)
            {
                SSToolbarSearch ToolbarSearch = new SSToolbarSearch(Title, Icon);
                ToolbarItems.Add(ToolbarSearch);
                Root.ToolbarItems.Add(ToolbarSearch);
            }            
            BindingContext = Root;
            PushAsync(Root, false);
        }
        public static void RemovePagesBetween(INavigation Navigation)
        {
            // TotalPage counts both stacks together and is decremented by hand rather than
            // re-read. PageIndex stays 1, so each pass pops a modal page while any are shown, and
            // otherwise removes the last entry of NavigationStack. Example: with stack [A, B, C,
            // D] and no modals, D and then C are removed, leaving [A, B].
            int TotalPage = Navigation.NavigationStack.Count + Navigation.ModalStack.Count;
            int PageIndex = 1;
            while (TotalPage - PageIndex > 1)
            {
                if (Navigation.ModalStack.Count > 0 && PageIndex < 2)
                {
                    Debug.WriteLine("Navigation ModalPop ");
                    Navigation.PopModalAsync(false);
                }
                else
                {
                    Debug.WriteLine("Navigation RemovePage " + Navigation.NavigationStack[Navigation.NavigationStack.Count - PageIndex]);
                    Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - PageIndex]);
                }
                TotalPage--;
            }
        }
        public static void PopModalPageToPage(INavigation Navigation, Func<Page, bool> MatchPredicate)
        {
            // When any modal page is shown, only the modal stack is searched, and the navigation
            // stack is left alone.
            int ModalCount = Navigation.ModalStack.Count;
            if (ModalCount > 0)
            {
                // Walks the modal stack from the top. It stops at a matching page, and anything
                // above it is popped.
                for (int i = ModalCount - 1; i > -1; i--)
                {
                    Page PageModal = Navigation.ModalStack[i];
                    if (MatchPredicate(PageModal))
                    {
                        return;
                    }
                    else
                    {
                        Navigation.PopModalAsync(false);
                    }
                }
                // If the modal stack has already shrunk, the method calls itself to search the
                // shorter stack again; a matching page ends it.
                if (Navigation.ModalStack.Count < ModalCount)
                {
                    PopModalPageToPage(Navigation, MatchPredicate);
                }
            }
            else
            {
                // Without modals, the navigation stack is walked from the top, with one PopAsync
                // issued per non-matching page. On the first match it calls PopToRootAsync and
                // then removes the matched page itself, so the match does not stay on the stack.
                Page PagePop = null;
                for (int i = Navigation.NavigationStack.Count - 1; i > -1; i--)
                {
                    Page PageNavigation = Navigation.NavigationStack[i];
                    if (MatchPredicate(PageNavigation))
                    {
                        PagePop = PageNavigation;
                        Navigation.PopToRootAsync();
                        break;
                    }
                    else
                    {
                        Navigation.PopAsync();
                    }
                }
                if (PagePop != null)
                {
                    Navigation.RemovePage(PagePop);
                }
            }
        }
        public static async Task PushModalPageWithNavigation(Page CurrentSender, Page PushPage, string Title = "")
        {
            SSNavigationPage NavigationRoot = new SSNavigationPage(PushPage, false, false, Title)
            {
                BarBackgroundColor = SSGlobal.Colors.NavigationBackground,
                BarTextColor = SSGlobal.Colors.NavigationForeground,
            };
            // A null sender means nothing is pushed; both branches push the wrapped page the same
            // way.
            if (CurrentSender != null)
            {
                if (CurrentSender is ContentPage)
                {
                    await CurrentSender.Navigation.PushModalAsync(NavigationRoot);
                }
                else
                {
                    await CurrentSender.Navigation.PushModalAsync(NavigationRoot);
                }
            }
        }
        /// <summary>
        /// Wraps PresentPage in a new SSNavigationPage without sidebar or search items and pushes
        /// it modally on the sender's navigation.
        /// </summary>
        public static async Task PresentModalPageWithNavigation(Page CurrentSender, Page PresentPage, string Title = "", string StrBackground = "")
        {
            SSNavigationPage NavigationRoot = new SSNavigationPage(PresentPage, false, false)
            {
                BarBackgroundColor = SSGlobal.Colors.NavigationBackground,
                BarTextColor = SSGlobal.Colors.NavigationForeground,
            };
            await CurrentSender.Navigation.PushModalAsync(NavigationRoot);
        }        
        /// <summary>
        /// Returns the bottom page of the sender's navigation stack, unless the sender's parent
        /// page is that bottom page, in which case the top page is returned. A ContentPage whose
        /// parent is not a Page is compared as itself. A sender with no usable stack falls back to
        /// the bottom of CurrentNavigation's stack, and a null sender gives null.
        /// </summary>
        public static Page GetCurrentPage(Page CurrentSender, NavigationPage CurrentNavigation, TabbedPage CurrentTabbed = null)
        {
            Page RootNavigation = null;
            if (CurrentSender != null)
            {
                if (CurrentSender.Navigation != null && CurrentSender.Navigation.NavigationStack.Count > 0)
                {                    
                    RootNavigation = CurrentSender.Navigation.NavigationStack[0];
                    Page RootCurrent;
                    if (CurrentSender is ContentPage)
                        RootCurrent = (CurrentSender.Parent as Page ?? CurrentSender);
                    else
                        RootCurrent = CurrentSender.Parent as Page;
                    Page RootReCurrent = RootCurrent;
                    // For a TabbedPage parent whose first tab is a NavigationPage, that tab's
                    // bottom page is compared instead. Example: tab stack [R, X] and sender stack
                    // [R, Y] match on R, so Y is returned.
                    if (RootCurrent is TabbedPage)
                    {
                        Page PageFirstTab = (RootCurrent as TabbedPage).Children[0];
                        NavigationPage PageRootNavigation = PageFirstTab as NavigationPage;
                        if(PageRootNavigation != null)
                        {
                            RootReCurrent = PageRootNavigation.Navigation.NavigationStack[0];
                        }
                    }                    
                    if (RootReCurrent == RootNavigation)
                    {
                        RootNavigation = CurrentSender.Navigation.NavigationStack[CurrentSender.Navigation.NavigationStack.Count - 1];
                    }
                }
                else if(CurrentNavigation != null && CurrentNavigation.Navigation != null && CurrentNavigation.Navigation.NavigationStack.Count > 0)
                {
                    RootNavigation = CurrentNavigation.Navigation.NavigationStack[0];
                }
            }
            return RootNavigation;
        }
    }
}
