/*
 * Holds a cover note document for an order: code, file name, size, upload date and its content as
 * a string.
 */
namespace Lanvitec.VMS.Mobile
{
    public class SSInsuranceCoverNote
    {
        public int FileSize { get; set; }
        public string OrderID { get; set; } = "";
        public string Code { get; set; } = "";
        public string FileName { get; set; } = "";
        public string FileContent { get; set; } = "";
        public string UploadDate { get; set; } = "";
    }
}
