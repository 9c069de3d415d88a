/*
 * Carries the order code returned when a quotation is confirmed, empty by default.
 */
namespace Lanvitec.VMS.Mobile
{
    public class SSInsuranceConfirmQuotationResponse
    {
        public string OrderCode { get; set; } = "";
    }
}
