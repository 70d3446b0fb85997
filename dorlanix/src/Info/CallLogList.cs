/*
 * A list of call log entries built on ObservableCollection, so adding, inserting, removing or
 * clearing raises change notifications to bound views. Create turns a CallHistoryList into entries
 * directly.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Galdevia.UCA.SparkManager;

namespace dorlanix.Info
{
    /// <summary>
    /// An ObservableCollection of call log entries.
    /// </summary>
    public class CallLogList : ObservableCollection<CallLogEntry>
    {
        #region Construction

        public CallLogList()
        {
        }

        /// <summary>
        /// Copies the given sequence in its enumeration order.
        /// </summary>
        public CallLogList(IEnumerable<CallLogEntry> list) : base(list)
        {
        }

        /// <summary>
        /// Each non-null data item becomes an entry in source order, with no contact matching and
        /// no duplicate-Id check; a null list or a null data array gives an empty list.
        /// </summary>
        public static CallLogList Create(CallHistoryList list)
        {
            CallLogList newList = new CallLogList();
            if (list != null && list.callHistoryData != null)
            {
                foreach (CallHistoryData data in list.callHistoryData)
                {
                    if (data != null)
                    {
                        CallLogEntry entry = new CallLogEntry();
                        entry.Initialize(data);
                        newList.Add(entry);
                    }
                }
            }
            return newList;
        }

        #endregion
    }
}
