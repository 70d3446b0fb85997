using System;
using System.Text;
using System.Threading;
using Microsoft.Win32;

namespace dorlanix
{
    /// <summary>
    /// Watches a registry key and the keys under it, and raises RegChanged when a value or key in
    /// it is added, changed or removed. The key is compared with its last reading once a second.
    /// </summary>
    public class RegistryMonitor
    {
        private readonly RegistryHive hive;
        private readonly string keyPath;
        private Timer timer;
        private string lastReading;

        public event EventHandler RegChanged;

        public RegistryMonitor(RegistryHive hive, string keyPath)
        {
            this.hive = hive;
            this.keyPath = keyPath;
        }

        public void Start()
        {
            lock (this)
            {
                if (timer == null)
                {
                    lastReading = Read();
                    timer = new Timer(Check, null, 1000, 1000);
                }
            }
        }

        public void Stop()
        {
            lock (this)
            {
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }
        }

        private void Check(object state)
        {
            string reading = Read();
            bool changed;
            lock (this)
            {
                changed = timer != null && reading != lastReading;
                lastReading = reading;
            }
            if (changed && RegChanged != null)
            {
                RegChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The key's subkeys and values, written out; empty while the key does not exist.
        /// </summary>
        private string Read()
        {
            StringBuilder reading = new StringBuilder();
            using (RegistryKey root = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
            using (RegistryKey key = root.OpenSubKey(keyPath))
            {
                Read(key, reading);
            }
            return reading.ToString();
        }

        private static void Read(RegistryKey key, StringBuilder reading)
        {
            if (key == null)
            {
                return;
            }
            reading.Append('[').Append(key.Name).Append(']');
            foreach (string name in key.GetValueNames())
            {
                reading.Append(name).Append('=').Append(key.GetValue(name)).Append(';');
            }
            foreach (string name in key.GetSubKeyNames())
            {
                using (RegistryKey subKey = key.OpenSubKey(name))
                {
                    Read(subKey, reading);
                }
            }
        }
    }
}
