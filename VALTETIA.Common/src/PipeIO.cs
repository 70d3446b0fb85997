using System;
using System.IO;
using System.IO.Pipes;

namespace VALTETIA.Common
{
    /// <summary>
    /// Hands text to another program on this machine through its named pipe.
    /// </summary>
    public static class PipeIO
    {
        private const int ConnectTimeout = 5000;
        private const int ProbeTimeout = 100;

        /// <summary>
        /// Sends the text as one line.
        /// </summary>
        public static void Write(string pipeName, string text)
        {
            using (var client = new NamedPipeClientStream(".", pipeName, PipeDirection.Out))
            {
                client.Connect(ConnectTimeout);
                using (var writer = new StreamWriter(client))
                {
                    writer.WriteLine(text);
                }
            }
        }

        /// <summary>
        /// True when a program listens on the pipe.
        /// </summary>
        public static bool IsPipeOpen(string pipeName)
        {
            try
            {
                using (var client = new NamedPipeClientStream(".", pipeName, PipeDirection.Out))
                {
                    client.Connect(ProbeTimeout);
                    return true;
                }
            }
            catch (TimeoutException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
