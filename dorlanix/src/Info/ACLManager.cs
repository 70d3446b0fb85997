/*
 * Keeps the user's access-control entries in two lists, one for entries whose access name is
 * "PENDING" and one for all others, and refreshes them from the engine resolved through the
 * service locator. Initialize and CancelSettings only ask the engine for the list. The answer is
 * expected through UpdateACLEntry, which empties both lists and sorts every entry back into one of
 * them. Single-entry change events go to both lists, and SaveSettings passes saving to the pending
 * list, then the current one.
 */
namespace dorlanix.Info
{
    using System;
    using CommonServiceLocator;
    using SparkManager = Galdevia.UCA.SparkManager;
    using System.ComponentModel;

    public class ACLManager : INotifyPropertyChanged
    {
        #region Fields
        UserACLList _currentACLList;
        UserACLList _pendingACLList;
        int _nPendingListCount;
        #endregion

        #region Properties

        public UserACLList CurrentACLList
        {
            get { return _currentACLList; }
            set { _currentACLList = value; }
        }

        public UserACLList PendingACLList
        {
            get { return _pendingACLList; }
            set { _pendingACLList = value; }
        }

        #endregion

        #region Methods

        public ACLManager()
        {
            // Each list gets a flag telling whether it holds pending entries, plus this manager as
            // its owner.
            _currentACLList = new UserACLList(false, this);
            _pendingACLList = new UserACLList(true, this);
        }

        public bool Initialize()
        {
            ServiceLocator.Current.GetInstance<SparkManager.IEngine>().RequestACL();
            return true;
        }

        public void Cleanup()
        {
            _pendingACLList.Clear();
            PendingListCount = _pendingACLList.Count;

            _currentACLList.Clear();
        }

        public void UpdateACLEntry(SparkManager.UserACLEntry[] aclList)
        {
            // A null array returns early, so the lists keep what they held rather than being
            // emptied.
            if (aclList == null)
                return;

            _pendingACLList.Clear();
            PendingListCount = _pendingACLList.Count;
            _currentACLList.Clear();

            foreach (SparkManager.UserACLEntry entry in aclList)
            {
                // Matching is exact and case-sensitive, so an entry named "Pending" would land in
                // the current list.
                if (entry.accessName.Equals(@"PENDING"))
                    _pendingACLList.UpdateEntry(entry);
                else
                    _currentACLList.UpdateEntry(entry);
            }
        }

        public void UserACLUpdatedEvent(SparkManager.UserACLUpdatedEvent evt)
        {
            _pendingACLList.UpdateEntry(evt);
            _currentACLList.UpdateEntry(evt);
        }

        public void SaveSettings()
        {
            _pendingACLList.SaveSettings();
            _currentACLList.SaveSettings();
        }

        public void CancelSettings()
        {
            ServiceLocator.Current.GetInstance<SparkManager.IEngine>().RequestACL();
        }
        #endregion
        public int PendingListCount
        {
            get { return _nPendingListCount; }
            set
            {
                // Raises PropertyChanged only when the count really changes, so repeated clears to
                // zero notify once.
                if (value != _nPendingListCount)
                {
                    _nPendingListCount = value;
                    OnPropertyChanged("PendingListCount");
                }
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
    }
}
