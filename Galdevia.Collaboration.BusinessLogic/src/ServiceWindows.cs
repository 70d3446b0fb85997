using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using Galdevia.Collaboration.Framework;
using Galdevia.Collaboration.SettingsView;
using VALTETIA.Languages.Properties;

namespace Galdevia.Collaboration.BusinessLogic
{
    /// <summary>
    /// The windows the service shows for its clients, on the thread of the service's application.
    /// Without a running application nothing is shown. A contact card holds the client it was shown
    /// for as its tag.
    /// </summary>
    internal static class ServiceWindows
    {
        /// <summary>
        /// Milliseconds a card stays after its number is left, so the mouse can reach it.
        /// </summary>
        private const int HideDelay = 500;

        private static readonly Dictionary<string, Window> contactCards = new Dictionary<string, Window>();

        public static void ShowContactCard(double left, double top, string uri, string client, string originalNumber, IContactResolutionData contact)
        {
            Dispatch(() =>
            {
                Window shown;
                if (contactCards.TryGetValue(uri, out shown))
                {
                    shown.Close();
                }

                Window card = ContactCard(uri, originalNumber, contact);
                card.Left = left;
                card.Top = top;
                card.Tag = client;
                card.MouseLeave += (sender, e) => card.Close();
                card.Closed += (sender, e) =>
                {
                    if (contactCards.TryGetValue(uri, out shown) && shown == card)
                    {
                        contactCards.Remove(uri);
                    }
                };
                contactCards[uri] = card;
                card.Show();
            });
        }

        public static void HideContactCard(string uri)
        {
            Dispatch(() =>
            {
                Window card;
                if (uri == null || !contactCards.TryGetValue(uri, out card))
                {
                    return;
                }

                var delay = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(HideDelay) };
                delay.Tick += (sender, e) =>
                {
                    delay.Stop();
                    if (!card.IsMouseOver)
                    {
                        card.Close();
                    }
                };
                delay.Start();
            });
        }

        public static void HideAllContactCards(string client)
        {
            Dispatch(() =>
            {
                foreach (Window card in contactCards.Values.Where(card => Equals(card.Tag, client)).ToList())
                {
                    card.Close();
                }
            });
        }

        /// <summary>
        /// Opens the settings window at the point given; closed learns whether it was saved.
        /// Returns false when there is no application to show it.
        /// </summary>
        public static bool ShowSettings(int left, int top, Action<bool> closed)
        {
            return Dispatch(() =>
            {
                var settings = new GeneralSettingsView { WindowStartupLocation = WindowStartupLocation.Manual, Left = left, Top = top };
                closed(settings.ShowDialog() == true);
            });
        }

        /// <summary>
        /// The contact's name (else "Unknown contact"), title and department, a button calling the
        /// number and, when the directory has one, the IM address as a link that opens a
        /// conversation.
        /// </summary>
        private static Window ContactCard(string uri, string originalNumber, IContactResolutionData contact)
        {
            bool known = contact != null && contact.Exists;
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new TextBlock { Text = known ? contact.Name : Resources.UnknownContact, FontWeight = FontWeights.Bold });
            if (known)
            {
                foreach (string line in new[] { contact.Title, contact.Department })
                {
                    if (!string.IsNullOrEmpty(line))
                    {
                        panel.Children.Add(new TextBlock { Text = line });
                    }
                }

                if (!string.IsNullOrEmpty(contact.IMHandle))
                {
                    var message = new Hyperlink(new Run(contact.IMHandle));
                    message.Click += (sender, e) => CollaborationService.SendInstantMessage(contact.IMHandle);
                    panel.Children.Add(new TextBlock(message));
                }
            }

            var call = new BaseButton { Content = string.Format(Resources.callButton, string.IsNullOrEmpty(originalNumber) ? uri : originalNumber), Margin = new Thickness(0, 6, 0, 0) };
            call.Click += (sender, e) => CollaborationService.PlaceCall(uri);
            panel.Children.Add(call);
            return new Window
            {
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                ShowInTaskbar = false,
                ShowActivated = false,
                Topmost = true,
                WindowStartupLocation = WindowStartupLocation.Manual,
                Content = new Border { Background = Brushes.White, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Child = panel }
            };
        }

        private static bool Dispatch(Action show)
        {
            Application application = Application.Current;
            if (application == null)
            {
                return false;
            }

            application.Dispatcher.BeginInvoke(DispatcherPriority.Normal, show);
            return true;
        }
    }
}
