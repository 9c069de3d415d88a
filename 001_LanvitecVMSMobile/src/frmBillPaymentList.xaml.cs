/*
 * Shows one payee category as a list whose rows open a payment form, with payment history
 * reachable by tap or button. Swipe actions add or remove a payee code in the stored top list, and
 * the list is rebuilt after each change. Opened swipe rows are tracked so that starting a new
 * swipe closes earlier ones.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmBillPaymentList : SSContentPage
	{
		BillPayeeList m_PayeeCategory;
		public frmBillPaymentList(BillPayeeList payeeCategory)
		{
			InitializeComponent();
			m_PayeeCategory = payeeCategory;
			viewTop.Title = payeeCategory.Heading;
			// m_PayeeCategory must be assigned first, since GetPayeeList reads it.
			GetPayeeList();
		}

		public ListOfBillPayee Items = new ListOfBillPayee();

		protected override void OnAppearingOnce()
		{
			base.OnAppearingOnce();

			SSNotice.Notice(this, "NOTICE_BILLPAYMENT_FAVOURITE", "Favourite Item", "You can swipe left to Favourite an item now!");
		}

		private void imgHistory_Tapped(object sender, EventArgs e)
		{
			Navigation.PushModalAsync(new frmBillPaymentHistory(), false);
		}

		private void BillPaymentHistory_Clicked(object sender, EventArgs e)
		{
			_ = Navigation.PushAsync(new frmBillPaymentHistory(), true);
		}

		void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			if (e.Item == null)
			{
				return;
			}

			Navigation.PushModalAsync(new frmBillPaymentForm((SSBillPayee)e.Item), true);

			//Don't want the item to appear hightlighted
			((ListView)sender).SelectedItem = null;
		}

		void GetPayeeList()
		{
			Items.Clear();
			// The list holds a single entry, the category itself, which carries its payees.
			Items.Add(m_PayeeCategory);
			listOperator.ItemsSource = Items;
		}

		/// <summary>
		/// Filled by SwipeEnded and emptied by CloseAllOpenedSwipeView when the next swipe starts.
		/// </summary>
		private List<SwipeView> m_LstOpenedSwipeView = new List<SwipeView>();
		private void SwipeView_SwipeStarted(object sender, SwipeStartedEventArgs e)
		{
			CloseAllOpenedSwipeView();
		}
		private void SwipeView_SwipeEnded(object sender, SwipeEndedEventArgs e)
		{
			m_LstOpenedSwipeView.Add((SwipeView)sender);
		}

		private void ItemTop_Invoked(object sender, EventArgs e)
		{
			// The setting is read, changed, then written back on the assignment below so the
			// change is stored.
			List<string> lstCode = SSSetting.SETTING_BILLPAYMENT_TOP_LIST;
			string StrCode = ((SSBillPayee)((SwipeItem)sender).BindingContext).Code;

			// If already there, don't add again
			if (lstCode.Any(p => string.Compare(p, StrCode, true) == 0))
				return; 

			lstCode.Add(StrCode);
			SSSetting.SETTING_BILLPAYMENT_TOP_LIST = lstCode;
			GetPayeeList();
		}

		private void ItemTop_REMOVE_Invoked(object sender, EventArgs e)
		{
			List<string> lstCode = SSSetting.SETTING_BILLPAYMENT_TOP_LIST;
			SSBillPayee Payee = (SSBillPayee)((SwipeItem)sender).BindingContext;
			// List.Remove matches the exact string, with case.
			lstCode.Remove(Payee.Code);
			SSSetting.SETTING_BILLPAYMENT_TOP_LIST = lstCode;

			// Remove that payee from Top List
			m_PayeeCategory.Payees.Remove(Payee);

			// Rebuilding reassigns ItemsSource so the removed payee leaves the view.
			GetPayeeList();
		}

		private void CloseAllOpenedSwipeView()
		{
			foreach (SwipeView SwipeView in m_LstOpenedSwipeView)
			{
				SwipeView.Close(animated: true);
			}
			// Clearing keeps already closed rows from being closed again on the next swipe.
			m_LstOpenedSwipeView.Clear();
		}
	}
}
