/*
 * Pairs a cover note's ID and code, both defaulting to empty, with a decimal amount.
 */
namespace Lanvitec.VMS.Mobile
{
    public class SSInsurance3rdPartyCoverNote
    {
        public string CoverNoteID { get; set; } = ""; 
        public string CoverNoteCode { get; set; } = ""; 
        public decimal Amount { get; set; }
    }
}
