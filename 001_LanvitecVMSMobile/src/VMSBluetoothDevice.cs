/*
 * Models Bluetooth devices in a selection list: assigning Selected on the list marks the matching
 * device, and each device's BackgroundColor reflects that mark.
 */
using System;
using System.Collections.Generic;

namespace Lanvitec.VMS.Mobile
{
    public class VMSBluetoothDeviceList : List<VMSBluetoothDevice>
    {
        public string Selected
        {
            set
            {
                // Write-only setter. Every device is cleared first, then each whose DeviceName
                // matches ignoring case is marked "Selected". Several devices with the same name
                // can all be marked, and an unmatched value clears all.
                for (int i = 0; i < this.Count; i++)
                {
                    this[i].Selected = "";
                    if (string.Compare(this[i].DeviceName, value, true) == 0)
                    {
                        this[i].Selected = "Selected";
                    }
                }
            }
        }
    }
    public class VMSBluetoothDevice
    {
        public Xamarin.Forms.Color BackgroundColor
        {
            get
            {
                if (Selected.Trim().Length > 0)
                {
                    return Xamarin.Forms.Color.LightGreen;
                }
                else
                {
                    return Xamarin.Forms.Color.White;
                }
            }
        }
        public string DeviceName { get; set; } = "";
        public string DeviceUUID { get; set; } = "";
        public string Selected { get; set; } = "";
    }
}
