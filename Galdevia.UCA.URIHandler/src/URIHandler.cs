using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using Microsoft.Win32;

namespace Galdevia.UCA.URIHandler
{
    /// <summary>
    /// Handles "galdevia-flare:verb?target" links for the client. A link opened from the system
    /// starts a second instance of the client with the link as its argument; that instance writes
    /// its arguments, one a line, to the pipe named URIHandlerName, as the collaboration service's
    /// URI provider writes a link, and the running instance's handler reads them and raises the
    /// call or message request on the thread that started it.
    /// </summary>
    public class URIHandler
    {
        public const string Scheme = "galdevia-flare";

        private const string ClassesKeyPath = @"Software\Classes\" + Scheme;

        private readonly object syncLock = new object();
        private HashSet<URIHandlerVerbType> verbs = new HashSet<URIHandlerVerbType>();
        private bool suppressPrompt;
        private Thread listener;
        private volatile bool running;
        private SynchronizationContext startingContext;

        public event EventHandler<URIHandlerCallEventArgs> CallRequestFromURI;
        public event EventHandler<URIHandlerMessageEventArgs> MessageRequestFromURI;
        public event EventHandler<URIHandlerLogEventArgs> LogRequestFromURIHandler;

        /// <summary>
        /// The pipe the running instance listens on; one per user, the first of the names the
        /// collaboration service's URI provider tries.
        /// </summary>
        public static string URIHandlerName
        {
            get { return "galdevia.urlhandler." + Environment.UserName; }
        }

        public static bool IsHandledURI(string argument)
        {
            return argument != null && argument.Trim().StartsWith(Scheme + ":", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Starts listening for the links of the verbs given. The links read from the pipe are
        /// raised through the synchronization context of the thread that starts the listener (a
        /// window's dispatcher); without one, on the listener's own thread.
        /// </summary>
        public void Start(URIHandlerVerbType[] verbTypes, bool suppressPrompt)
        {
            lock (syncLock)
            {
                verbs = new HashSet<URIHandlerVerbType>(verbTypes ?? new URIHandlerVerbType[0]);
                this.suppressPrompt = suppressPrompt;
                startingContext = SynchronizationContext.Current;
                if (running)
                {
                    return;
                }
                running = true;
                listener = new Thread(Listen) { IsBackground = true, Name = "URIHandler pipe" };
                listener.Start();
            }
        }

        public void ShutDown()
        {
            lock (syncLock)
            {
                if (!running)
                {
                    return;
                }
                running = false;
            }
            // A waiting server is released by a connection that sends nothing.
            try
            {
                using (NamedPipeClientStream wake = new NamedPipeClientStream(".", URIHandlerName, PipeDirection.InOut))
                {
                    wake.Connect(1000);
                }
            }
            catch (Exception)
            {
            }
            listener.Join(2000);
        }

        /// <summary>
        /// Whether the system opens the scheme's links with the client in this installation folder.
        /// </summary>
        public bool IsCurrentGaldeviaFlareURIHandler(string installPath)
        {
            using (RegistryKey command = Registry.CurrentUser.OpenSubKey(ClassesKeyPath + @"\shell\open\command"))
            {
                string value = command?.GetValue(string.Empty) as string;
                return value != null && value.IndexOf(installPath, StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }

        public void SetCurrentGaldeviaFlareURIHandler(string installPath, string processName)
        {
            using (RegistryKey scheme = Registry.CurrentUser.CreateSubKey(ClassesKeyPath))
            {
                scheme.SetValue(string.Empty, "URL:" + Scheme + " Protocol");
                scheme.SetValue("URL Protocol", string.Empty);
                using (RegistryKey command = scheme.CreateSubKey(@"shell\open\command"))
                {
                    command.SetValue(string.Empty, "\"" + Path.Combine(installPath, processName) + "\" \"%1\"");
                }
            }
        }

        /// <summary>
        /// Raises the request the link asks for. "call" and "video" give a call request for the
        /// target (a tel: or sip: prefix is dropped); "message" an instant-message request for the
        /// comma-separated participants. Other verbs, verbs not started for, and text that is no
        /// link are logged.
        /// </summary>
        public void HandleURI(string link)
        {
            if (!IsHandledURI(link))
            {
                Log(URIHandlerLogMessageType.Warning, "Not a " + Scheme + " link: " + link);
                return;
            }
            link = link.Trim();
            string body = link.Substring(Scheme.Length + 1);
            int query = body.IndexOf('?');
            string verb = (query < 0 ? body : body.Substring(0, query)).Trim('/').ToLowerInvariant();
            string target = query < 0 ? string.Empty : Uri.UnescapeDataString(body.Substring(query + 1));

            URIHandlerVerbType verbType = verb == "call" || verb == "video" ? URIHandlerVerbType.MakeCall
                : verb == "message" ? URIHandlerVerbType.Message : URIHandlerVerbType.Unknown;
            if (!verbs.Contains(verbType) || verbType == URIHandlerVerbType.Unknown || target.Length == 0)
            {
                Log(URIHandlerLogMessageType.Warning, "Link not handled: " + link);
                return;
            }

            if (verbType == URIHandlerVerbType.MakeCall)
            {
                URIHandlerCallingMode mode = verb == "video" ? URIHandlerCallingMode.Video : URIHandlerCallingMode.Audio;
                CallRequestFromURI?.Invoke(this, new URIHandlerCallEventArgs(StripScheme(target), mode, link, suppressPrompt));
            }
            else
            {
                List<string> participants = target.Split(',').Select(p => StripScheme(p.Trim())).Where(p => p.Length > 0).ToList();
                MessageRequestFromURI?.Invoke(this, new URIHandlerMessageEventArgs(participants, link, suppressPrompt));
            }
        }

        private static string StripScheme(string address)
        {
            foreach (string prefix in new[] { "tel:", "sip:", "im:" })
            {
                if (address.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                {
                    return address.Substring(prefix.Length);
                }
            }
            return address;
        }

        /// <summary>
        /// Takes one connection after another. Each connection is read while the next instance of
        /// the pipe already listens, so the pipe stays open between them: the collaboration
        /// service probes the pipe with one connection, then writes its link on another.
        /// </summary>
        private void Listen()
        {
            NamedPipeServerStream listening = null;
            try
            {
                while (running)
                {
                    NamedPipeServerStream connected = null;
                    try
                    {
                        listening = listening ?? new NamedPipeServerStream(URIHandlerName, PipeDirection.InOut, 2);
                        listening.WaitForConnection();
                        connected = listening;
                        listening = null;
                        if (!running)
                        {
                            return;
                        }
                        listening = new NamedPipeServerStream(URIHandlerName, PipeDirection.InOut, 2);
                        using (StreamReader reader = new StreamReader(connected))
                        {
                            string line;
                            while ((line = reader.ReadLine()) != null)
                            {
                                if (IsHandledURI(line))
                                {
                                    Deliver(line);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Log(URIHandlerLogMessageType.Error, "URI handler pipe: " + e.Message);
                        Thread.Sleep(500);
                    }
                    finally
                    {
                        connected?.Dispose();
                    }
                }
            }
            finally
            {
                listening?.Dispose();
            }
        }

        private void Deliver(string link)
        {
            if (startingContext != null)
            {
                startingContext.Post(state => HandleURI((string)state), link);
            }
            else
            {
                HandleURI(link);
            }
        }

        private void Log(URIHandlerLogMessageType type, string message)
        {
            LogRequestFromURIHandler?.Invoke(this, new URIHandlerLogEventArgs(type, message));
        }
    }
}
