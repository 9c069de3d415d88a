/*
 * Loan order whose media list is an ObservableCollection, so bound views see items as they are
 * added or removed.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSObjectLoanOrder
    {
        public ObservableCollection<SSObjectLoanOrderMedia> MediaList = new ObservableCollection<SSObjectLoanOrderMedia>();
    }
    
}
