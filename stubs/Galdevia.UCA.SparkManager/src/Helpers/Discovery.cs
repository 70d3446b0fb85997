// Stand-in for the telephony engine's discovery helper (Galdevia.UCA.SparkManager.Helpers), which
// fetches the administrator's settings from a discovery server. No such server is reachable from
// the stand-in: a discovery with no server address finds none in the DNS and stops with
// ERR_DISC_DNS_NOT_PRESENCE, one with an address fails to reach it and stops with
// ERR_SYS_FAILURE, after the same status steps the engine reports.
using System;
using System.Threading;

namespace Galdevia.UCA.SparkManager.Helpers
{
    [Flags]
    public enum DiscoverCategory
    {
        PHONE = 1,
        DIALINGRULES = 2,
        ONEXPORTAL = 4,
        PUBLICDIRECTORY = 8,
        IN_CONTACT = 16,
        PRESENCE = 32,
        CALLJOURNAL = 64,
        DAAS = 128,
        Media = 256,
        Diagnostics = 512,
        DefaultAdmin = 1024,
        Required = PHONE | DIALINGRULES | PRESENCE,
        ALL = PHONE | DIALINGRULES | ONEXPORTAL | PUBLICDIRECTORY | IN_CONTACT | PRESENCE | CALLJOURNAL | DAAS | Media | Diagnostics | DefaultAdmin
    }

    public enum DiscoverState
    {
        PreInitRecursive,
        InitRecursive,
        DiscoverRecursive,
        PreUpdateDatabase,
        UpdateDatabase
    }

    public class DiscoverStatusEventArgs : EventArgs
    {
        public DiscoverState State { get; set; }
    }

    public class DiscoverStoppedEventArgs : EventArgs
    {
        public DiscoverCategory Category { get; set; }
        public SearchDirectory Directory { get; set; }
        public ReturnCode ReturnCode { get; set; }
    }

    public class Discovery
    {
        public delegate void DiscoverStatusEventHandler(object source, DiscoverStatusEventArgs e);
        public delegate void DiscoverStoppedEventHandler(object source, DiscoverStoppedEventArgs e);

        private readonly Configuration configuration;
        private readonly SearchDirectory directory;
        private volatile bool stopRequested;

        public Discovery(Configuration configuration)
            : this(configuration, null)
        {
        }

        public Discovery(Configuration configuration, SearchDirectory directory)
        {
            this.configuration = configuration;
            this.directory = directory;
        }

        public event DiscoverStatusEventHandler DiscoverStatus;
        public event DiscoverStoppedEventHandler DiscoverStopped;

        public string Server { get; set; }
        public string ServerDirectory { get; set; }
        public string ServerFile { get; set; }
        public int? Group { get; set; }
        public bool AllowUpdating { get; set; }
        public etSignalProtocol SignalProtocol { get; set; }
        public string ModelType { get; set; }
        public DiscoverCategory Category { get; set; }
        public bool IsInProgress { get; private set; }

        public void Start()
        {
            IsInProgress = true;
            stopRequested = false;
            ThreadPool.QueueUserWorkItem(state => Run());
        }

        public void Stop()
        {
            stopRequested = true;
        }

        private void Run()
        {
            ReturnCode result = ReturnCode.SPARK_MANAGER_EUSER_CANCELED;
            foreach (DiscoverState step in new[] { DiscoverState.PreInitRecursive, DiscoverState.InitRecursive, DiscoverState.DiscoverRecursive })
            {
                if (stopRequested)
                {
                    break;
                }
                DiscoverStatus?.Invoke(this, new DiscoverStatusEventArgs { State = step });
            }
            if (!stopRequested)
            {
                result = string.IsNullOrEmpty(Server) ? ReturnCode.ERR_DISC_DNS_NOT_PRESENCE : ReturnCode.ERR_SYS_FAILURE;
            }
            IsInProgress = false;
            DiscoverStopped?.Invoke(this, new DiscoverStoppedEventArgs { Category = Category, Directory = directory, ReturnCode = result });
        }
    }
}
