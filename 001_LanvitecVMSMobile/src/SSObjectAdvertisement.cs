/*
 * Data holder with image URL, link URL, type and operator type strings, each defaulting to empty.
 */
using System;
namespace Lanvitec.VMS.Mobile
{
    public class SSObjectAdvertisement
    {
        public string ImageURL { get; set; } = "";
        public string LinkURL { get; set; } = "";

        public string Type { get; set; } = "";
        public string OperatorType { get; set; } = "";

        public SSObjectAdvertisement()
        {
        }
    }
}
