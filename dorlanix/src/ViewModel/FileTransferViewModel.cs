using System;

using dorlanix.Info;

namespace dorlanix.ViewModel
{
    /// <summary>
    /// One transfer of a shared file, to one recipient, as the file panel lists it.
    /// </summary>
    public class FileTransferViewModel : ViewModelBase
    {
        public FileTransferViewModel(FileTransfer transfer)
        {
            Transfer = transfer;
            transfer.Updated += (sender, e) => OnPropertyChanged("Transfer");
        }

        public FileTransfer Transfer { get; private set; }
    }
}
