/*
 * An empty class with only a parameterless constructor.
 */
namespace Lanvitec.VMS.Mobile
{
	public class SSAlerDialog
	{
		public SSAlerDialog()
		{
		}
	}
}
