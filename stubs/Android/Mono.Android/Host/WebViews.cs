// Part of the stand-in Android host (Xamarin.Forms' Android WebView renderer and its web client):
// a web view loads each address its page gives it and reports the page loaded, as the web client
// does once a page has finished; nothing is drawn, so the address is printed.
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace AndroidHost
{
    public static partial class Host
    {
        private static readonly ConditionalWeakTable<WebView, object> s_WebViews = new ConditionalWeakTable<WebView, object>();

        /// <summary>The web views of a page shown get their renderer once, which loads their source.</summary>
        private static void RenderWebViews(Page page)
        {
            foreach (WebView Web in Visible(page).OfType<WebView>())
            {
                if (s_WebViews.TryGetValue(Web, out object Rendered))
                {
                    continue;
                }
                s_WebViews.Add(Web, null);
                Web.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == WebView.SourceProperty.PropertyName)
                    {
                        Post(() => Load(Web));
                    }
                };
                Post(() => Load(Web));
            }
        }

        private static void Load(WebView web)
        {
            UrlWebViewSource Source = web.Source as UrlWebViewSource;
            if (Source == null)
            {
                return;
            }
            Print("[web] " + Source.Url);
            WebNavigatingEventArgs Navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, Source, Source.Url);
            web.SendNavigating(Navigating);
            if (!Navigating.Cancel)
            {
                web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, Source, Source.Url, WebNavigationResult.Success));
            }
        }
    }
}
