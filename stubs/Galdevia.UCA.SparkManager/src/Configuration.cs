// Stand-in for the telephony engine's settings store (Galdevia.UCA.SparkManager.Configuration).
// The engine keeps its settings itself; here they are kept in memory and saved to a file in the
// user's application data, with the engine's transaction calls and change events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml.Linq;

namespace Galdevia.UCA.SparkManager
{
    public class ConfigurationEventArgs : EventArgs
    {
        public ReturnCode ReturnCode { get; set; }
    }

    public delegate void SettingsUpdatedEvent();

    public partial class Configuration
    {
        public delegate void SettingsInitializedEvent(ConfigurationEventArgs e);
        public delegate void SettingsUpdatedEvent();
        public delegate void SettingsCommittedEvent(ConfigurationEventArgs e);

        private static readonly Configuration instance = new Configuration();

        private readonly object syncLock = new object();
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>
        /// The engine's own values of the settings that need one before they are set: an offered
        /// file waits five minutes to be taken.
        /// </summary>
        private static readonly Dictionary<string, object> defaults = new Dictionary<string, object> { { "FileTransferTimeOut", 300 } };
        private Dictionary<string, object> pending;

        public static Configuration Instance
        {
            get { return instance; }
        }

        public event SettingsInitializedEvent SettingsInitialized;
        public event SettingsUpdatedEvent SettingsUpdated;
        public event SettingsCommittedEvent SettingsCommitted;

        /// <summary>
        /// The file the settings are saved in; set it before Initialize to use another one.
        /// </summary>
        public string FilePath { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Galdevia", "SparkManager", "settings.xml");

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Loads the saved settings and reports them ready through SettingsInitialized, from
        /// another thread as the engine does.
        /// </summary>
        public void Initialize()
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                ReturnCode result = ReturnCode.SUCCESS;
                try
                {
                    Load();
                }
                catch (Exception)
                {
                    result = ReturnCode.CONFIGURATION_ERROR;
                }
                IsInitialized = true;
                SettingsInitialized?.Invoke(new ConfigurationEventArgs { ReturnCode = result });
            });
        }

        public void BeginTransaction()
        {
            lock (syncLock)
            {
                pending = new Dictionary<string, object>();
            }
        }

        public void CommitTransaction()
        {
            ThreadPool.QueueUserWorkItem(state => CommitTransactionAndWait());
        }

        /// <summary>
        /// Applies the values set since BeginTransaction, saves them and raises SettingsCommitted
        /// and SettingsUpdated before returning.
        /// </summary>
        public void CommitTransactionAndWait()
        {
            lock (syncLock)
            {
                if (pending == null)
                {
                    return;
                }
                foreach (KeyValuePair<string, object> change in pending)
                {
                    values[change.Key] = change.Value;
                }
                pending = null;
                Save();
            }
            SettingsCommitted?.Invoke(new ConfigurationEventArgs { ReturnCode = ReturnCode.SUCCESS });
            SettingsUpdated?.Invoke();
        }

        public void RollBackTransaction()
        {
            lock (syncLock)
            {
                pending = null;
            }
        }

        private T Get<T>([CallerMemberName] string name = null)
        {
            lock (syncLock)
            {
                object value;
                if (pending != null && pending.TryGetValue(name, out value))
                {
                    return (T)value;
                }
                // A setting never set reads as the engine's own value, else as its empty value (an
                // empty text for text).
                return values.TryGetValue(name, out value) || defaults.TryGetValue(name, out value) ? (T)value : typeof(T) == typeof(string) ? (T)(object)string.Empty : default(T);
            }
        }

        /// <summary>
        /// Inside a transaction the value waits for the commit; outside one it is applied and saved
        /// at once.
        /// </summary>
        private void Set<T>(T value, [CallerMemberName] string name = null)
        {
            lock (syncLock)
            {
                if (pending != null)
                {
                    pending[name] = value;
                    return;
                }
                values[name] = value;
                Save();
            }
        }

        private void Load()
        {
            if (!File.Exists(FilePath))
            {
                return;
            }
            XElement root = XElement.Load(FilePath);
            lock (syncLock)
            {
                foreach (XElement setting in root.Elements("setting"))
                {
                    System.Reflection.PropertyInfo property = GetType().GetProperty((string)setting.Attribute("name"));
                    if (property == null)
                    {
                        continue;
                    }
                    Type type = property.PropertyType;
                    string text = setting.Value;
                    values[property.Name] = type.IsEnum ? Enum.Parse(type, text)
                        : type.IsArray ? (object)StringToList(text, ",").ToArray()
                        : Convert.ChangeType(text, type);
                }
            }
        }

        private void Save()
        {
            XElement root = new XElement("settings");
            foreach (KeyValuePair<string, object> value in values)
            {
                string text = value.Value is string[] list ? ListToString(new List<string>(list), ",") : Convert.ToString(value.Value);
                root.Add(new XElement("setting", new XAttribute("name", value.Key), text));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            root.Save(FilePath);
        }

        public static List<string> StringToList(string text, string separator)
        {
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(text))
            {
                foreach (string item in text.Split(new[] { separator }, StringSplitOptions.None))
                {
                    if (item.Trim().Length > 0)
                    {
                        list.Add(item.Trim());
                    }
                }
            }
            return list;
        }

        public static string ListToString(List<string> list, string separator)
        {
            return list == null ? string.Empty : string.Join(separator, list);
        }

        /// <summary>
        /// A login needs a server to register with: under SIP a controller and the domain, under
        /// H.323 a gatekeeper (kept in the proxy server list).
        /// </summary>
        public static bool AreRequiredLoginSettingsConfigured(Configuration configuration, etSignalProtocol protocol)
        {
            if (protocol == etSignalProtocol.SIP)
            {
                return !string.IsNullOrEmpty(configuration.SipControllerList) && !string.IsNullOrEmpty(configuration.SipDomain);
            }
            return !string.IsNullOrEmpty(configuration.SipProxyServerList);
        }

        /// <summary>
        /// The controller list written from the proxy server list of older settings; both lists
        /// take the same form.
        /// </summary>
        public string GenerateSipControllerList()
        {
            return SipProxyServerList;
        }
    }
}
