using Android.Content;
using Android.Widget;
using AndroidX.Core.Graphics;
using AndroidX.Core.Widget;

namespace Lanvitec.VMS.Mobile.Droid
{
	public class VMSPlaySound : VMSInterfacePlaySound
	{
		/// <summary>
		/// Plays nothing.
		/// </summary>
		public void PlaySound()
        {
   
        }
    }
}
