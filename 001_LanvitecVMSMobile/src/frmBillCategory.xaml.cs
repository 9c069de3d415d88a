using System;
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public partial class frmBillCategory : SSContentPage
    {
        /// <summary>
        /// One list instance is kept for the page's lifetime and refilled on every appearance.
        /// </summary>
        public ListOfBillPayee Items = new ListOfBillPayee();

        public frmBillCategory()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reloading here rebuilds the list each time the page reappears, including after a
            // pushed modal page closes.
            GetPayeeList();
        }

        private void imgHistory_Tapped(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new frmBillPaymentHistory(), false);
        }
       
        private void listOperator_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null) return;
            // The tapped row is handed to the payment list page; clearing the selection afterwards
            // lets the same row be tapped again.
            Navigation.PushModalAsync(new frmBillPaymentList((BillPayeeList)e.Item), true);
            ((ListView)sender).SelectedItem = null;
        }

        private void GetPayeeList() 
        {
            // Clearing first keeps repeated appearances from duplicating entries.
            Items.Clear();
            SSBillPayeeResource objRes = new SSBillPayeeResource();
            for (int x = 0; x < objRes.LstPayee.Count; x++)
            {
                SSBillPayee payeeitem = objRes.LstPayee[x];
                // Payees whose category is empty or only whitespace are left out.
                if (payeeitem.Category.Trim().Length > 0)
                {
                    Items.Add(payeeitem);
                }
            }
            listOperator.ItemsSource = Items;
        }
    }
}
