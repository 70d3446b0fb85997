using System;
using System.Collections.Generic;
using System.Threading;

namespace VALTETIA.Common.Registry
{
    /// <summary>
    /// Tells subscribers when a registry value changes. The watched values are read once a second
    /// on a timer thread, and each subscriber is called there with the old and new value.
    /// </summary>
    public sealed class SubscribeForRegistryNotification
    {
        private const int PollInterval = 1000;

        private static readonly SubscribeForRegistryNotification instance = new SubscribeForRegistryNotification();

        private readonly List<Subscription> subscriptions = new List<Subscription>();
        private readonly Timer timer;

        private SubscribeForRegistryNotification()
        {
            timer = new Timer(Poll);
        }

        public static SubscribeForRegistryNotification Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Watches valueName under fullKey, a key name that starts with its hive, such as
        /// HKEY_CURRENT_USER\Software\Galdevia\Collaboration.
        /// </summary>
        public void Subscribe(string fullKey, string valueName, EventHandler<RegistryInfoArg> handler)
        {
            var subscription = new Subscription(fullKey, valueName, handler);
            lock (subscriptions)
            {
                subscriptions.Add(subscription);
                timer.Change(PollInterval, PollInterval);
            }
        }

        /// <summary>
        /// Stops calling the handler for every value it watches under fullKey.
        /// </summary>
        public void UnSubscribe(string fullKey, EventHandler<RegistryInfoArg> handler)
        {
            lock (subscriptions)
            {
                subscriptions.RemoveAll(s => string.Equals(s.FullKey, fullKey, StringComparison.OrdinalIgnoreCase) && s.Handler == handler);
                if (subscriptions.Count == 0)
                {
                    timer.Change(Timeout.Infinite, Timeout.Infinite);
                }
            }
        }

        private void Poll(object state)
        {
            var changes = new List<KeyValuePair<Subscription, RegistryInfoArg>>();
            lock (subscriptions)
            {
                foreach (var subscription in subscriptions)
                {
                    var current = subscription.Read();
                    if (!Equals(current, subscription.Value))
                    {
                        changes.Add(new KeyValuePair<Subscription, RegistryInfoArg>(subscription, new RegistryInfoArg(subscription.Value, current)));
                        subscription.Value = current;
                    }
                }
            }

            // Called outside the lock, so a handler may subscribe or unsubscribe.
            foreach (var change in changes)
            {
                change.Key.Handler(this, change.Value);
            }
        }

        private class Subscription
        {
            public Subscription(string fullKey, string valueName, EventHandler<RegistryInfoArg> handler)
            {
                FullKey = fullKey;
                ValueName = valueName;
                Handler = handler;
                Value = Read();
            }

            public string FullKey { get; private set; }

            public string ValueName { get; private set; }

            public EventHandler<RegistryInfoArg> Handler { get; private set; }

            public object Value { get; set; }

            public object Read()
            {
                return Microsoft.Win32.Registry.GetValue(FullKey, ValueName, null);
            }
        }
    }
}
