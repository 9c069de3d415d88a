/*
 * Holds a state together with its list of districts.
 */
using System.Collections.Generic;

namespace Lanvitec.VMS.Mobile
{
	public class SSState : SSObjectBase
	{
		public List<SSStateDistrict> Districts = new List<SSStateDistrict>();
	}

	public class SSStateDistrict : SSObjectBase
	{
	}
}
