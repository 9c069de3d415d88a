/*
 * ListView with a white background whose CachingStrategy is set by reflection on the base type's
 * property.
 */
using System.Reflection;

namespace Lanvitec.VMS.Mobile
{
    public class SSListView : Xamarin.Forms.ListView
    {
        public SSListView() : base() {
            base.BackgroundColor = Xamarin.Forms.Color.White;
        }


        public new Xamarin.Forms.ListViewCachingStrategy CachingStrategy
        {
            get { return base.CachingStrategy; }
            set
            {
                // GetType() returns the runtime type, so the lookup is on its immediate base; for
                // an SSListView instance that is ListView.
                var myPropertyInfo = this.GetType().BaseType.GetProperty("CachingStrategy");
                myPropertyInfo.SetValue(this, value);
            }
        }
    }
}
