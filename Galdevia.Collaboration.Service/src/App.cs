using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Galdevia.Collaboration.BusinessLogic;
using Galdevia.Collaboration.SettingsView;
using VALTETIA.Languages;
using VALTETIA.NotificationIcon;

namespace Galdevia.Collaboration.Service
{
    /// <summary>
    /// The service's application: an icon in the notification area whose tool tip tells the
    /// service's state and whose menu opens the settings or ends the service. It boots the
    /// service's components at start, shuts them down at exit, and shows errors in balloons.
    /// </summary>
    public class App : Application
    {
        private const int BalloonTimeout = 10000;

        private ServiceComponents components;
        private TaskbarIcon taskbarIcon;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            LangUtils.SetupLanguagePack();

            var menu = new ContextMenu();
            menu.Items.Add(MenuItem(VALTETIA.Languages.Properties.Resources.labelPreferences, () => new GeneralSettingsView().ShowDialog()));
            menu.Items.Add(MenuItem(VALTETIA.Languages.Properties.Resources.menuExit, Shutdown));
            taskbarIcon = new TaskbarIcon
            {
                Icon = System.Drawing.Icon.ExtractAssociatedIcon(Assembly.GetExecutingAssembly().Location),
                ContextMenu = menu
            };
            Show(ApplicationState.initialising);

            CollaborationService.ErrorReported += (title, message) => Dispatcher.BeginInvoke(new Action(() => ShowError(title, message)));
            components = new ServiceComponents();
            if (!components.Start())
            {
                ShowError(VALTETIA.Languages.Properties.Resources.msgTitleInternalError, VALTETIA.Languages.Properties.Resources.msgInternalError);
            }

            Show(components.State);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            Show(ApplicationState.shuttingdown);
            components.Shutdown();
            taskbarIcon.Dispose();
            base.OnExit(e);
        }

        /// <summary>
        /// Shows the state's title as the icon's tool tip.
        /// </summary>
        private void Show(ApplicationState state)
        {
            var title = (LangDescriptionAttribute)Attribute.GetCustomAttribute(typeof(ApplicationState).GetField(state.ToString()), typeof(LangDescriptionAttribute));
            taskbarIcon.ToolTipText = title.Description;
        }

        private void ShowError(string title, string message)
        {
            taskbarIcon.ShowCustomBalloon(new ErrorNotification(new ErrorNotificationItem(title, message)), PopupAnimation.Slide, BalloonTimeout);
        }

        private static MenuItem MenuItem(string header, Action click)
        {
            var item = new MenuItem { Header = header };
            item.Click += (sender, e) => click();
            return item;
        }
    }
}
