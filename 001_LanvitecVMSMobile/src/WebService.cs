/*
 * Groups flat history records into buckets headed by their date string, for display. Each ListOf*
 * collection is observable, and its Add overload takes one record, finds the bucket whose Heading
 * equals the record's date by linear scan, or creates and appends a new one, then adds the record
 * to it. Buckets keep first-seen order.
 */
using System.Collections.Generic;

namespace Lanvitec.VMS.Mobile {
	public class SSStringClass {
		public string Number { get; set; }
	}

	public class ListOfBillPayement : System.Collections.ObjectModel.ObservableCollection<BillPayementHistory> {
		public ListOfBillPayement() {
		}

		public void Add(SSBillPaymentHistory history) {
			BillPayementHistory historyList = null;
			foreach (var x in this) {
				// The comparison is culture-sensitive and case-sensitive. Two null strings compare
				// equal, so records with a null date share one bucket.
				if (string.Compare(x.Heading, history.Date) == 0) {
					historyList = x;
					break;
				}
			}
			if (historyList == null) {
				historyList = new BillPayementHistory { Heading = history.Date };
				base.Add(historyList);
			}

			historyList.Add(history);
		}
	}

	public class SoftpinList : List<SSSoftpin> {
		public string Heading { get; set; }
		List<SSSoftpin> LstSoftpin { get { return this; } }
	}
	public class ListOfSoftpin : System.Collections.ObjectModel.ObservableCollection<SoftpinList> {
		public ListOfSoftpin() {

		}
		/// <summary>
		/// For dates "01/02", "03/02" and "01/02", this builds two buckets, the first holding two
		/// softpins. A softpin added to an existing bucket raises no change notification here,
		/// because SoftpinList is a plain List.
		/// </summary>
		public void Add(SSSoftpin softpin) {
			SoftpinList softpinList = null;
			foreach (var x in this) {
				if (string.Compare(x.Heading, softpin.OrderDateOnlyDate) == 0) {
					softpinList = x;
					break;
				}
			}
			if (softpinList == null) {
				softpinList = new SoftpinList { Heading = softpin.OrderDateOnlyDate };
				// Only appending a new bucket notifies observers of this collection.
				base.Add(softpinList);
			}

			softpinList.Add(softpin);
		}
	}

	public class TopupList : List<SSTopupHistory> {
		public string Heading { get; set; }
		public List<SSTopupHistory> Topups { get { return this; } }
	}
	public class ListOfTopup : System.Collections.ObjectModel.ObservableCollection<TopupList> {
		public ListOfTopup() {
		}

		public void Add(SSTopupHistory topup) {
			TopupList topupList = null;
			foreach (var x in this) {
				if (string.Compare(x.Heading, topup.Date) == 0) {
					topupList = x;
					break;
				}
			}
			if (topupList == null) {
				topupList = new TopupList { Heading = topup.Date };
				base.Add(topupList);
			}

			topupList.Add(topup);
		}
	}

	public class TransactionList : List<SSTransaction> {
		public string Heading { get; set; }
		public List<SSTransaction> Topups { get { return this; } }
	}
	public class ListOfTransaction : System.Collections.ObjectModel.ObservableCollection<TransactionList> {
		public ListOfTransaction() {
		}

		public void Add(SSTransaction trans) {
			TransactionList transactions = null;
			foreach (var x in this) {
				if (string.Compare(x.Heading, trans.Date) == 0) {
					transactions = x;
					break;
				}
			}
			if (transactions == null) {
				transactions = new TransactionList { Heading = trans.Date };
				base.Add(transactions);
			}

			transactions.Add(trans);
		}
	}
}
