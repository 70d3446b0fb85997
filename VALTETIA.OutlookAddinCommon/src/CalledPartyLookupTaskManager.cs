/*
 * Keeps one background called-party lookup for each Outlook inspector, selection or address entry,
 * keyed in a shared Hashtable. CreateTask starts a lookup whose worker thread holds the task's
 * lock while it calls OutlookAddinCommon.GetCalledPartyFromOutlookObject. The getters read the
 * result under that same lock, so they wait for a running lookup and then return its result or
 * null. A task must be created before it is read; a read for an unknown inspector or selection
 * returns null. Remove drops one inspector's task, or for an explorer also clears every selection
 * and address-entry task.
 */
using System;
using System.Collections;
using System.Threading;
using Microsoft.Office.Interop.Outlook;
using log4net;
using System.Reflection;
using VALTETIA.OfficeAddinCommon;
using Exception = System.Exception;

namespace VALTETIA.OutlookAddinCommon
{
    public class CalledPartyLookupTaskManager
    {
        /// <summary>
        /// Maps each Inspector, Selection or AddressEntry context to its CalledPartyLookupTask; the
        /// table has no lock of its own.
        /// </summary>
        private Hashtable tasks;
        private OutlookAddinCommon outlookAddin;

        public CalledPartyLookupTaskManager(OutlookAddinCommon addIn)
        {
            if (addIn == null)
            {
                throw new ArgumentNullException("addIn");
            }

            tasks = new Hashtable();
            outlookAddin = addIn;
        }

        public void CreateTask(Inspector context)
        {
            // A null or already registered context is ignored, so repeated calls for the same
            // inspector start only one lookup thread.
            if (context == null || tasks.Contains(context))
            {
                return;
            }

            CalledPartyLookupTask task = new CalledPartyLookupTask(context, outlookAddin);
            tasks.Add(context, task);
        }

        public void CreateTask(Selection context)
        {
            if (context == null || tasks.Contains(context))
            {
                return;
            }

            CalledPartyLookupTask task = new CalledPartyLookupTask(context, outlookAddin);
            tasks.Add(context, task);
        }

        public void CreateTask(AddressEntry addressEntry)
        {
            // Address entries are matched by their ID rather than by the object used as key, so a
            // second AddressEntry object with the same ID reuses the first one's task.
            AddressEntry existingAddressEntry = GetAddressEntryFromCache(addressEntry);

            if (existingAddressEntry == null)
            {
                CalledPartyLookupTask task = new CalledPartyLookupTask(addressEntry, outlookAddin);
                tasks.Add(addressEntry, task);
            }
        }

        public void Remove(Inspector context)
        {
            if (context != null)
            {
                tasks.Remove(context);
            }
        }

        public void Remove(Explorer context)
        {
            if (context != null)
            {
                tasks.Remove(context);
                // Keys are gathered first and removed afterwards because removing from a Hashtable
                // while enumerating its Keys invalidates the enumerator.
                ArrayList staleKeys = new ArrayList();
                foreach (object o in tasks.Keys)
                {
                    // Every selection and address-entry task is dropped, not only those tied to
                    // this explorer, so the next CreateTask for them starts a fresh lookup.
                    if (o is Selection || o is AddressEntry)
                    {
                        staleKeys.Add(o);
                    }
                }

                foreach (object o in staleKeys)
                {
                    tasks.Remove(o);
                }
            }
        }

        /// <summary>
        /// Returns null for a null or unknown inspector; otherwise it waits while that task's
        /// worker still holds the lock.
        /// </summary>
        public CalledParty GetCalledParty(Inspector context)
        {
            CalledParty calledParty = null;

            try
            {
                if (context != null && tasks.Contains(context))
                {
                    CalledPartyLookupTask task = (CalledPartyLookupTask)tasks[context];
                    calledParty = task.CalledParty;
                }
            }
            catch(Exception ex)
            {
                logger.Error("GetCalledParty error:", ex);
            }

            return calledParty;
        }

        public CalledParty GetCalledParty(Selection context)
        {
            CalledParty calledParty = null;

            try
            {
                if (context != null && tasks.Contains(context))
                {
                    CalledPartyLookupTask task = (CalledPartyLookupTask)tasks[context];
                    calledParty = task.CalledParty;
                }
            }
            catch (Exception ex)
            {
                logger.Error("GetCalledParty error:", ex);
            }

            return calledParty;
        }

        public CalledParty GetCalledPartyFromCache(AddressEntry context)
        {
            if (context == null)
            {
                // Unlike the other getters, null input throws here. A context with no task gives a
                // null entry from the Hashtable, the resulting exception is logged, and null is
                // returned.
                throw new ArgumentNullException("AddressEntry parameter cannot be null");
            }

            CalledParty calledParty = null;
            try
            {
                CalledPartyLookupTask task = (CalledPartyLookupTask)tasks[context];
                calledParty = task.CalledParty;
            }
            catch (Exception ex)
            {
                logger.Error("GetCalledParty error:", ex);
            }

            return calledParty;
        }

        public AddressEntry GetAddressEntryFromCache(AddressEntry addressEntry)
        {
            return GetAddressEntryFromCache(addressEntry.ID);
        }

        /// <summary>
        /// Linear scan over all keys comparing IDs by string equality; returns null when no
        /// AddressEntry key matches, including when the table is empty.
        /// </summary>
        public AddressEntry GetAddressEntryFromCache(string addressEntryID)
        {
            AddressEntry existingAddressEntry = null;

            if (tasks.Count == 0)
            {
                return existingAddressEntry;
            }

            foreach (object o in tasks.Keys)
            {
                if (o is AddressEntry && ((AddressEntry)o).ID == addressEntryID)
                {
                    existingAddressEntry = o as AddressEntry;
                    break;
                }
            }

            return existingAddressEntry;
        }

        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Runs one lookup per context: each constructor starts a worker thread at once, and the
        /// result field is written and read only under lockObject.
        /// </summary>
        private class CalledPartyLookupTask
        {
            private CalledParty calledParty = null;
            private Object lockObject = new Object();

            public CalledPartyLookupTask(Inspector inspector, OutlookAddinCommon addIn)
            {
                // The worker holds lockObject for the whole lookup, which is what makes the
                // CalledParty getter wait until the result is stored.
                Thread thread = new Thread(new ThreadStart(delegate()
                {
                    lock (lockObject)
                    {
                        try
                        {
                            LookupCalledParty(inspector, addIn);
                        }
                        catch (Exception ex)
                        {
                            logger.Error("CalledPartyLookupTask error:", ex);
                        }
                    }
                }));

                thread.Start();
                // Yields the rest of the time slice so the new thread can take lockObject before
                // the caller reads; a read made before the worker takes the lock returns null at
                // once.
                Thread.Sleep(0);
            }


            public CalledPartyLookupTask(Selection selection, OutlookAddinCommon addIn)
            {
                Thread thread = new Thread(new ThreadStart(delegate()
                {
                    lock (lockObject)
                    {
                        try
                        {
                            LookupCalledParty(selection, addIn);
                        }
                        catch (Exception ex)
                        {
                            logger.Error("CalledPartyLookupTask error:", ex);
                        }
                    }
                }));

                thread.Start();
                Thread.Sleep(0);
            }

            public CalledPartyLookupTask(AddressEntry addressEntry, OutlookAddinCommon addIn)
            {
                Thread thread = new Thread(new ThreadStart(delegate()
                {
                    lock (lockObject)
                    {
                        try
                        {
                            LookupCalledParty(addressEntry, addIn);
                        }
                        catch (Exception ex)
                        {
                            logger.Error("CalledPartyLookupTask error:", ex);
                        }
                    }
                }));

                thread.Start();
                Thread.Sleep(0);
            }

            public CalledParty CalledParty
            {
                get
                {
                    // Null until a lookup has finished, and also when the lookup found nothing or
                    // threw.
                    CalledParty cp = null;
                    lock (lockObject)
                    {
                        cp = calledParty;
                    }

                    return cp;
                }
            }

            private void LookupCalledParty(Inspector inspector, OutlookAddinCommon addIn)
            {
                CalledParty cp = null;
                try
                {
                    // When the inspector has no current item nothing is looked up and the stored
                    // result stays null.
                    if (inspector != null && inspector.CurrentItem != null)
                    {
                        cp = addIn.GetCalledPartyFromOutlookObject(inspector.CurrentItem);
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("LookupCalledParty error:", ex);
                }

                calledParty = cp;
            }

            private void LookupCalledParty(Selection selection, OutlookAddinCommon addIn)
            {
                CalledParty cp = null;
                try
                {
                    // Only a single selected item is looked up, and Outlook collections are
                    // 1-based, hence selection[1]. Empty or multi-item selections store null.
                    if (selection != null && selection.Count == 1)
                    {
                        cp = addIn.GetCalledPartyFromOutlookObject(selection[1]);
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("LookupCalledParty error:", ex);
                }

                calledParty = cp;
            }

            private void LookupCalledParty(AddressEntry addressEntry, OutlookAddinCommon addIn)
            {
                CalledParty cp = null;
                try
                {
                    if (addressEntry != null)
                    {
                        cp = addIn.GetCalledPartyFromOutlookObject(addressEntry);
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("LookupCalledParty error:", ex);
                }

                calledParty = cp;
            }

            private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        }
    }
}
