/*
 * A BroadcastReceiver subclass whose OnReceive reads the incoming intent's action.
 */
using System;
using Android.Content;
using Android.Bluetooth;


namespace Lanvitec.VMS.Mobile.Droid
{
	public class VMSBluetoothBroadcastReceiver : BroadcastReceiver
	{
		public override void OnReceive(Context context, Intent intent)
		{
			string action = intent.Action;
		}
	}
}
