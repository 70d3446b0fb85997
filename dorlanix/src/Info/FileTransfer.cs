/*
 * Tracks one file transfer: its id, publication, remote endpoint, progress, participant, state and
 * error. Setting BytesTransferred, Participant or State stores the value and raises Updated
 * through OnUpdate, so listeners can refresh from the object. Setting Error alone raises nothing.
 * Cancel only raises Cancelling and leaves the actual stopping to whoever subscribed.
 */
using System;
using System.Net;
using Galdevia.UCA.SparkManager;

namespace dorlanix.Info
{
    /// <summary>
    /// Content of the file to be sent 
    /// </summary>
    public class FileTransfer
    {
        #region Fields (3) 

        private long bytesTransferred;
        private string participant;
        private FileTransferState.TYPE state;

        #endregion Fields 

        #region Events and Delegates (2) 

        public event EventHandler Updated;
        public event EventHandler Cancelling;

        #endregion Events and Delegates 

        #region Properties (8) 

        public bool IsIMErrorReceived { get; set; }
        public int Id { get; private set; }
        public FilePublication FilePublication { get; private set; }
        public long BytesTransferred
        {
            get
            {
                return bytesTransferred;
            }

            set
            {
                bytesTransferred = value;
                OnUpdate();
            }
        }
        public IPEndPoint EndPoint { get; private set; }
        public string Participant
        {
            get
            {
                return participant;
            }

            set
            {
                participant = value;
                OnUpdate();
            }
        }
        public FileTransferState.TYPE State
        {
            get
            {
                return state;
            }

            set
            {
                state = value;
                OnUpdate();
            }
        }
        public FileTransferError.TYPE Error { get; set; }

        #endregion Properties 

        #region Constructors (1) 

        public FileTransfer(int id, FilePublication filePublication, IPEndPoint endPoint)
        {
            Id = id;
            FilePublication = filePublication;
            EndPoint = endPoint;
            // This goes through the State setter, but no handler can be attached yet, so Updated
            // is not raised here.
            State = FileTransferState.TYPE.TRANSFERRING;
            IsIMErrorReceived = false;
        }

        #endregion Constructors 

        #region Methods (4) 

        public void SetTransferId(int id)
        {
            Id = id;
        }
        public void Cancel()
        {
            if (Cancelling != null)
            {
                // The event data is null rather than EventArgs.Empty, so handlers must not
                // dereference it.
                Cancelling(this, null);
            }
        }
        public void SetState(FileTransferError.TYPE error, FileTransferState.TYPE state)
        {
            // Error is set first because only the State setter raises Updated, so handlers of that
            // event already see the new error.
            Error = error;
            State = state;
        }
        /// <summary>
        /// Shared by the three notifying setters, and it does nothing when no handler is attached.
        /// </summary>
        private void OnUpdate()
        {
            if (Updated != null)
            {
                Updated(this, null);
            }
        }

        #endregion Methods 

        public override string ToString()
        {
            // Reads members of FilePublication, so it relies on the publication passed to the
            // constructor, e.g. "Transferred: 512 of 2048 bytes".
            return String.Format("File transfer <id: {0}, token: \"{1}\" (\"{2}\")> ({3}, {4}):\nParticipant: \"{5}\" (\"{6}\")\nTransferred: {7} of {8} bytes",
                Id, FilePublication.Token, FilePublication.FileName, State, Error, Participant, EndPoint, BytesTransferred, FilePublication.FileSize);
        }
    }
}
