/*
 * Plain holder for a user's name and user ID.
 */
namespace Lanvitec.VMS.Mobile
{
	public class SSUser
	{
		public string Name { get; set; }

		public string UserID { get; set; }
	}
}
