/*
 * Runs peer-to-peer file sharing over instant messages. To share a file, the manager registers a
 * publication and asks the engine to publish it. When the engine replies with an endpoint and key
 * data, the offer goes out to the chat session as a {{__file__}} command string.
 * HandleInstantMessage parses command strings from peers against a fixed series of regexes, and
 * HandleInternalMessage consumes engine responses and transfer events. Both work on three shared
 * concurrent maps: publications by token, transfers by token plus engine id, and parked
 * participant names by token plus endpoint. Checksum values exchanged after a finished transfer
 * decide whether a publication is unpublished, re-requested or marked with an error.
 */
using System;
using System.Net;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using System.Linq;
using Galdevia.UCA.SparkManager;
using Galdevia.UCA.PresenceNotificationService.Contract;
using CommonServiceLocator;
using System.Collections.Concurrent;

namespace dorlanix.Info
{
    /// <summary>
    /// Every lookup goes through this instance's maps. Chat messages and engine events for a
    /// publication must therefore reach the same FileManager that registered it. Otherwise the
    /// token lookups fail and the input is ignored or logged as unhandled.
    /// </summary>
    public class FileManager
    {
        /// <summary>
        /// File published event. Occurs when new file publication is received/created.
        /// </summary>
        public event EventHandler<FilePublishedEventArgs> FilePublished;

        /// <summary>
        /// Add file to share.
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <param name="filePath">File path.</param>
        /// <param name="session">File publication session.</param>
        /// <returns>Result of add file operation.</returns>
        public bool PublishFile(string fileName, string filePath, InstantMessageSession session)
        {
            // The result stays false, and no request is sent, unless the name is non-blank, the
            // file exists and its length is at most 4294967263 bytes. True only means the publish
            // request went to the engine. Whether the publication actually succeeds is decided
            // later, when PublishFileResponse arrives.
            bool res = false;

            // Check whether the file exists
            var fileInfo = new FileInfo(filePath);
            // File size must not exceed 4294967263 bytes
            if (!string.IsNullOrWhiteSpace(fileName) && fileInfo.Exists && fileInfo.Length <= 4294967263L)
            {
                // The publication produces its own Token, which is read back below as the map key
                // and sent in the request. Nothing here sets EndPoint or the key data; those come
                // from the engine's PublishFileResponse.
                var filePub = new FilePublication(fileInfo.DirectoryName)
                                  {
                                      FileName = fileName,
                                      FilePath = filePath,
                                      FileSize = fileInfo.Length,
                                      Session = session,
                                      IsOutgoing = true
                                  };
                // Changed is wired only for outgoing publications. Its handler watches the shared
                // file's size and sends FileChanged notices to peers, until the first transfer
                // starts and switches the watcher off.
                filePub.Cancelling += FilePublicationCancelling;
                filePub.Changed += FilePublicationChanged;
                // Registration must happen before the request is sent, because the
                // PublishFileResponse handler finds the publication by token. A response for an
                // unregistered token reaches the failure branch and is only logged. If the token
                // already exists, TryAdd keeps the existing entry and adds nothing.
                filePublications.TryAdd(filePub.Token, filePub);

                // The request carries only the token and the path. The listening address, port,
                // key, key length and algorithms are filled in from the engine's answer.
                var request = new PublishFileRequest()
                                  {
                                      token = filePub.Token.ToString(),
                                      filePath = filePath,
                                  };

                engine.SendMessage(request);

                res = true;
            }

            return res;
        }

        /// <summary>
        /// Handle incoming instant message along with file publication start/termination commands.
        /// </summary>
        /// <param name="instantMessage">Instant message.</param>
        /// <param name="session">Message session.</param>
        /// <param name="alertNeeded">True if incomint instant message contains file publication offer that requires visual notification, otherwise - false.</param>
        /// <returns>True if instant message contains file publication offer or file transfer start/termination command, otherwise - false.</returns>
        public bool HandleInstantMessage(InstantMessage instantMessage, InstantMessageSession session, out bool alertNeeded)
        {
            // handled turns true as soon as exactly one command pattern matches, even when a later
            // field fails to parse and the method returns early. The caller therefore learns that
            // the text was a command, while a malformed command causes no state change.
            bool handled = false;
            // Only a fully parsed new-format FilePub offer sets this to true.
            alertNeeded = false;

            // Look for {{__file__}}<...><...><...>..<...> commands appearing in message content string
            var content = instantMessage.Content;
            // This is the raw sender id. Every place that stores it first passes it through
            // Utility.GetXMPPBaseUserId, so stored participant values and later comparisons use
            // that form.
            string participant = instantMessage.From;

            // The content may arrive wrapped as XHTML. If ConvertToOriginalFormat yields parseable
            // XML, the element's concatenated text replaces the content, so the regexes see the
            // plain command text. Parse errors are swallowed, and the original content is matched
            // instead.
            try
            {
                XElement xelement = XElement.Parse(XHTMLUtility.ConvertToOriginalFormat(content));
                if (xelement != null)
                {
                    content = xelement.Value;
                }
            }
            catch
            { }

            // The order of checks matters. oldFilePubRegex is a prefix of filePubRegex, and
            // oldRecipientIdRegex is a prefix of recipientIdRegex, so the longer pattern must be
            // tried first. Count == 1 requires exactly one command; a message holding two commands
            // of the same kind falls through every branch and is reported as not handled.
            var matches = filePubRegex.Matches(content);

            // If content string contains new FilePub command
            if (matches.Count == 1)
            {
                // Ignore the command if the instant message is invalid
                if (instantMessage.IsError)
                {
                    // An error message that carries an offer has its command text blanked and is
                    // reported as not handled. No publication is created for it.
                    instantMessage.Content = string.Empty;
                    return false;
                }
                // From here on, each failed field parse returns true with nothing registered. The
                // FilePublication built below is simply discarded, and no alert is raised.
                handled = true;

                // Try parse FilePub command
                Match match = matches[0];
                // This is the sender's token. Reusing it for the local entry lets later
                // CancelFilePub, Checksum, FileChanged and error commands for the same token find
                // this publication.
                Guid token;
                if (!Guid.TryParse(match.Groups["Token"].Value, out token))
                {
                    return handled;
                }

                var filePub = new FilePublication(token);

                IPAddress ip;
                // IpAddress text must already start with a digit to have matched the regex.
                // TryParse then rejects text such as "1.2.3.x".
                if (!IPAddress.TryParse(match.Groups["IpAddress"].Value, out ip))
                {
                    return handled;
                }

                ushort port;
                // A ushort parse bounds the port to 0..65535. For example, "70000" fails and the
                // offer is dropped.
                if (!ushort.TryParse(match.Groups["Port"].Value, out port))
                {
                    return handled;
                }

                filePub.EndPoint = new IPEndPoint(ip, port);

                string fileName = match.Groups["FileName"].Value;
                if (string.IsNullOrWhiteSpace(fileName))
                {
                    return handled;
                }

                filePub.FileName = fileName;

                long fileSize;
                // "-1" parses as a long but fails the sign check, so the size must be zero or
                // positive.
                if (!long.TryParse(match.Groups["FileSize"].Value, out fileSize) || fileSize < 0)
                {
                    return handled;
                }

                filePub.FileSize = fileSize;

                // A blank key rejects the offer. The key text is kept as-is and later sent back to
                // the engine in AcceptFileRequest.
                string encryptionKey = match.Groups["EncryptionKey"].Value;
                if (string.IsNullOrWhiteSpace(encryptionKey))
                {
                    return handled;
                }

                filePub.EncryptionKey = encryptionKey;

                int keyLength;
                if (!int.TryParse(match.Groups["KeyLength"].Value, out keyLength))
                {
                    return handled;
                }
                // KeyLength is stored in BlobLength. AcceptFileRequest reads that property back as
                // keyLength.
                filePub.BlobLength = keyLength;

                int encryptionAlgorithm;
                if (!int.TryParse(match.Groups["EncryptionAlgorithm"].Value, out encryptionAlgorithm))
                {
                    return handled;
                }
                filePub.EncryptionAlgorithm = encryptionAlgorithm;

                int checksumAlgorithm;
                if (!int.TryParse(match.Groups["ChecksumAlgorithm"].Value, out checksumAlgorithm))
                {
                    return handled;
                }
                filePub.ChecksumAlgorithm = checksumAlgorithm;

                // The session is kept so replies such as RecipientId, Checksum and CancelFilePub
                // go back through the same conversation.
                filePub.Session = session;
                filePub.Participant = Utility.GetXMPPBaseUserId(participant);
                filePub.IsOutgoing = false;

                // The log call formats the whole publication through its string form.
                Log.DorlaNixLogger.LoggerInstance.LogDebug("Instant Message - incoming file publication:\n{0}", filePub);

                // Incoming publications subscribe to Accepting instead of Changed, because there
                // is no local file to watch. Accepting leads to FilePublicationAccepting, which
                // sends AcceptFileRequest using the endpoint and key parsed above.
                filePub.Cancelling += FilePublicationCancelling;
                filePub.Accepting += FilePublicationAccepting;
                // The publication is registered before FilePublished is raised, so a subscriber
                // that accepts or cancels at once finds it in the map.
                filePublications.TryAdd(filePub.Token, filePub);

                OnFilePublished(filePub);

                // The alert flag is set only after the publication is registered and announced.
                alertNeeded = true;

                return handled;
            }

            //Look for {{__file__}}<FilePub><Token><IpAddress><Port:8080><FileName:<fileName>><FileSize:<fileSize>> command
            matches = oldFilePubRegex.Matches(content);

            // Reached only when the full pattern did not match exactly once. The offer comes from
            // a peer whose command lacks the encryption fields, so it is rejected.
            if (matches.Count == 1)
            {
                handled = true;

                // Try parse OldFilePub command
                Match match = matches[0];

                Guid token;
                if (!Guid.TryParse(match.Groups["Token"].Value, out token))
                {
                    return handled;
                }

                // This publication is never added to filePublications. Later commands carrying
                // this token therefore find nothing to act on.
                var filePub = new FilePublication(token);

                string fileName = match.Groups["FileName"].Value;
                if (string.IsNullOrWhiteSpace(fileName))
                {
                    return handled;
                }

                filePub.FileName = fileName;
                filePub.Session = session;
                filePub.Participant = Utility.GetXMPPBaseUserId(participant);
                filePub.IsOutgoing = false;

                // The offer is still announced, so listeners can show it along with the
                // compatibility error set just below.
                OnFilePublished(filePub);

                // This is a placeholder transfer with id 0 and endpoint IPAddress.None port 0. No
                // engine transfer exists for it; it only carries the halted compatibility-error
                // state for display.
                var fileTransfer = new FileTransfer(0, filePub, new IPEndPoint(IPAddress.None, 0));
                filePub.AddFileTransfer(fileTransfer);
                fileTransfer.SetState(FileTransferError.TYPE.FT_COMPATIBILITY_ERROR, FileTransferState.TYPE.FT_HALTED);

                Log.DorlaNixLogger.LoggerInstance.LogDebug("Instant Message - An incoming publication: Far end client does not support secure file transfer feature. Aborting...");

                // Cancelling is wired just before Cancel(false), so any Cancelling event it raises
                // reaches FilePublicationCancelling. For an incoming publication, that handler
                // also sends CancelFilePub back in a one-to-one session.
                filePub.Cancelling += FilePublicationCancelling;
                filePub.Cancel(false);

                // Returns the same value handled holds.
                return true;
            }

            //Look for {{__file__}}<CancelFilePub><Token> command
            matches = cancelFilePubRegex.Matches(content);

            // A peer withdraws a publication. Unknown tokens are ignored but still count as
            // handled.
            if (matches.Count == 1)
            {
                handled = true;

                // Try parse CancelFilePub command
                Match match = matches[0];

                Guid token;
                if (!Guid.TryParse(match.Groups["Token"].Value, out token))
                {
                    return handled;
                }

                FilePublication filePub;
                if (!filePublications.TryGetValue(token, out filePub))
                {
                    return handled;
                }

                Log.DorlaNixLogger.LoggerInstance.LogDebug("Instant Message - cancel file publication:\n{0}", filePub);

                // Passes true together with the sender's base id, which is the remote form of
                // cancellation. FilePublicationCancelling treats remote cancels differently from
                // local ones, for example ignoring them for outgoing publications in multi-user
                // sessions.
                filePub.Cancel(true, Utility.GetXMPPBaseUserId(participant));

                return handled;
            }

            //Look for {{__file__}}<RecipientId><Token><IpAddress><Port:8080><SecureTransfer:true> command
            matches = recipientIdRegex.Matches(content);

            // A receiver sends this once its transfer starts (see SendRecipientIdMessage), so the
            // sender can tie the connecting endpoint to a participant. This message and the
            // engine's FileTransferStartedEvent can arrive in either order. Both sides build the
            // endpoint with port 0, so the usual form is "<address>:0".
            if (matches.Count == 1)
            {
                handled = true;

                Match match = matches[0];

                Guid token;
                if (!Guid.TryParse(match.Groups["Token"].Value, out token))
                {
                    return handled;
                }

                IPAddress ip;
                if (!IPAddress.TryParse(match.Groups["IpAddress"].Value, out ip))
                {
                    return handled;
                }

                ushort port;
                if (!ushort.TryParse(match.Groups["Port"].Value, out port))
                {
                    return handled;
                }

                IPEndPoint endPoint = new IPEndPoint(ip, port);

                Log.DorlaNixLogger.LoggerInstance.LogDebug("Instant Message - recipient Id: \"{0}\" (\"{1}\")", participant, endPoint);

                // This matches on token and endpoint equality, and FirstOrDefault yields null when
                // the transfer has not been registered yet.
                var fileTransfer = (from x in fileTransfers where (x.Key.Item1 == token) && x.Value.EndPoint.Equals(endPoint) select x.Value).FirstOrDefault();
                if (fileTransfer != null)
                {
                    // The participant recorded here is what DecryptionError and
                    // ChecksumVerification handling later use to find this participant's transfer.
                    fileTransfer.Participant = Utility.GetXMPPBaseUserId(participant);

                    // If the transfer already carries the IM error flag, the EncryptionError
                    // message can now be addressed to the now-known participant. This happens only
                    // for outgoing publications.
                    if (fileTransfer.IsIMErrorReceived)
                    {
                        FilePublication filePub;
                        if (filePublications.TryGetValue(token, out filePub) && filePub.IsOutgoing)
                        {
                            SendEncryptionErrorMessage(filePub, fileTransfer.Participant);
                        }
                    }
                }
                else
                {
                    // The transfer is not known yet, so the name is parked under (token,
                    // endpoint). The FileTransferStartedEvent handler removes the entry and copies
                    // it onto the new transfer. If the key already exists, TryAdd keeps the first
                    // name.
                    FilePublication filePub;
                    if (filePublications.TryGetValue(token, out filePub) && filePub.IsOutgoing)
                    {
                        participantEndPoints.TryAdd(new Tuple<Guid, IPEndPoint>(token, endPoint), Utility.GetXMPPBaseUserId(participant));
                    }
                }

                return handled;
            }

            //Look for {{__file__}}<RecipientId><Token><IpAddress><Port:8080> command
            matches = oldRecipientIdRegex.Matches(content);

            // A peer answering with the shorter RecipientId form cannot do secure transfer, so its
            // transfer is aborted. As with RecipientId, either this message or the engine start
            // event may come first.
            if (matches.Count == 1)
            {
                handled = true;

                Match match = matches[0];

                Guid token;
                if (!Guid.TryParse(match.Groups["Token"].Value, out token))
                {
                    return handled;
                }

                IPAddress ip;
                if (!IPAddress.TryParse(match.Groups["IpAddress"].Value, out ip))
                {
                    return handled;
                }

                ushort port;
                if (!ushort.TryParse(match.Groups["Port"].Value, out port))
                {
                    return handled;
                }

                IPEndPoint endPoint = new IPEndPoint(ip, port);
                // try to get filetransfer with same token and endpoint
                var fileTransfer = (from x in fileTransfers where (x.Key.Item1 == token) && x.Value.EndPoint.Equals(endPoint) select x.Value).FirstOrDefault();
                if (fileTransfer != null)
                {
                    // The transfer is halted with a compatibility error before Cancel. A
                    // registered transfer has FileTransferCancelling wired, which sends the engine
                    // a CancelFileTransferRequest.
                    fileTransfer.SetState(FileTransferError.TYPE.FT_COMPATIBILITY_ERROR, FileTransferState.TYPE.FT_HALTED);

                    Log.DorlaNixLogger.LoggerInstance.LogDebug("Instant Message - recipient Id: Cancel file transfer...");

                    fileTransfer.Cancel();

                    // With this flag set, the later FileTransferFinishedEvent for this transfer is
                    // removed from the map and otherwise skipped, so it does not overwrite the
                    // compatibility error.
                    fileTransfer.IsIMErrorReceived = true;

                    //find file pub and cancel it
                    FilePublication filePub = fileTransfer.FilePublication;
                    // In a one-to-one session the whole publication is cancelled. In a multi-user
                    // session it stays open for other participants, and a cancel timer starts only
                    // when no other transfer of it is still active.
                    if (!filePub.Session.IsMultiUser)
                    {
                        Log.DorlaNixLogger.LoggerInstance.LogDebug("Instant Message - recipient Id: Cancel file publication...");
                        filePub.Cancel(false);
                    }
                    else if (!fileTransfers.Where(x => x.Value.FilePublication == filePub && x.Value.State == FileTransferState.TYPE.FT_ACTIVE).Any())
                    {
                        filePub.StartCancelTimer(this.cancellationDelay);
                    }
                }
                else
                {
                    // The message arrived before the engine's start event. A flagged placeholder
                    // with id 0 and this endpoint is attached to the outgoing publication. The
                    // start-event handler later finds it by endpoint and flag, and aborts the real
                    // transfer.
                    FilePublication filePub;
                    if (filePublications.TryGetValue(token, out filePub) && filePub.IsOutgoing)
                    {
                        fileTransfer = new FileTransfer(0, filePub, endPoint);
                        fileTransfer.IsIMErrorReceived = true;
                        filePub.AddFileTransfer(fileTransfer);
                    }
                }

                Log.DorlaNixLogger.LoggerInstance.LogDebug("Instant Message - recipient Id: Far end client does not support secure file transfer feature. Aborting...");

                return handled;
            }

            //Look for {{__file__}}<EncryptionError><Token><Participant> command
            matches = encryptionErrorRegex.Matches(content);

            // The peer reports a file open error, naming a participant.
            if (matches.Count == 1)
            {
                handled = true;

                Match match = matches[0];

                Guid token;
                if (!Guid.TryParse(match.Groups["Token"].Value, out token))
                {
                    return handled;
                }

                FilePublication filePub;
                if (!filePublications.TryGetValue(token, out filePub))
                {
                    return handled;
                }

                // A blank participant field leaves all state unchanged.
                string participantCode = match.Groups["Participant"].Value;
                if (string.IsNullOrWhiteSpace(participantCode))
                {
                    return handled;
                }

                // Contains is a substring test, so this side acts whenever the participant text
                // includes the session's CurrentUser. Only the first transfer in the publication's
                // list is halted with FT_OPEN_ERROR, flagged, and removed from that list. It stays
                // in the token-plus-id map until its finished event arrives.
                if (participantCode.Contains(session.CurrentUser) && filePub.fileTransfers.Count > 0 && filePub.fileTransfers[0] != null)
                {
                    filePub.fileTransfers[0].SetState(FileTransferError.TYPE.FT_OPEN_ERROR, FileTransferState.TYPE.FT_HALTED);
                    filePub.fileTransfers[0].IsIMErrorReceived = true;
                    filePub.fileTransfers.RemoveAt(0);
                }

                Log.DorlaNixLogger.LoggerInstance.LogDebug("Instant Message - encryption error received:\n{0}", filePub);

                return handled;
            }

            //Look for {{__file__}}<DecryptionError><Token> command
            matches = decryptionErrorRegex.Matches(content);

            // The receiver reports that it could not decrypt. Only the publishing side reacts.
            if (matches.Count == 1)
            {
                handled = true;

                Match match = matches[0];

                Guid token;
                if (!Guid.TryParse(match.Groups["Token"].Value, out token))
                {
                    return handled;
                }

                FilePublication filePub;
                if (!filePublications.TryGetValue(token, out filePub))
                {
                    return handled;
                }

                if (filePub.IsOutgoing)
                {
                    // The failing transfer is found by comparing the sender's base id with each
                    // transfer's Participant. The participant was recorded from RecipientId or
                    // from the parked participantEndPoints entry.
                    var fileTransfer = filePub.fileTransfers.Where(x => x.Participant == Utility.GetXMPPBaseUserId(participant)).FirstOrDefault();
                    if (fileTransfer != null)
                    {
                        fileTransfer.SetState(FileTransferError.TYPE.FT_DECRYPTION_ERROR, FileTransferState.TYPE.FT_HALTED);
                        fileTransfer.IsIMErrorReceived = true;
                        filePub.fileTransfers.Remove(fileTransfer);
                    }

                    if (!filePub.Session.IsMultiUser)
                    {
                        // Stopping first means any running timer is replaced by a fresh
                        // cancellationDelay countdown. This includes the decryptionErrorDelay
                        // timer started when the transfer finished in FT_WAIT_FOR_DECRYPTION.
                        filePub.StopCancelTimer();
                        filePub.StartCancelTimer(this.cancellationDelay);
                    }
                    else
                    {
                        // In a multi-user session, the publication is scheduled for cancellation
                        // only when none of its transfers in fileTransfers is still active.
                        if (!fileTransfers.Where(x => x.Value.FilePublication == filePub && x.Value.State == FileTransferState.TYPE.FT_ACTIVE).Any())
                        {
                            filePub.StartCancelTimer(this.cancellationDelay);
                        }
                    }
                }

                Log.DorlaNixLogger.LoggerInstance.LogDebug("Instant Message - Decryption error received:\n{0}", filePub);

                return handled;
            }

            //Look for {{__file__}}<Checksum><Token><Checksum> command
            matches = checksumRegex.Matches(content);

            // Checksum values are compared on whichever side holds both. The sender sends its
            // value when its transfer finishes. If the receiver's own transfer already finished,
            // LocalChecksumValue is set and the comparison happens here; otherwise the
            // FileTransferFinishedEvent handler compares on arrival.
            if (matches.Count == 1)
            {
                handled = true;

                Match match = matches[0];

                // The pattern lists the Checksum field before Token, matching the order
                // SendChecksumMessage writes them.
                string checksumValue = match.Groups["Checksum"].Value;
                if (string.IsNullOrWhiteSpace(checksumValue))
                {
                    return handled;
                }

                Guid token;
                if (!Guid.TryParse(match.Groups["Token"].Value, out token))
                {
                    return handled;
                }

                FilePublication filePub;
                if (!filePublications.TryGetValue(token, out filePub))
                {
                    return handled;
                }

                // The remote value is stored even when no comparison can happen yet, so the
                // receiver's finished-event handler can use it.
                filePub.RemoteChecksumValue = checksumValue;

                if (!string.IsNullOrEmpty(filePub.LocalChecksumValue))
                {
                    if (!filePub.VerifyChecksum())
                    {
                        //check if update is required
                        if (filePub.IsUpdateRequired)
                        {
                            var request = new AcceptFileRequest()
                            {
                                token = filePub.Token.ToString(),
                                filePath = filePub.FilePath,
                                ipAddress = filePub.EndPoint.Address.ToString(),
                                port = filePub.EndPoint.Port,
                                encryptionKey = filePub.EncryptionKey,
                                keyLength = filePub.BlobLength,
                                fileSize = (ulong)filePub.FileSize,
                                encryptionAlgorithm = filePub.EncryptionAlgorithm,
                                checksumAlgorithm = filePub.ChecksumAlgorithm,
                            };

                            engine.SendMessage(request);
                            filePub.LocalChecksumValue = string.Empty;
                            filePub.RemoteChecksumValue = string.Empty;
                            filePub.IsUpdateRequired = false;
                            Log.DorlaNixLogger.LoggerInstance.LogError("File size has changed, but has not updated on receiver side before trasnfer end.");
                        }
                        else
                        {
                            // In a true mismatch, the sender is told the result was false. The
                            // first transfer is halted with a checksum error and removed from the
                            // list. Clearing the local value means a repeated Checksum message is
                            // stored without being compared.
                            SendChecksumVerificationMessage(filePub, false);
                            //set file transfer state to checksum error
                            if (filePub.fileTransfers.Count > 0 && filePub.fileTransfers[0] != null)
                            {
                                filePub.fileTransfers[0].SetState(FileTransferError.TYPE.FT_CHECKSUM_ERROR, FileTransferState.TYPE.FT_HALTED);
                                filePub.fileTransfers.Remove(filePub.fileTransfers[0]);
                            }

                            filePub.LocalChecksumValue = string.Empty;
                        }
                    }
                    else
                    {
                        // On a match, the sender is told the check succeeded and the receiver
                        // unpublishes locally. The false argument marks the cancellation as local.
                        SendChecksumVerificationMessage(filePub, true);
                        this.UnpublishFile(filePub, false);
                    }
                }

                Log.DorlaNixLogger.LoggerInstance.LogDebug("Instant Message - Checksum value received from far end.\n");

                return handled;
            }

            //Look for {{__file__}}<ChecksumVerification><Token><...> command
            matches = checksumVerificationRegex.Matches(content);

            // This is the sender's view of the receiver's checksum check. Incoming publications
            // ignore it apart from logging.
            if (matches.Count == 1)
            {
                handled = true;

                Match match = matches[0];

                Guid token;
                if (!Guid.TryParse(match.Groups["Token"].Value, out token))
                {
                    return handled;
                }

                FilePublication filePub;
                if (!filePublications.TryGetValue(token, out filePub))
                {
                    return handled;
                }

                if (filePub.IsOutgoing)
                {
                    bool result;

                    // bool.TryParse accepts "True" or "False" in any letter case. That covers the
                    // text string.Format writes for a bool in SendChecksumVerificationMessage.
                    if (!bool.TryParse(match.Groups["Result"].Value, out result))
                    {
                        return handled;
                    }

                    if (result == true)
                    {
                        // On success, a one-to-one publication is finished and unpublished. A
                        // multi-user publication stays open for other participants.
                        if (!filePub.Session.IsMultiUser)
                        {
                            UnpublishFile(filePub, false);
                        }
                    }
                    else
                    {
                        // On failure, only this participant's transfer is halted and removed. The
                        // cancel timer then follows the same one-to-one versus multi-user rule
                        // used for decryption errors.
                        var fileTransfer = filePub.fileTransfers.Where(x => x.Participant == Utility.GetXMPPBaseUserId(participant)).FirstOrDefault();
                        if (fileTransfer != null)
                        {
                            fileTransfer.SetState(FileTransferError.TYPE.FT_CHECKSUM_ERROR, FileTransferState.TYPE.FT_HALTED);
                            filePub.fileTransfers.Remove(fileTransfer);
                        }

                        if (!filePub.Session.IsMultiUser)
                        {
                            filePub.StartCancelTimer(this.cancellationDelay);
                        }
                        else
                        {
                            if (!fileTransfers.Where(x => x.Value.FilePublication == filePub && x.Value.State == FileTransferState.TYPE.FT_ACTIVE).Any())
                            {
                                filePub.StartCancelTimer(this.cancellationDelay);
                            }
                        }
                    }
                }

                Log.DorlaNixLogger.LoggerInstance.LogDebug("Instant Message - Checksum verification result received from far end.\n");   

                return handled;
            }

            //Look for {{__file__}}<FileChanged><Token><FileName><FileSize> command
            matches = fileChanged.Matches(content);

            // The sender reports a new size for the shared file. Only the FileSize field is used;
            // the FileName group is ignored.
            if (matches.Count == 1)
            {
                // Sharing acceptActionLocker with FilePublicationAccepting means a size update and
                // an accept cannot interleave. An accept therefore either sends the new size
                // itself, or runs before the update and leaves IsUpdateRequired set.
                lock (this.acceptActionLocker)
                {
                    handled = true;
                    // Try parse FileChanged command
                    Match match = matches[0];
                    Guid token;
                    if (!Guid.TryParse(match.Groups["Token"].Value, out token))
                    {
                        return handled;
                    }

                    FilePublication filePub;
                    if (!filePublications.TryGetValue(token, out filePub))
                    {
                        return handled;
                    }

                    
                    long fileSize;
                    if (!long.TryParse(match.Groups["FileSize"].Value, out fileSize) || fileSize < 0)
                    {
                        return handled;
                    }                        

                    filePub.FileSize = fileSize;
                    // IsUpdateRequired stays true until an accept, or a re-request after a
                    // checksum mismatch, carries the new size. It tells the transfer-start and
                    // checksum paths that the size changed after the offer.
                    filePub.IsUpdateRequired = true;

                    // The engine is told directly only when the first transfer is already active.
                    // Otherwise the new size is sent with the next AcceptFileRequest or at
                    // transfer start.
                    if (filePub.fileTransfers.Any() && filePub.fileTransfers[0].State == FileTransferState.TYPE.FT_ACTIVE)
                    {
                        var request = new UpdateFileSizeRequest()
                        {
                            id = filePub.fileTransfers[0].Id,
                            token = filePub.Token.ToString(),
                            fileSize = (ulong)filePub.FileSize,
                        };
                        engine.SendMessage(request);
                    }
                }
            }            

            // False here means no command pattern matched exactly once, so the text is ordinary
            // chat.
            return handled;
        }

        /// <summary>
        /// Handle internal messasge.
        /// </summary>
        /// <param name="message">Internal message.</param>
        public void HandleInternalMessage(object message)
        {
            // Dispatch is on the message's runtime type. A type not listed below is ignored
            // without logging.
            if (message is PublishFileResponse)
            {
                var response = message as PublishFileResponse;
                bool handled = false;
                FilePublication filePub = null;
                Guid token;
                IPAddress ip;

                // The && chain stops at the first false test. filePub is therefore set only when
                // the status is 0 and the token is registered. The address must parse, and the
                // port must lie in 0..65535.
                if ((response.statusCode == 0) &&
                    Guid.TryParse(response.token, out token) && filePublications.TryGetValue(token, out filePub) &&
                    IPAddress.TryParse(response.ipAddress, out ip) &&
                    response.port >= 0 && response.port <= 65535)
                {
                    filePub.EndPoint = new IPEndPoint(ip, response.port);
                    // Starting the timer here lets a publication that nobody takes be cancelled
                    // after cancellationDelay, which is FileTransferTimeOut seconds times 1000,
                    // e.g. 30 becomes 30000 ms. FileTransferStartedEvent stops the timer on the
                    // publishing side.
                    filePub.StartCancelTimer(this.cancellationDelay);

                    filePub.EncryptionKey = response.encryptionKey;
                    filePub.BlobLength = response.keyLength;
                    filePub.EncryptionAlgorithm = response.encryptionAlgorithm;
                    filePub.ChecksumAlgorithm = response.checksumAlgorithm;

                    // The offer goes to the chat first, then local listeners are notified. The
                    // offer text needs the endpoint and key fields just copied from the response.
                    SendPublishFileMessage(filePub);
                    OnFilePublished(filePub);

                    handled = true;

                    Log.DorlaNixLogger.LoggerInstance.LogDebug("File has been published successfully:\n{0}", filePub);
                }

                if (!handled)
                {
                    // Because of the short-circuit above, a non-zero status or an unknown token
                    // reaches this null branch, which only logs. A non-null filePub means the
                    // address or port failed, so the publication is dismantled and dropped.
                    if (filePub == null)
                    {
                        Log.DorlaNixLogger.LoggerInstance.LogError("TryRemove(filePub...) not performed due to filePub == null ");
                    }
                    else
                    {
                        filePub.Cancelling -= FilePublicationCancelling;
                        filePub.Accepting -= FilePublicationAccepting;
                        filePub.Changed -= FilePublicationChanged;
                        filePub.FileWatcher.EnableRaisingEvents = false;
                        filePublications.TryRemove(filePub.Token, out filePub);
                    }

                    Log.DorlaNixLogger.LoggerInstance.LogError("Unable to handle PublishFileResponse (error code: {0})", response.statusCode);
                }
            }
            else if (message is CancelPublishFileResponse)
            {
                // This finishes what UnpublishFile starts for outgoing publications. The map entry
                // is removed only after the engine confirms.
                var response = message as CancelPublishFileResponse;

                bool handled = false;

                FilePublication filePub = null;
                Guid token;

                if ((response.statusCode == 0) && Guid.TryParse(response.token, out token) && filePublications.TryRemove(token, out filePub))
                {
                    filePub.Cancelling -= FilePublicationCancelling;
                    filePub.Accepting -= FilePublicationAccepting;

                    if (filePub.fileTransfers.Count > 0)
                    {
                        filePub.fileTransfers.RemoveAt(0);
                    }

                    // response.remotely echoes the flag that UnpublishFile put in the request, so
                    // the final state records who cancelled.
                    filePub.State = response.remotely ? FilePublicationState.CancelledRemotely : FilePublicationState.Cancelled;

                    // Keys are copied with ToArray before removal, so every parked participant for
                    // this token is dropped without enumerating while removing.
                    foreach (var participantEndPoint in (from x in participantEndPoints where x.Key.Item1 == filePub.Token select x.Key).ToArray())
                    {
                        string removedParticipant;
                        participantEndPoints.TryRemove(participantEndPoint, out removedParticipant);
                    }

                    handled = true;

                    Log.DorlaNixLogger.LoggerInstance.LogDebug("File publication has been cancelled:\n{0}", filePub);
                }

                if (!handled)
                {
                    Log.DorlaNixLogger.LoggerInstance.LogError("Unable to handle CancelPublishFileResponse (error code: {0})", response.statusCode);
                }
            }
            else if (message is FileTransferStartedEvent)
            {
                // The engine reports that a transfer connection started. The side is chosen by
                // IsOutgoing.
                var evt = message as FileTransferStartedEvent;
                bool handled = false;
                Guid token;

                FilePublication filePub = null;
                if (Guid.TryParse(evt.token, out token) && filePublications.TryGetValue(token, out filePub))
                {
                    // Sender side
                    if (filePub.IsOutgoing)
                    {
                        IPAddress ip;
                        if (IPAddress.TryParse(evt.ipAddress, out ip))
                        {
                            // Port 0 is used so this endpoint equals the keys and transfers
                            // created from RecipientId messages, which are built the same way.
                            IPEndPoint endPoint = new IPEndPoint(ip, 0);

                            // A transfer has begun, so the idle cancellation started at publish
                            // time is stopped.
                            filePub.StopCancelTimer();

                            // A flagged transfer with this endpoint means an old-form RecipientId
                            // from this peer arrived first. The real engine transfer is then taken
                            // over and aborted.
                            FileTransfer fileTransfer = filePub.fileTransfers.Where(x => x.EndPoint.Equals(endPoint) && x.IsIMErrorReceived).FirstOrDefault();
                            if (fileTransfer != null)
                            {
                                Log.DorlaNixLogger.LoggerInstance.LogDebug("File transfer is about to be aborted:\n{0}", fileTransfer);

                                fileTransfer.SetState(FileTransferError.TYPE.FT_COMPATIBILITY_ERROR, FileTransferState.TYPE.FT_HALTED);
                                //update com->id, so that when fileTransferFinishedEvent returns, we can find out the fileTransfer
                                fileTransfer.SetTransferId(evt.id);
                                // The placeholder takes the engine id and is registered under that
                                // id, so the later FileTransferFinishedEvent can find it and
                                // remove it.
                                fileTransfers.TryAdd(new Tuple<Guid, int>(filePub.Token, fileTransfer.Id), fileTransfer);

                                fileTransfer.Cancelling += this.FileTransferCancelling;
                                fileTransfer.Cancel();

                                if (!filePub.Session.IsMultiUser)
                                {
                                    filePub.Cancel(false);
                                }
                                else
                                {
                                    if (!fileTransfers.Where(x => x.Value.FilePublication == filePub && x.Value.State == FileTransferState.TYPE.FT_ACTIVE).Any())
                                    {
                                        filePub.StartCancelTimer(this.cancellationDelay);
                                    }
                                }

                                handled = true;
                            }
                            else
                            {
                                // Monitor.Enter with lockTaken behaves like a lock statement on
                                // changeActionLocker. It keeps FilePublicationChanged from running
                                // while the transfer is added and the file watcher is switched
                                // off.
                                bool lockTaken = false;
                                try
                                {
                                    Monitor.Enter(this.changeActionLocker, ref lockTaken);

                                    fileTransfer = new FileTransfer(evt.id, filePub, endPoint);
                                    fileTransfer.Cancelling += this.FileTransferCancelling;

                                    fileTransfers.TryAdd(new Tuple<Guid, int>(filePub.Token, fileTransfer.Id), fileTransfer);
                                    filePub.AddFileTransfer(fileTransfer);

                                    string participant;
                                    // This picks up a participant name parked by a RecipientId
                                    // message that arrived before this event, and removes it from
                                    // the map.
                                    if (participantEndPoints.TryRemove(new Tuple<Guid, IPEndPoint>(filePub.Token, endPoint), out participant))
                                    {
                                        fileTransfer.Participant = participant;
                                    }


                                    // From the first started transfer on, the file is no longer
                                    // watched, so later changes to the source file raise no
                                    // FileChanged notices.
                                    filePub.Changed -= FilePublicationChanged;
                                    filePub.FileWatcher.EnableRaisingEvents = false;

                                    handled = true;

                                    Log.DorlaNixLogger.LoggerInstance.LogDebug("File transfer has started successfully:\n{0}", fileTransfer);
                                }
                                finally
                                {
                                    if (lockTaken)
                                    {
                                        Monitor.Exit(this.changeActionLocker);
                                    }
                                }

                            }
                        }
                    }
                    else
                    {
                        // Receiver side
                        IPAddress ip;
                        if (IPAddress.TryParse(evt.ipAddress, out ip))
                        {
                            IPEndPoint endPoint = new IPEndPoint(ip, 0);

                            // This tells the publisher which endpoint this receiver connected
                            // from, and that it supports secure transfer. The publisher uses it to
                            // attach a participant name to its transfer.
                            SendRecipientIdMessage(filePub, endPoint);

                            // update file size if it has changed before download starts
                            if (filePub.IsUpdateRequired)
                            {
                                var request = new UpdateFileSizeRequest()
                                {
                                    id = evt.id,
                                    token = filePub.Token.ToString(),
                                    fileSize = (ulong)filePub.FileSize,
                                };
                                engine.SendMessage(request);
                            }

                            Log.DorlaNixLogger.LoggerInstance.LogDebug("File has been accepted:\n{0}", filePub);

                            var fileTransfer = new FileTransfer(evt.id, filePub, new IPEndPoint(ip, 0))
                                                   {
                                                       Participant = filePub.Participant
                                                   };
                            fileTransfer.Cancelling += this.FileTransferCancelling;

                            // The first existing entry is dropped before the new transfer is
                            // added. That entry may be, for example, the FT_NO_MEMORY placeholder
                            // added after an AcceptFileResponse with status 22027.
                            if (filePub.fileTransfers.Count > 0)
                            {
                                filePub.fileTransfers.RemoveAt(0);
                            }
                            fileTransfers.TryAdd(new Tuple<Guid, int>(filePub.Token, fileTransfer.Id), fileTransfer);
                            filePub.AddFileTransfer(fileTransfer);

                            handled = true;

                            Log.DorlaNixLogger.LoggerInstance.LogDebug("File transfer has started successfully:\n{0}", fileTransfer);
                        }
                    }
                }

                if (!handled)
                {
                    Log.DorlaNixLogger.LoggerInstance.LogError("Unable to handle FileTransferStartedEvent");
                }
            }
            else if (message is FileTransferFinishedEvent)
            {
                // The engine reports the end of a transfer with its final error, state and
                // checksum.
                var evt = message as FileTransferFinishedEvent;

                bool handled = false;
                Guid token;

                if (Guid.TryParse(evt.token, out token))
                {
                    FileTransfer fileTransfer;
                    // TryRemove means each token and id pair is handled once. A repeated finished
                    // event finds nothing and is logged as unhandled.
                    if (fileTransfers.TryRemove(new Tuple<Guid, int>(token, evt.id), out fileTransfer))
                    {
                        // Transfers flagged by a chat error message were already halted or
                        // aborted, so their engine result is discarded.
                        if (!fileTransfer.IsIMErrorReceived)
                        {
                            FilePublication filePub = fileTransfer.FilePublication;

                            if (filePub.IsOutgoing)
                            {
                                fileTransfer.SetState(evt.error, evt.state);
                                // The sender stores its own checksum, which is later sent to the
                                // receiver for comparison.
                                filePub.LocalChecksumValue = evt.checksum;

                                if (!filePub.Session.IsMultiUser)
                                {
                                    // One-to-one publishing side: a finished transfer sends the
                                    // checksum, and waiting for decryption starts the short
                                    // decryptionErrorDelay timer. An error cancels the
                                    // publication, and a halted transfer schedules cancellation.
                                    switch (fileTransfer.State)
                                    {
                                        case FileTransferState.TYPE.FT_FINISHED:
                                            if (!string.IsNullOrEmpty(filePub.LocalChecksumValue))
                                            {
                                                SendChecksumMessage(filePub);
                                            }
                                            break;
                                        case FileTransferState.TYPE.FT_WAIT_FOR_DECRYPTION:
                                            filePub.StartCancelTimer(decryptionErrorDelay);
                                            break;
                                        case FileTransferState.TYPE.FT_ERROR:
                                            filePub.Cancel(false);
                                            break;
                                        case FileTransferState.TYPE.FT_HALTED:
                                            if (filePub.fileTransfers.Count > 0)
                                            {
                                                filePub.fileTransfers.RemoveAt(0);
                                            }
                                            filePub.StartCancelTimer(this.cancellationDelay);

                                            // An open error is reported to the receiver when the
                                            // participant is known. Otherwise only the flag is set
                                            // on the transfer, which was already removed from
                                            // fileTransfers above.
                                            if (evt.error == FileTransferError.TYPE.FT_OPEN_ERROR)
                                            {
                                                if (!string.IsNullOrEmpty(fileTransfer.Participant))
                                                {
                                                    SendEncryptionErrorMessage(filePub, fileTransfer.Participant);
                                                }
                                                else
                                                {
                                                    fileTransfer.IsIMErrorReceived = true;
                                                }
                                            }                                            
                                            break;
                                    }
                                }
                                else
                                {
                                    // Multi-user publishing side: the checksum goes out once per
                                    // publication, guarded by IsChecksumValueSent, however many
                                    // participants finish.
                                    switch (fileTransfer.State)
                                    {
                                        case FileTransferState.TYPE.FT_FINISHED:
                                            if (!string.IsNullOrEmpty(filePub.LocalChecksumValue) && !filePub.IsChecksumValueSent)
                                            {
                                                SendChecksumMessage(filePub);
                                                filePub.IsChecksumValueSent = true;
                                            }
                                            break;
                                        case FileTransferState.TYPE.FT_HALTED:
                                            // A halted transfer is removed from the publication's
                                            // list by engine id, not by position, since several
                                            // participants may hold entries.
                                            var transfer = filePub.fileTransfers.Where(x => x.Id == fileTransfer.Id).FirstOrDefault();
                                            if (transfer != null)
                                            {
                                                filePub.fileTransfers.Remove(transfer);
                                            }

                                            if (evt.error == FileTransferError.TYPE.FT_OPEN_ERROR)
                                            {
                                                if (!string.IsNullOrEmpty(fileTransfer.Participant))
                                                {
                                                    SendEncryptionErrorMessage(filePub, fileTransfer.Participant);
                                                }
                                                else
                                                {
                                                    fileTransfer.IsIMErrorReceived = true;
                                                }
                                            }

                                            break;
                                    }

                                    // This finished transfer was already removed from
                                    // fileTransfers, so the test only looks at the other
                                    // participants. For example, with two transfers and one still
                                    // FT_ACTIVE, no timer starts yet.
                                    if (!fileTransfers.Where(x => x.Value.FilePublication == filePub && x.Value.State == FileTransferState.TYPE.FT_ACTIVE).Any())
                                    {
                                        filePub.StartCancelTimer(this.cancellationDelay);
                                    }
                                }
                            }
                            else
                            {
                                // Receiver side. Halted transfers are acted on only for decryption
                                // errors. Among other states, FT_ERROR cancels, FT_FINISHED
                                // compares checksums, and any remaining state unpublishes.
                                fileTransfer.SetState(evt.error, evt.state);
                                if (fileTransfer.State != FileTransferState.TYPE.FT_HALTED)
                                {                                    
                                    if (fileTransfer.State == FileTransferState.TYPE.FT_ERROR)
                                    {
                                        filePub.Cancel(false);
                                    }
                                    else if (fileTransfer.State == FileTransferState.TYPE.FT_FINISHED)
                                    {
                                        // The local checksum is stored first. If the sender's
                                        // value has not arrived yet, the Checksum message handler
                                        // does the comparison when it does.
                                        filePub.LocalChecksumValue = evt.checksum;

                                        if (!string.IsNullOrEmpty(filePub.RemoteChecksumValue))
                                        {                                           
                                            if (!filePub.VerifyChecksum())
                                            {
                                                //check if update is required
                                                if (filePub.IsUpdateRequired)
                                                {
                                                    // This re-request mirrors the Checksum message
                                                    // branch: the file is fetched again with the current
                                                    // size, and both checksums are cleared.
                                                    var request = new AcceptFileRequest()
                                                    {
                                                        token = filePub.Token.ToString(),
                                                        filePath = filePub.FilePath,
                                                        ipAddress = filePub.EndPoint.Address.ToString(),
                                                        port = filePub.EndPoint.Port,
                                                        encryptionKey = filePub.EncryptionKey,
                                                        keyLength = filePub.BlobLength,
                                                        fileSize = (ulong)filePub.FileSize,
                                                        encryptionAlgorithm = filePub.EncryptionAlgorithm,
                                                        checksumAlgorithm = filePub.ChecksumAlgorithm,
                                                    };

                                                    engine.SendMessage(request);
                                                    filePub.LocalChecksumValue = string.Empty;
                                                    filePub.RemoteChecksumValue = string.Empty;
                                                    filePub.IsUpdateRequired = false;
                                                    Log.DorlaNixLogger.LoggerInstance.LogError("File size has changed, but has not updated on receiver side before trasnfer end.");
                                                }
                                                else
                                                {                                                    
                                                    SendChecksumVerificationMessage(filePub, false);
                                                    fileTransfer.SetState(FileTransferError.TYPE.FT_CHECKSUM_ERROR, FileTransferState.TYPE.FT_HALTED);
                                                    filePub.LocalChecksumValue = string.Empty;
                                                }
                                            }
                                            else
                                            {
                                                SendChecksumVerificationMessage(filePub, true);
                                                this.UnpublishFile(filePub, false);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Any non-error, non-finished, non-halted final state ends
                                        // the incoming publication locally.
                                        this.UnpublishFile(filePub, false);
                                    }
                                }
                                else if (fileTransfer.Error == FileTransferError.TYPE.FT_DECRYPTION_ERROR)
                                {
                                    //check if update is required
                                    if (filePub.IsUpdateRequired)
                                    {
                                        // A decryption failure after a size change is treated as a
                                        // size mismatch and the file is re-requested. Without a
                                        // size change, DecryptionError is sent so the publisher
                                        // halts that participant's transfer.
                                        var request = new AcceptFileRequest()
                                        {
                                            token = filePub.Token.ToString(),
                                            filePath = filePub.FilePath,
                                            ipAddress = filePub.EndPoint.Address.ToString(),
                                            port = filePub.EndPoint.Port,
                                            encryptionKey = filePub.EncryptionKey,
                                            keyLength = filePub.BlobLength,
                                            fileSize = (ulong)filePub.FileSize,
                                            encryptionAlgorithm = filePub.EncryptionAlgorithm,
                                            checksumAlgorithm = filePub.ChecksumAlgorithm,
                                        };

                                        engine.SendMessage(request);
                                        filePub.LocalChecksumValue = string.Empty;
                                        filePub.RemoteChecksumValue = string.Empty;
                                        filePub.IsUpdateRequired = false;
                                        Log.DorlaNixLogger.LoggerInstance.LogError("File size has changed, but has not updated on receiver side before trasnfer end.");
                                    }
                                    else
                                    {
                                        SendDecryptionErrorMessage(filePub);
                                    }                                    
                                }
                            }
                        }

                        handled = true;

                        Log.DorlaNixLogger.LoggerInstance.LogDebug("File transfer is finished:\n{0}", fileTransfer);
                    }
                }

                if (!handled)
                {
                    Log.DorlaNixLogger.LoggerInstance.LogError("Unable to handle FileTransferFinishedEvent");
                }
            }
            else if (message is FileTransferStatEvent)
            {
                // These are progress updates. Entries whose token does not parse or whose transfer
                // is not registered are skipped.
                var evt = message as FileTransferStatEvent;

                if (evt.fileTransferStat != null)
                {
                    foreach (var fileTransferStat in evt.fileTransferStat)
                    {
                        Guid token;
                        FileTransfer fileTransfer;

                        if (Guid.TryParse(fileTransferStat.token, out token) && fileTransfers.TryGetValue(new Tuple<Guid, int>(token, fileTransferStat.id), out fileTransfer))
                        {
                            // The engine reports a ulong, which is cast to the long
                            // BytesTransferred property.
                            fileTransfer.BytesTransferred = (long)fileTransferStat.bytesTransferred;

                            Log.DorlaNixLogger.LoggerInstance.LogDebugH("File transfer progress:\n{0}", fileTransfer);
                        }
                    }
                }
            }
            else if (message is AcceptFileResponse)
            {
                var response = message as AcceptFileResponse;

                // Only status 22027 changes state. The first transfer is replaced by a placeholder
                // with id -1, halted with FT_NO_MEMORY, so the publication shows that error.
                if (response.statusCode == 22027)
                {
                    //handle this cancellation
                    Guid token;
                    FilePublication filePub = null;
                    if (Guid.TryParse(response.token, out token) && filePublications.TryGetValue(token, out filePub))
                    {
                        if (filePub.fileTransfers.Count > 0)
                        {
                            filePub.fileTransfers.RemoveAt(0);
                        }
                        FileTransfer fileTransfer = new FileTransfer(-1, filePub, new IPEndPoint(IPAddress.Any, 0));
                        fileTransfer.SetState(FileTransferError.TYPE.FT_NO_MEMORY, FileTransferState.TYPE.FT_HALTED);
                        filePub.AddFileTransfer(fileTransfer);
                    }
                }

                // The reason text is logged at error level for every AcceptFileResponse, whatever
                // its status.
                Log.DorlaNixLogger.LoggerInstance.LogError(response.reason);
            }
        }

        /// <summary>
        /// Checks whether there are any active file publications within specified session.
        /// </summary>
        /// <param name="session">Instant message session.</param>
        /// <returns>True if there are any active file publications within the specified session, otherwise - false.</returns>
        public bool HasActiveTransfers(InstantMessageSession session)
        {
            // This counts any registered publication of the session, whatever the state of its
            // transfers, including publications still waiting for the engine's publish response.
            return filePublications.Any(x => x.Value.Session == session);
        }

        /// <summary>
        /// Cancel all active file publications within specified session.
        /// </summary>
        /// <param name="session">Instant message session.</param>
        public void CancelAll(InstantMessageSession session)
        {
            // ConcurrentDictionary enumeration tolerates entries being removed while the loop
            // runs, which can happen when a Cancel leads to UnpublishFile. After the publication,
            // each of its active transfers is cancelled as well.
            foreach (var filePub in filePublications.Where(x => x.Value.Session == session).Select(x => x.Value))
            {
                filePub.Cancel(false);

                var transfers = from x in fileTransfers where (x.Value.FilePublication == filePub) && (x.Value.State == FileTransferState.TYPE.FT_ACTIVE) select x.Value;
                foreach (var fileTransfer in transfers)
                {
                    fileTransfer.Cancel();
                }
            }
        }

        /// <summary>
        /// Unpublish file, remove all dynamically allocated memory.
        /// </summary>
        /// <param name="filePub">File publication.</param>
        /// <param name="remotely">Indicates whether publication was cancelled remotely.</param>
        private void UnpublishFile(FilePublication filePub, bool remotely)
        {
            // Outgoing publications are only asked to be unpublished here. The engine's
            // CancelPublishFileResponse completes the removal. Incoming ones have no engine
            // publication, so they are dismantled and removed at once.
            if (filePub.IsOutgoing)
            {
                if (filePub.fileTransfers.Count > 0)
                {
                    filePub.fileTransfers.RemoveAt(0);
                }
                filePub.Changed -= FilePublicationChanged;
                // The watcher is turned off before the engine request, so no FileChanged notice is
                // sent for a publication being withdrawn.
                filePub.FileWatcher.EnableRaisingEvents = false;

                var request = new CancelPublishFileRequest()
                                  {
                                      token = filePub.Token.ToString(),
                                      remotely = remotely
                                  };
                engine.SendMessage(request);
            }
            else
            {
                // The state is set before removal, so anyone still holding the publication sees
                // whether it ended locally or remotely.
                filePub.State = remotely ? FilePublicationState.CancelledRemotely : FilePublicationState.Cancelled;
                if (filePub.fileTransfers.Count > 0)
                {
                    filePub.fileTransfers.RemoveAt(0);
                }
                filePub.Cancelling -= FilePublicationCancelling;
                filePub.Accepting -= FilePublicationAccepting;
                filePublications.TryRemove(filePub.Token, out filePub);
            }
        }

        /// <summary>
        /// Accepting file.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Empty arguments object.</param>
        private void FilePublicationAccepting(object sender, EventArgs e)
        {
            // Runs when the user accepts an incoming publication. The request carries everything
            // parsed from the FilePub offer, plus the local save path.
            var filePub = sender as FilePublication;
            
            // The lock shared with the FileChanged branch ensures the FileSize read here and the
            // IsUpdateRequired reset below belong to the same update.
            lock (this.acceptActionLocker)
            {
                if (filePub != null)
                {

                    var request = new AcceptFileRequest()
                                        {
                                            token = filePub.Token.ToString(),
                                            filePath = filePub.FilePath,
                                            ipAddress = filePub.EndPoint.Address.ToString(),
                                            port = filePub.EndPoint.Port,
                                            encryptionKey = filePub.EncryptionKey,
                                            keyLength = filePub.BlobLength,
                                            fileSize = (ulong)filePub.FileSize,   //possible warning for long -> ulong
                                            encryptionAlgorithm = filePub.EncryptionAlgorithm,
                                            checksumAlgorithm = filePub.ChecksumAlgorithm
                                        };

                    engine.SendMessage(request);
                }

                // The request already carries the current FileSize, so no separate size update is
                // pending.
                filePub.IsUpdateRequired = false;
            }
        }

        /// <summary>
        /// Cancelling file.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event that triggered the handler.</param>
        private void FilePublicationCancelling(object sender, FilePublicationCancellingEventArgs e)
        {
            // Cancellation rules: a remote cancel of an outgoing publication in a multi-user
            // session is ignored. In a one-to-one session it unpublishes and records the
            // canceller. A local cancel of an outgoing publication unpublishes and tells peers. An
            // incoming publication is always unpublished, and peers are told only on a local
            // cancel in a one-to-one session.
            var filePub = sender as FilePublication;

            if (filePub == null)
            {
                return;
            }

            if (filePub.IsOutgoing)
            {
                if (e.Remotely)
                {
                    if (!filePub.Session.IsMultiUser)
                    {
                        filePub.Participant = e.Participant;
                        UnpublishFile(filePub, e.Remotely);
                    }
                    else
                    {
                        // needn't publish any file
                        return;
                    }
                }
                else
                {
                    UnpublishFile(filePub, e.Remotely);
                    // UnpublishFile only sends the engine request for outgoing publications. The
                    // token and session used by the CancelFilePub message remain valid after it.
                    SendCancelFileMessage(filePub);
                }
            }
            else
            {
                UnpublishFile(filePub, e.Remotely);

                if (!e.Remotely && !filePub.Session.IsMultiUser)
                {
                    SendCancelFileMessage(filePub);
                }
            }
        }

        /// <summary>
        /// Sharing file changed.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event that triggered the handler.</param>
        private void FilePublicationChanged(object sender, FileSystemEventArgs e)
        {
            // Runs on file system change events for the shared file, under changeActionLocker so
            // it cannot overlap the transfer-start code that stops watching.
            var filePub = sender as FilePublication;
            lock (this.changeActionLocker)
            {
                if (filePub != null)
                {
                    var fileInfo = new FileInfo(e.FullPath);

                    // filter the event by checking whether file size has been changed
                    if (filePub.FileSize != fileInfo.Length)
                    {
                        if (fileInfo.Length <= 4294967263L)
                        {
                            filePub.FileSize = fileInfo.Length;
                            SendFileChangedMessage(filePub);
                        }
                        else
                        {
                            // Growth beyond 4294967263 bytes ends the publication instead of
                            // announcing the new size.
                            filePub.Cancel(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cancelling file transfer.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event that triggered the handler.</param>
        private void FileTransferCancelling(object sender, EventArgs e)
        {
            // The engine identifies the transfer by id and token together; the same pair keys
            // fileTransfers.
            var fileTransfer = sender as FileTransfer;
            if (fileTransfer != null)
            {
                var request = new CancelFileTransferRequest()
                {
                    id = fileTransfer.Id,
                    token = fileTransfer.FilePublication.Token.ToString(),
                    isOutgoing = fileTransfer.FilePublication.IsOutgoing
                };

                engine.SendMessage(request);
            }
        }

        /// <summary>
        /// Raise FilePublished event.
        /// </summary>
        /// <param name="filePub">File publication.</param>
        private void OnFilePublished(FilePublication filePub)
        {
            // The event is raised only when at least one handler is attached.
            if (FilePublished != null)
            {
                FilePublished(this, new FilePublishedEventArgs { FilePublication = filePub });
            }
        }

        /// <summary>
        /// Send "publish shared file" instant message.
        /// </summary>
        /// <param name="filePub">File publication.</param>
        private void SendPublishFileMessage(FilePublication filePub)
        {
            // Doubled braces in the format string give the literal {{__file__}} prefix. Fields are
            // written in exactly the order filePubRegex expects, since each group there matches
            // lazily up to the next '>'.
            var message = string.Format("{{{{__file__}}}}<FilePub><Token:{0}><IpAddress:{1}><Port:{2}><FileName:{3}><FileSize:{4}><EncryptionKey:{5}><KeyLength:{6}><EncryptionAlgorithm:{7}><ChecksumAlgorithm:{8}>",
                                        filePub.Token.ToString(),
                                        filePub.EndPoint.Address,
                                        filePub.EndPoint.Port,
                                        filePub.FileName,
                                        filePub.FileSize,
                                        filePub.EncryptionKey,
                                        filePub.BlobLength,
                                        filePub.EncryptionAlgorithm,
                                        filePub.ChecksumAlgorithm
                                       );

            this.SendInstantMessage(message, filePub);
        }

        /// <summary>
        /// Send "unpublish shared file" instant message.
        /// </summary>
        /// <param name="filePub">File publication.</param>
        private void SendCancelFileMessage(FilePublication filePub)
        {
            // The token alone identifies the publication; cancelFilePubRegex reads it back on the
            // other side.
            var message = string.Format("{{{{__file__}}}}<CancelFilePub><Token:{0}>",
                                        filePub.Token.ToString());

            this.SendInstantMessage(message, filePub);
        }

        /// <summary>
        /// Send secure file transfer recognizable instant message.
        /// </summary>
        /// <param name="filePub">File publication.</param>
        /// <param name="endPoint">Transfer initiator's connection endpoint.</param>
        private void SendRecipientIdMessage(FilePublication filePub, IPEndPoint endPoint)
        {
            // The SecureTransfer field is what lets recipientIdRegex match ahead of the old form.
            // Without it, the peer would treat this side as unable to do secure transfer.
            var message = string.Format("{{{{__file__}}}}<RecipientId><Token:{0}><IpAddress:{1}><Port:{2}><SecureTransfer:true>",
                                        filePub.Token.ToString(),
                                        endPoint.Address,
                                        endPoint.Port);

            this.SendInstantMessage(message, filePub);
        }

        /// <summary>
        /// Send checksum value.
        /// </summary>
        /// <param name="filePub">File publication.</param>
        private void SendChecksumMessage(FilePublication filePub)
        {
            // The Checksum field comes before Token to match checksumRegex.
            var message = string.Format("{{{{__file__}}}}<Checksum><Checksum:{0}><Token:{1}>",
                                        filePub.LocalChecksumValue.ToString(),
                                        filePub.Token.ToString());

            this.SendInstantMessage(message, filePub);
        }

        /// <summary>
        /// Send "file open error" instant message.
        /// </summary>
        /// <param name="filePub">File publication.</param>
        /// <param name="participant">Participant jid.</param>
        private void SendEncryptionErrorMessage(FilePublication filePub, string participant)
        {
            // The participant text is compared on the receiving side with a substring test against
            // its current user.
            var message = string.Format("{{{{__file__}}}}<EncryptionError><Token:{0}><Participant:{1}>",
                                        filePub.Token.ToString(), participant);

            this.SendInstantMessage(message, filePub);
        }

        /// <summary>
        /// Send "file decryption error" instant message.
        /// </summary>
        /// <param name="filePub">File publication.</param>
        private void SendDecryptionErrorMessage(FilePublication filePub)
        {
            var message = string.Format("{{{{__file__}}}}<DecryptionError><Token:{0}>",
                                        filePub.Token.ToString());

            this.SendInstantMessage(message, filePub);
        }

        private void SendChecksumVerificationMessage(FilePublication filePub, bool result)
        {
            // A bool formats as "True" or "False", which bool.TryParse reads back on the other
            // side.
            var message = string.Format("{{{{__file__}}}}<ChecksumVerification><Token:{0}><Result:{1}>",
                                        filePub.Token.ToString(),
                                        result);
            this.SendInstantMessage(message, filePub);
        }

        /// <summary>
        /// Send file change notice instant messaege
        /// </summary>
        /// <param name="filePub">File publication.</param>
        private void SendFileChangedMessage(FilePublication filePub)
        {
            // The receiver parses only Token and FileSize from this notice; FileName is included
            // but not used there.
            var message = string.Format("{{{{__file__}}}}<FileChanged><Token:{0}><FileName:{1}><FileSize:{2}>",
                                       filePub.Token,
                                       filePub.FileName,
                                       filePub.FileSize);

            this.SendInstantMessage(message, filePub);
        }

        /// <summary>
        /// Compose and send new instant message.
        /// </summary>
        /// <param name="message">Instant message content.</param>
        /// <param name="filePub">File publication.</param>
        private void SendInstantMessage(string message, FilePublication filePub)
        {
            // If the session's local state is terminated, the command is dropped silently. Callers
            // get no sign that nothing was sent.
            if (filePub.Session.LocalState != InstantMessageSessionState.TYPE.ISM_TERMINATED)
            {
                InstantMessage instantMessage = new InstantMessage()
                {
                    Content = message,
                    Time = DateTime.Now,
                    IsIncoming = false,
                    IsDelayed = false
                };          
                
                filePub.Session.SendMessage(instantMessage, true);
            }
        }

        /// <summary>
        /// IpAddress must start with a digit. Address text beginning with a letter, such as
        /// "fe80::1", makes the whole command fail to match.
        /// </summary>
        private readonly Regex filePubRegex =
            new Regex(
                @"{{__file__}}\<FilePub\>\<Token:(?<Token>.*?)\>\<IpAddress:(?<IpAddress>[0-9].*?)\>\<Port:(?<Port>.*?)\>\<FileName:(?<FileName>.*?)\>\<FileSize:(?<FileSize>.*?)\>\<EncryptionKey:(?<EncryptionKey>.*?)\>\<KeyLength:(?<KeyLength>.*?)\>\<EncryptionAlgorithm:(?<EncryptionAlgorithm>.*?)\>\<ChecksumAlgorithm:(?<ChecksumAlgorithm>.*?)\>");

        /// <summary>
        /// This pattern also matches the start of every new-format offer, which is why it is tried
        /// only after filePubRegex.
        /// </summary>
        private readonly Regex oldFilePubRegex =
            new Regex(
                @"{{__file__}}\<FilePub\>\<Token:(?<Token>.*?)\>\<IpAddress:(?<IpAddress>[0-9].*?)\>\<Port:(?<Port>.*?)\>\<FileName:(?<FileName>.*?)\>\<FileSize:(?<FileSize>.*?)\>");

        private readonly Regex cancelFilePubRegex =
            new Regex(@"{{__file__}}\<CancelFilePub\>\<Token:(?<Token>.*?)\>");

        private readonly Regex checksumRegex =
            new Regex(@"{{__file__}}\<Checksum\>\<Checksum:(?<Checksum>.*?)\>\<Token:(?<Token>.*?)\>");

        private readonly Regex recipientIdRegex =
           new Regex(@"{{__file__}}\<RecipientId\>\<Token:(?<Token>.*?)\>\<IpAddress:(?<IpAddress>[0-9].*?)\>\<Port:(?<Port>.*?)\>\<SecureTransfer:(?<SecureTransfer>.*?)\>");

        /// <summary>
        /// This pattern is a prefix of recipientIdRegex and is checked after it for the same
        /// reason.
        /// </summary>
        private readonly Regex oldRecipientIdRegex =
           new Regex(@"{{__file__}}\<RecipientId\>\<Token:(?<Token>.*?)\>\<IpAddress:(?<IpAddress>[0-9].*?)\>\<Port:(?<Port>.*?)\>");

        private readonly Regex encryptionErrorRegex =
            new Regex(@"{{__file__}}\<EncryptionError\>\<Token:(?<Token>.*?)\>\<Participant:(?<Participant>.*?)\>");

        private readonly Regex decryptionErrorRegex =
            new Regex(@"{{__file__}}\<DecryptionError\>\<Token:(?<Token>.*?)\>");

        private readonly Regex checksumVerificationRegex =
            new Regex(@"{{__file__}}\<ChecksumVerification\>\<Token:(?<Token>.*?)\>\<Result:(?<Result>.*?)\>");

        /// <summary>
        /// The FileName group is captured but not read by the handler.
        /// </summary>
        private readonly Regex fileChanged =
            new Regex(@"{{__file__}}\<FileChanged\>\<Token:(?<Token>.*?)\>\<FileName:(?<FileName>.*?)\>\<FileSize:(?<FileSize>.*?)\>");

        // file transfer cancellation delay in ms
        private readonly int cancellationDelay = WindowLaunchPad.SparkConfig.FileTransferTimeOut * 1000;

        // decryption error cancellation delay in ms
        private readonly int decryptionErrorDelay = 5000;

        /// <summary>
        /// This holds publications by token, for both directions. Incoming entries reuse the
        /// sender's token.
        /// </summary>
        private ConcurrentDictionary<Guid, FilePublication> filePublications = new ConcurrentDictionary<Guid, FilePublication>();
        /// <summary>
        /// This holds transfers by token plus engine id. Entries are added on transfer start and
        /// removed when the finished event arrives.
        /// </summary>
        private ConcurrentDictionary<Tuple<Guid, int>, FileTransfer> fileTransfers = new ConcurrentDictionary<Tuple<Guid, int>, FileTransfer>();
        /// <summary>
        /// This parks participant names that arrive in RecipientId messages before the matching
        /// transfer exists. Entries are removed when the transfer starts or the publication is
        /// cancelled.
        /// </summary>
        private ConcurrentDictionary<Tuple<Guid, IPEndPoint>, string> participantEndPoints = new ConcurrentDictionary<Tuple<Guid, IPEndPoint>, string>();

        /// <summary>
        /// The engine is resolved through the service locator when the instance is constructed, so
        /// an IEngine must be registered before any FileManager is created.
        /// </summary>
        private IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();
        /// <summary>
        /// This lock serializes accepting a publication with handling FileChanged notices.
        /// </summary>
        private object acceptActionLocker = new object();
        /// <summary>
        /// This lock serializes file-change events with the transfer-start code that stops watching
        /// the file.
        /// </summary>
        private object changeActionLocker = new object();
    }
}
