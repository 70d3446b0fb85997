/*
 * Describes one file offer between two participants and tracks its state, checksums and file
 * transfers. Its events report progress to other code. Setting State or adding a transfer raises
 * Updated. Accept raises Accepting only while Pending. Cancel stops the cancel timer and then
 * raises Cancelling. StartCancelTimer arms a one-shot timer that cancels the offer locally if it
 * is still Pending when the timer fires. When built with a directory, a FileSystemWatcher reports
 * size changes there and forwards them through Changed.
 */
using Galdevia.UCA.Logger;
using Galdevia.UCA.SparkManager;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace dorlanix.Info
{
 public class FilePublication
 {
  #region Public properties
  /// <summary>
  /// Set only by a constructor. The parameterless constructor supplies a fresh Guid, and the Guid
  /// constructor reuses a known token.
  /// </summary>
  public Guid Token { get; private set; }
  public string FileName { set; get; }
  public string FilePath { set; get; }
  public long FileSize { set; get; }
  public InstantMessageSession Session { set; get; }
  public string Participant { set; get; }
  public System.Net.IPEndPoint EndPoint { set; get; }
  public bool IsOutgoing { set; get; }
  public string EncryptionKey { set; get; }
  public int BlobLength { set; get; }
  public int EncryptionAlgorithm { set; get; }
  public int ChecksumAlgorithm { set; get; }
  public string LocalChecksumValue { set; get; }
  public bool IsChecksumValueSent { set; get; }
  public bool IsUpdateRequired { set; get; }
  public string RemoteChecksumValue
  {
   set
   {
    remoteChecksumValue = value;
   }

   get
   {
    return remoteChecksumValue;
   }
  }

  /// <summary>
  /// Every assignment raises Updated with a null AddedFileTransfer, even when the new state equals
  /// the old one.
  /// </summary>
  public FilePublicationState State
  {
   set
   {
    state = value;
    OnUpdate(null);
   }
   get
   {
    return state;
   }
  }

  public event EventHandler<FilePublicationUpdatedEventArgs> Updated;
  public event EventHandler Accepting;
  public event EventHandler<FilePublicationCancellingEventArgs> Cancelling;
  #endregion

  #region Constructors

  /// <summary>
  /// The watcher filter reads FileName while it is still null in this constructor, so the watcher
  /// sees the whole directory; FilePublicationChanged passes on only changes to FileName.
  /// </summary>
  public FilePublication(string DirectoryPath = null)
            : this(Guid.NewGuid())
  {
   IsChecksumValueSent = false;
   if (!string.IsNullOrEmpty(DirectoryPath))
   {
    this.FileWatcher = new FileSystemWatcher(DirectoryPath);
    this.FileWatcher.Filter = FileName;
    // Only size changes are reported, so Changed fires while data is still being written to a
    // file.
    this.FileWatcher.NotifyFilter = NotifyFilters.Size;
    this.FileWatcher.EnableRaisingEvents = true;
    this.FileWatcher.Changed += new FileSystemEventHandler(FilePublicationChanged);
   }
  }
  /// <summary>
  /// The field initializer runs through the Guid constructor, so both constructors start with an
  /// empty observable list.
  /// </summary>
  public Collection<FileTransfer> fileTransfers = new ObservableCollection<FileTransfer>();
  public FilePublication(Guid token)
  {
   Token = token;
  }
  #endregion


  #region Methods

  /// <summary>
  /// Updated fires before the Id check, so listeners hear about every transfer, including one with
  /// Id -1 that is never stored.
  /// </summary>
  public void AddFileTransfer(FileTransfer fileTransfer)
  {
   OnUpdate(fileTransfer);
   if (fileTransfer.Id > -1)
   {
    fileTransfers.Add(fileTransfer);
   }
  }

  /// <summary>
  /// FilePath is stored before Accepting fires, so handlers can read the chosen path. In any other
  /// state the call does nothing.
  /// </summary>
  public void Accept(string filePath)
  {
   if (this.State == FilePublicationState.Pending)
   {
    this.FilePath = filePath;
    if (Accepting != null)
    {
     Accepting(this, null);
    }
   }
  }

  /// <summary>
  /// Uses ordinal string equality, so the values must match in case as well as content. Two null
  /// values also compare equal.
  /// </summary>
  public bool VerifyChecksum()
  {
   return LocalChecksumValue == RemoteChecksumValue;
  }

  public void Cancel(bool remotely, string participant = null)
  {
   // The timer is stopped first, so a pending timeout cannot raise a second Cancelling after this
   // one.
   this.StopCancelTimer();

   if (Cancelling != null)
   {
    Cancelling(this, new FilePublicationCancellingEventArgs { Remotely = remotely, Participant = participant });
   }
  }

  public void StartCancelTimer(long ms)
  {
   // System.Threading.Timer runs the callback on a thread-pool thread, so Cancelling can be raised
   // off the UI thread. The period is Timeout.Infinite, so the callback fires only once, after ms
   // milliseconds.
   this.timer = new Timer((object x) =>
   {
    if (this.State == FilePublicationState.Pending)
    {
     this.Cancel(false, null);
    }
   }, null, ms, Timeout.Infinite);
  }

  public void StopCancelTimer()
  {
   // Interlocked.Exchange swaps the field to null atomically, so when callers race, only one of
   // them gets the timer and disposes it.
   var oldTimer = Interlocked.Exchange(ref timer, null);
   if (oldTimer != null)
   {
    oldTimer.Dispose();
   }
  }

  /// <summary>Called when the file publication has been updated.</summary>
  private void OnUpdate(FileTransfer fileTransfer)
  {
   if (Updated != null)
   {
    Updated(this, new FilePublicationUpdatedEventArgs { AddedFileTransfer = fileTransfer });
   }
  }
  public override string ToString()
  {
   // For example, an incoming offer of a 2048-byte file to one participant produces three lines.
   // They start with "Incoming file publication", then give the file line with its size in bytes,
   // then the participant and endpoint.
   return string.Format("{0} file publication \"{1}\" ({2}):\n" +
        "File - \"{3}\" (\"{4}\"), {5} bytes\n" +
        "Participant: \"{6}\", (\"{7}\")", IsOutgoing ? "Outgoing" : "Incoming", Token, State,
        FileName, FilePath, FileSize, Participant, EndPoint);
  }
  #endregion

  #region File Watcher Implementation
  /// <summary>
  /// To determine file transfer status is complete or not 
  /// </summary>
  public FileSystemWatcher FileWatcher { get; private set; }
  public event FileSystemEventHandler Changed;
  private void FilePublicationChanged(object sender, FileSystemEventArgs e)
  {
   // The name match ignores case. Handlers receive this publication as the sender instead of the
   // watcher.
   if (Changed != null && (FileName == null || string.Equals(e.Name, FileName, StringComparison.OrdinalIgnoreCase)))
   {
    this.Changed(this, e);
   }
  }
  #endregion


  #region Private members

  private FilePublicationState state = FilePublicationState.Pending;
  private string remoteChecksumValue;
  private Timer timer;

  #endregion
 }

 public class FilePublicationUpdatedEventArgs : EventArgs
 {
  /// <summary>
  /// Null when the update comes from a State change.
  /// </summary>
  public FileTransfer AddedFileTransfer { get; set; }
 }

 public class FilePublicationCancellingEventArgs : EventArgs
 {
  /// <summary>
  /// Cancel passes false when the cancel timer expires.
  /// </summary>
  public bool Remotely { get; set; }
  public string Participant { get; set; }
 }
}
