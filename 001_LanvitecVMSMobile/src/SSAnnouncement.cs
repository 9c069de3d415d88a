/*
 * Announcement data; KeyID prefixes the trimmed ID with "ANNOUNCEMENT_", so an ID of " 7 " gives
 * "ANNOUNCEMENT_7".
 */
using System;

namespace Lanvitec.VMS.Mobile
{
    public class SSAnnouncement
    {
        public string ID { get; set; } = "";
        public string Image { get; set; } = "";
        public string Message { get; set; } = "";
        public string URL { get; set; } = "";

        public string KeyID
        {
            get
            {
                return "ANNOUNCEMENT_" + ID.Trim();
            }
        }
    }
}
