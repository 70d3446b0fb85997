/*
 * Keeps a bindable list of file-transfer rows for one file publication, updating it from the
 * publication's Updated event. Until a real transfer arrives, the list holds one placeholder row
 * built from a dummy transfer. The first real transfer removes that row. After that, each remote
 * endpoint keeps a single row, and a later transfer from the same endpoint replaces it at the same
 * position. Events raised on other threads are re-posted to the dispatcher captured at
 * construction, so the list only changes on that thread. Cancellation states only update the
 * placeholder transfer's state, not the real rows.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Threading;
using Galdevia.UCA.SparkManager;
using dorlanix.Info;

namespace dorlanix.ViewModel
{
    public class UserControlIMFilePanelViewModel : ViewModelBase
    {
        #region Private Fields
        private FilePublication filePub;
        /// <summary>
        /// Placeholder transfer shown while no real transfer exists; it is set to null once the
        /// first real transfer is added.
        /// </summary>
        private FileTransfer fakeTransfer;
        private Dispatcher dispatcher;
        /// <summary>
        /// Maps each remote endpoint to its current row, so repeated transfers from one peer
        /// replace that row instead of adding a new one. The placeholder row is never stored here.
        /// </summary>
        private Dictionary<IPEndPoint, FileTransferViewModel> viewModels;
        #endregion

        #region Public Field
        public ObservableCollection<FileTransferViewModel> TransferViews { get; private set; }        
        #endregion

        #region Constructor & Methods
        /// <summary>
        /// Constructor
        /// </summary>
        public UserControlIMFilePanelViewModel(FilePublication filePub)
        {
            this.filePub = filePub;
            this.filePub.Updated += this.FilePubUpdated;

            this.viewModels = new Dictionary<IPEndPoint, FileTransferViewModel>();
            this.TransferViews = new ObservableCollection<FileTransferViewModel>();

            this.fakeTransfer = new FileTransfer(-1, this.filePub, new IPEndPoint(IPAddress.Any, 0));
            this.TransferViews.Add(new FileTransferViewModel(this.fakeTransfer));

            // Captures the dispatcher of the constructing thread, so the view model must be
            // created on the thread that owns the bound UI.
            this.dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Event listener to handle file publication Updated event
        /// </summary>
        private void FilePubUpdated(object sender, FilePublicationUpdatedEventArgs e)
        {
            if (!dispatcher.CheckAccess())
            {
                // Re-queues this same handler on the owning thread with the same arguments, then
                // returns so the list is never touched off that thread.
                dispatcher.BeginInvoke(new EventHandler<FilePublicationUpdatedEventArgs>(FilePubUpdated), sender, e);
                return;
            }

            // The file manager keeps a publication pending while its transfers run.
            switch (this.filePub.State)
            {
                case FilePublicationState.Pending:
                case FilePublicationState.Active:
                    {
                        if (e.AddedFileTransfer != null)
                        {
                            if (this.fakeTransfer != null)
                            {
                                // The placeholder row is always at index 0, because it is added
                                // first in the constructor and reinserted at 0 below.
                                this.TransferViews.RemoveAt(0);
                                this.fakeTransfer = null;
                            }

                            FileTransferViewModel newViewModel = new FileTransferViewModel(e.AddedFileTransfer);
                            // A transfer with Id -1 and a directory-disconnection error becomes
                            // the new placeholder: it goes to the front and is not recorded per
                            // endpoint.
                            if ((e.AddedFileTransfer.Error == Galdevia.UCA.SparkManager.FileTransferError.TYPE.FILE_TRANSFER_ERROR_SERVICE_DIRECTORY_DISCONNECTION) && (e.AddedFileTransfer.Id == -1))
                            {
                                // fake transfer
                                this.fakeTransfer = e.AddedFileTransfer;
                                this.TransferViews.Insert(0, newViewModel);
                            }
                            else if (this.viewModels.ContainsKey(e.AddedFileTransfer.EndPoint))
                            {
                                //Update info on existing participant
                                FileTransferViewModel curViewModel = this.viewModels[e.AddedFileTransfer.EndPoint];
                                // Replacing at the found index keeps the peer's row position. For
                                // example, with rows A and B, a new transfer from B replaces index
                                // 1.
                                int index = this.TransferViews.IndexOf(curViewModel);
                                this.TransferViews.RemoveAt(index);
                                this.TransferViews.Insert(index, newViewModel);
                                this.viewModels[e.AddedFileTransfer.EndPoint] = newViewModel;
                            }
                            else
                            {
                                //Add new participant
                                this.viewModels.Add(e.AddedFileTransfer.EndPoint, newViewModel);
                                this.TransferViews.Add(newViewModel);
                            }
                        }
                        break;
                    }
                case FilePublicationState.Cancelled:
                    {
                        if (this.fakeTransfer != null)
                        {
                            // Only the placeholder's state is changed here; real transfer rows are
                            // left as they are.
                            this.fakeTransfer.State = Galdevia.UCA.SparkManager.FileTransferState.TYPE.FILE_TRANSFER_CANCELLING;
                        }
                        break;
                    }
                case FilePublicationState.CancelledRemotely:
                    {
                        if (this.fakeTransfer != null)
                        {
                            // Copies the publication's participant onto the placeholder before
                            // marking it cancelled by the remote side.
                            this.fakeTransfer.Participant = this.filePub.Participant;
                            this.fakeTransfer.State = Galdevia.UCA.SparkManager.FileTransferState.TYPE.FILE_TRANSFER_CANCELLED_BY_REMOTE;
                        }
                        break;
                    }
            }
        }
        #endregion
    }
}
