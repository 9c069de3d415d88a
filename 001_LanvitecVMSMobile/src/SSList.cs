/*
 * Extends List<T> so that property changes on items added through AddItem are passed on as the
 * list's own PropertyChanged event, keeping the item's sender and arguments. RemoveItemAt also
 * raises PropertyChanged, with the list as sender and an empty property name. Items added through
 * the inherited Add are not listened to.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Lanvitec.VMS.Mobile
{
    public class SSList<T> : List<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public SSList()
        {
        }

        void SSList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            for (int i = 0; i < e.NewItems.Count; i++)
            {
                var itemAdded = (INotifyPropertyChanged)e.NewItems[i];
                if (itemAdded != null)
                {
                    itemAdded.PropertyChanged += ObjItem_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Item must implement INotifyPropertyChanged, otherwise the cast throws before the item is
        /// added.
        /// </summary>
        public void AddItem(T item)
        {
            ((INotifyPropertyChanged)item).PropertyChanged += ObjItem_PropertyChanged;
            base.Add(item);
        }

        public void RemoveItemAt(int Index)
        {
            base.RemoveAt(Index);
            this.ObjItem_PropertyChanged(this, new PropertyChangedEventArgs(""));
        }

        void ObjItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(sender, e);
        }
    }
}
