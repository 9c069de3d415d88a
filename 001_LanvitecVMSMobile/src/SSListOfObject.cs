/*
 * Grouped, filterable list for list views. Every record is kept in a private master list, and the
 * observable collection itself holds only what is shown: header rows plus matching items. Records
 * added with AddRecord stay hidden until UpdateFilter rebuilds the visible rows.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Lanvitec.VMS.Mobile
{
	public class SSObjectOfList : SSObjectBase
	{
		private bool m_IsHeader;

		public virtual string Heading { get; set; }

		public bool IsHeader
		{
			get { return m_IsHeader; }
			set { m_IsHeader = value; }
		}

		public bool IsItem
		{
			get { return !IsHeader; }
		}

		public virtual string SearchingExpression
		{
			get { return ""; }
		}
	}

	public class SSListOfObject : ObservableCollection<SSObjectOfList>
	{
		List<SSObjectOfList> m_AllItem = new List<SSObjectOfList>();
		bool m_IsFiltered = false;

		public void ClearAll()
		{
			Clear();
			m_AllItem.Clear();
		}

		public void AddRecord(SSObjectOfList listobject)
		{
			m_AllItem.Add(listobject);
		}

		/// <summary>
		/// A heading's header row is appended when its first matching item arrives, so records
		/// should be added grouped by heading. An item whose heading already has a header is
		/// appended at the end, not under that header.
		/// </summary>
		private void AddFilteredRecord(SSObjectOfList listobject)
		{
			if(!HasHeader(listobject.Heading))
				Add(new SSObjectOfList() { Heading = listobject.Heading, IsHeader = true });
			// Skips an item whose GUID is already shown, compared ignoring case, so repeated
			// unfiltered updates do not duplicate rows.
			if(this.Count(p => string.Compare(p.GUID, listobject.GUID, true) == 0) <= 0)
				Add(listobject);
		}

		private bool HasHeader(string StrHeading)
		{
			for(int i=0; i<Count; i++)
				if (this[i].IsHeader && string.Compare(this[i].Heading, StrHeading) == 0)
					return true;
			return false;
		}

		/// <summary>
		/// An empty filter on a list that was never filtered does not clear, so it only appends new
		/// records. Items that keep the base SearchingExpression of "" drop out under any non-empty
		/// filter, and headings with no matching items are not shown.
		/// </summary>
		public void UpdateFilter(string StrFilter)
		{
			if (StrFilter.Length > 0 || m_IsFiltered)
				Clear();
			m_IsFiltered = StrFilter.Length > 0;
			for(int i=0; i<m_AllItem.Count; i++)
				if (StrFilter.Length <= 0 || m_AllItem[i].SearchingExpression.IndexOf(StrFilter, StringComparison.OrdinalIgnoreCase) >= 0)
					AddFilteredRecord(m_AllItem[i]);
		}
	}
}
