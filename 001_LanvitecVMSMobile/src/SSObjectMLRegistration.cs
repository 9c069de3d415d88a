/*
 * Holds a registration's name, contact, IC and IC image as a Base64 string, all empty by default.
 */
namespace Lanvitec.VMS.Mobile
{
    public class SSObjectMLRegistration
    {
        public string Name { get; set; } = "";
        public string Contact { get; set; } = "";
        public string IC { get; set; } = "";
        public string ImageICBase64 { get; set; } = "";
    }
}
