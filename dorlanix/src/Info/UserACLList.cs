/*
 * Keeps an observable list of ACL entries in one of two modes: a request list that keeps only
 * entries whose access name is "PENDING", or a regular list that keeps the rest. Engine entries
 * and update events go through UpdateEntry, which chooses between AddEntry, RemoveEntry and an
 * in-place update by matching watcher user ids. In request mode, each AddEntry, RemoveEntry and
 * UpdateEntry call writes the new count to the ACL manager's PendingListCount. SaveSettings sends
 * changed entries back to the engine, and resetChanges clears their change flags.
 */
using System;
using System.Collections.ObjectModel;
using CommonServiceLocator;
using SparkManager = Galdevia.UCA.SparkManager;

namespace dorlanix.Info
{
    public class UserACLList : ObservableCollection<ACLEntry>
    {
        /// <summary>
        /// Action strings that the event overload of UpdateEntry compares against
        /// UserACLUpdatedEvent.action.
        /// </summary>
        private const string ACL_ADD = "acladded";
        private const string ACL_REMOVE = "aclremoved";
        private const string ACL_UPDATE = "aclupdated";
        private const string ACL_PENDING = "aclpending";

        /// <summary>
        /// True selects request mode, which decides which entries are kept and whether
        /// PendingListCount is updated.
        /// </summary>
        private bool _bRequest;
        private ACLManager _aclManager;

        public UserACLList(bool bRequest, ACLManager aclManger)
        {
            _bRequest = bRequest;
            _aclManager = aclManger;
        }

        /// <summary>
        /// Takes the mode and manager from the source and adds an ACLEntry built from each source
        /// entry; PendingListCount is not written here.
        /// </summary>
        public UserACLList(UserACLList origACLList)
        {
            _bRequest = origACLList._bRequest;
            _aclManager = origACLList._aclManager;

            ACLEntry newOne;
            foreach (ACLEntry entry in origACLList)
            {
                newOne = new ACLEntry(entry);
                this.Add(newOne);
            }
        }

        public bool IsRequest
        {
            get { return _bRequest; }
            set { _bRequest = value; }
        }

        public void resetChanges()
        {
            foreach (ACLEntry entry in this)
                entry.IsChanged = false;
        }

        //update entree
        //result: add entree to list if it does not exist
        public void UpdateEntry(SparkManager.UserACLEntry inEntry)
        {
            if (inEntry == null)
                return;

            bool found = false;
            foreach (ACLEntry inlistEntry in this)
            {
                // Matching is by watcher user id, and only the first match is handled.
                if (inEntry.watcherUserId.Equals(inlistEntry.UserId))
                {
                    found = true;

                    if (_bRequest == true)
                    {
                        // In request mode, an entry that is no longer PENDING leaves the list
                        // instead of being updated. The break right after Remove stops the foreach
                        // from continuing over a collection it has just changed.
                        if (!inEntry.accessName.Equals("PENDING"))
                        {
                            this.Remove(inlistEntry);
                            break;
                        }
                    }

                    inlistEntry.Update(inEntry);
                    break;
                }
            }

            //NOT Found!
            if (!found)
            {
                // Unknown ids are always added in regular mode, but only when PENDING in request
                // mode; for example, a new "READ" entry is dropped by a request list.
                if (_bRequest == false)
                {
                    this.AddEntry(inEntry);
                }
                else 
                {
                    if (inEntry.accessName.Equals("PENDING"))
                    {
                        this.AddEntry(inEntry);
                    }
                }
            }

            if (_bRequest && (_aclManager != null))
                _aclManager.PendingListCount = this.Count;
        }

        //update entree
        //result: add/update/remove entree
        public void UpdateEntry(SparkManager.UserACLUpdatedEvent inEvent)
        {
            // aclpending adds without checking for an existing id, so a repeated event can add a
            // duplicate. Unknown actions are ignored.
            if (inEvent.action.Equals(ACL_PENDING))
            {
                if (_bRequest == true)
                {
                    this.AddEntry(inEvent.acl);
                }
            }
            else if (inEvent.action.Equals(ACL_REMOVE))
            {
                this.RemoveEntry(inEvent.acl);
            }
            else if (inEvent.action.Equals(ACL_ADD))
            {
                // aclAdded routes by access name: PENDING entries go only to request lists, and
                // all others only to regular lists.
                if (inEvent.acl.accessName.Equals("PENDING"))
                {
                    if (_bRequest)
                    {
                        this.AddEntry(inEvent.acl);
                    }
                }
                else
                {
                    if (_bRequest == false)
                        this.AddEntry(inEvent.acl);
                }
            }
            else if (inEvent.action.Equals(ACL_UPDATE))
            {
                // Uses the entry overload, which may add, update or remove depending on mode and
                // access name.
                UpdateEntry(inEvent.acl);
            }
        }

        public void RemoveEntry(SparkManager.UserACLEntry entry)
        {
            // Removes only the first entry with the id. If none matches, the list stays the same,
            // but the count is still written.
            for (int i = 0; i < this.Count; ++i)
            {
                if (entry.watcherUserId.Equals(this.Items[i].UserId))
                {
                    this.RemoveAt(i);
                    break;
                }
            }
             if (_bRequest && (_aclManager != null))
                 _aclManager.PendingListCount = this.Count;
        }

        public void RemoveEntry(ACLEntry entry)
        {
            if (entry == null)
                return;

            for (int i = 0; i < this.Count; ++i)
            {
                if (entry.UserId.Equals(this.Items[i].UserId))
                {
                    this.RemoveAt(i);
                    break;
                }
            }
            if (_bRequest && (_aclManager != null))
                _aclManager.PendingListCount = this.Count;
        }

        public void AddEntry(SparkManager.UserACLEntry entry)
        {
            // The mode is passed to the constructor and also set through IsRequest.
            ACLEntry newOne = new ACLEntry(entry, _bRequest);
            newOne.IsRequest = this._bRequest;

            this.Add(newOne);

            if (_bRequest && (_aclManager != null))
                _aclManager.PendingListCount = this.Count;
        }

        public void AddEntry(ACLEntry entry)
        {
            if (entry == null)
                return;

            ACLEntry newOne = new ACLEntry(entry);
            // A Custom option index is replaced by the entry's numeric access level.
            if (entry.AccessOptionIndex == (int)SparkManager.ACCESS_LEVEL_ENUM.Custom)
            {
                newOne.AccessOptionIndex = (int)entry.AccessLevel;
            }
            newOne.IsRequest = this._bRequest;
            // Marked as changed so that SaveSettings sends it.
            newOne.IsChanged = true;

            this.Add(newOne);

            if (_bRequest && (_aclManager != null))
                _aclManager.PendingListCount = this.Count;
        }

        public void SaveSettings()
        {
            SparkManager.UserACLEntry t;
            foreach (ACLEntry a in this)
            {
                // Flags stay set after sending; call resetChanges afterwards or a second save
                // sends them again.
                if (a.IsChanged)
                {
                    t = a.Save();
                    // The engine is resolved from the service locator for each changed entry.
                    ServiceLocator.Current.GetInstance<SparkManager.IEngine>().RequestUpdateACLEntry(t);
                }

            }
        }
    }
}
