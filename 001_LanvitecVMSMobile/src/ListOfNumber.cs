/*
 * Holds number entries in an observable collection whose Add appends an entry only when no
 * existing item's Number compares equal, case-sensitively, to the new one.
 */
using System;
using System.Collections.ObjectModel;

namespace Lanvitec.VMS.Mobile
{
    public class ListOfNumber : ObservableCollection<OBJ_NUMBER>
    {
        /// <summary>
        /// This hides the base Add rather than overriding it, so callers holding the list as
        /// ObservableCollection or IList bypass the duplicate check.
        /// </summary>
        public new void Add(OBJ_NUMBER ObjNumber)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (String.Compare(this[i].Number, ObjNumber.Number) == 0)
                {
                    return;
                }
            }

            base.Add(ObjNumber);
        }
    }

    public class OBJ_NUMBER
    {
        public String Number { get; set; }
    }
}
