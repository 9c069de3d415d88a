/*
 * A Button subclass that adds nothing beyond an empty constructor.
 */
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
	public class SSButton : Button
	{
		public SSButton()
		{
		}
	}
}
