/*
 * Loan order payload holding a list of media groups, each a titled, typed set of image strings.
 */
using System.Collections.Generic;

namespace Lanvitec.VMS.Mobile
{
    public class SSObjectAPILoanOrder
    {
        public List<SSObjectAPILoanOrderMedia> Medias = new List<SSObjectAPILoanOrderMedia>();
    }

    public class SSObjectAPILoanOrderMedia
    {
        public string Title { get; set; } = "";
        public string MediaType { get; set; } = "";
        public List<string> ImageList {get; set;} = new List<string>();
    }
}
