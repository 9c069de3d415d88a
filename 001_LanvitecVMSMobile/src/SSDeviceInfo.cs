/*
 * Holds a device's name, identifier, maker, model, idiom, type, OS version and platform as plain
 * settable strings, with no defaults and no logic of its own.
 */
using System;
using System.Json;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Lanvitec.VMS.Mobile
{
    public class SSDeviceInfo
    {
        public string Name { get; set; }

        public string UUID { get; set;}

        public string Manufacturer {get; set;}

        public string Model { get; set; }

        public string Idiom { get; set; }

        public string DeviceType { get; set; }

        public string Version { get; set; }

        public string Platform { get; set; }
    }
}
