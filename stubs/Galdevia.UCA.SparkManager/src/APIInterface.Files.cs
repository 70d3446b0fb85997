// Engine stand-in: files offered in an instant message conversation. The engine publishes the
// file under the client's token, and the other party's engine fetches it; with no other party to
// wait for, it is fetched at once: the transfer starts, carries the whole file and finishes with
// the file's checksum. A file that cannot be read is refused.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Galdevia.UCA.SparkManager
{
    public partial class APIInterface
    {
        private const int ChecksumSha256 = 1;
        private const int EncryptionAes = 1;

        private readonly Dictionary<string, string> publishedFiles = new Dictionary<string, string>();

        /// <summary>
        /// A file published, or withdrawn by the token it was published under.
        /// </summary>
        private void HandleFileMessage(object msg)
        {
            if (msg is PublishFileRequest)
            {
                PublishFile((PublishFileRequest)msg);
            }
            else
            {
                CancelPublishFileRequest cancel = (CancelPublishFileRequest)msg;
                bool known;
                lock (stateLock)
                {
                    known = cancel.token != null && publishedFiles.Remove(cancel.token);
                }
                Post(new CancelPublishFileResponse { statusCode = known ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER, token = cancel.token, remotely = cancel.remotely });
            }
        }

        private void PublishFile(PublishFileRequest request)
        {
            byte[] content;
            try
            {
                content = File.ReadAllBytes(request.filePath);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                Post(new PublishFileResponse { statusCode = (int)ReturnCode.INVALID_PARAMETER, token = request.token });
                return;
            }

            byte[] key = new byte[32];
            int transferId;
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(key);
            }
            lock (stateLock)
            {
                publishedFiles[request.token] = request.filePath;
                transferId = nextId++;
            }
            Post(new PublishFileResponse
            {
                statusCode = (int)ReturnCode.SUCCESS,
                token = request.token,
                ipAddress = Address,
                port = Port,
                encryptionKey = Convert.ToBase64String(key),
                keyLength = key.Length,
                encryptionAlgorithm = EncryptionAes,
                checksumAlgorithm = ChecksumSha256
            });

            string checksum;
            using (SHA256 sha = SHA256.Create())
            {
                checksum = string.Concat(sha.ComputeHash(content).Select(b => b.ToString("x2")));
            }
            Post(new FileTransferStartedEvent { id = transferId, token = request.token, ipAddress = Address });
            Post(new FileTransferStatEvent { fileTransferStat = new[] { new FileTransferStat { id = transferId, token = request.token, bytesTransferred = (ulong)content.LongLength } } });
            Post(new FileTransferFinishedEvent { id = transferId, token = request.token, state = FileTransferState.TYPE.FT_FINISHED, error = FileTransferError.TYPE.FT_NO_ERROR, checksum = checksum });
        }
    }
}
