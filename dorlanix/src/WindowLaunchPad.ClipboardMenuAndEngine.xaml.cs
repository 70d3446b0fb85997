/*
 * Partial main-window code handling the tray context menu, the engine's startup polling and the
 * engine or connection ending. On popup, when wipe-to-dial is enabled and the user is logged in,
 * the selection goes through the clipboard into m_clipText, and a dial item is shown only if that
 * text was taken up. The timer, engine and connection handlers can arrive off the UI thread, so
 * each re-posts itself through the Dispatcher before touching windows or state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Resources;
using System.Windows.Interop;
using dorlanix.Log;
using System.Security.Principal;
using dorlanix.Config;
using Galdevia.UCA.SparkManager;
using System.Windows.Threading;
using System.Windows.Automation;
using Galdevia.UCA.Logger;
using System.Media;
using dorlanix.Info;

namespace dorlanix
{
    /// <summary>
    /// This class is main widow of our application.
    /// </summary>
    public partial class WindowLaunchPad : Window
    {
        #region Context menu popup event handler
        /// <summary>
        /// This is the event handler for context menu's popup event.
        /// We will detect clipboard text and if having any text, he will be able to
        /// Call those text (presumably, a phone number)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cnMenu_Popup(object sender, EventArgs e)
        {
            if (UpdateTextFromClipboardWithSelectedText())
            {
                // make menu item visible and set the text
                string menutext = FindResource("String_LabelW2DCall").ToString();
                // The resource string is used as a format string, with m_clipText as its only
                // argument.
                menutext = string.Format(menutext, m_clipText);
                // First menu item: wipe-to-dial
                System.Windows.Forms.MenuItem dialItem = cnMenu.MenuItems[CLIPB_DIAL_ITEM_INDEX];
                dialItem.Text = menutext;
                dialItem.Visible = true;
            }
            else
            {
                // Invisible
                cnMenu.MenuItems[CLIPB_DIAL_ITEM_INDEX].Visible = false;
            }
        }

        /// <summary>
        /// Copy selected text to clipboard and take it over as the text to dial.
        /// </summary>
        bool UpdateTextFromClipboardWithSelectedText()
        {
            // Stays false unless the clipboard read succeeds, so a disabled feature, a logged-out
            // user or any exception hides the menu item.
            bool retval = false;
            try
            {
                bool wipeDial = UserConfigManager.Features.EnableWipeToDial;
                if (wipeDial && endpointManager.IsLoggedIn)
                {                    
                    // Order matters: the selection must be on the clipboard before it is read, and
                    // the clipboard is emptied only after the read.
                    Utility.CopySelectedTextToClipboard();
                    retval = UpdateTextFromClipboard();
                    Utility.EmptyClipboard();
                }
            }
            catch (System.DllNotFoundException ex)
            {
                // Both catches only log and fall through to return false.
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }
            catch (Exception ex)
            {
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }
            return retval;
        }

        void menuItemClipboardDial_Click(object sender, EventArgs e)
        {
            ClipboardDial();
        }

        #endregion


        public void m_sparkAppReadyRetryTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // CheckAccess is false on a non-UI thread, such as the thread-pool thread where
            // System.Timers.Timer raises Elapsed; BeginInvoke queues this same handler on the UI
            // thread, and the return keeps the body from also running here.
            if (false == this.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(
                      DispatcherPriority.Normal,
                      new System.Timers.ElapsedEventHandler(m_sparkAppReadyRetryTimer_Elapsed),
                         sender, new object[] { e });
                return;
            }

            // Stopping and restarting the timer around the status request makes the next poll wait
            // a full interval again.
            m_sparkAppReadyRetryTimer.Stop();
            engine.RequestStartupStatus();
            
            m_sparkAppReadyRetryTimer.Start();
        }

        private void sparkDll_EngineStopped(object sender, EventArgs e)
        {
            if (false == this.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(
                   DispatcherPriority.Normal,
                   new EventHandler(
                    sparkDll_EngineStopped),
                    sender, new object[] { e });
                return;
            }
            ExitApplication();
        }

        public void OnConnectionClosed(object sender, EventArgs e)
        {
            if (false == this.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(
                   DispatcherPriority.Normal,
                   new EventHandler(
                    OnConnectionClosed),
                    sender, new object[] { e });
                return;
            }

            // don't display justification message when closing session 
            int shutDownSession = GetSystemMetrics(SM_SHUTTINGDOWN);
            // A nonzero SM_SHUTTINGDOWN means the Windows session is ending, so the error window
            // and exit are skipped.
            if (0 != shutDownSession) { return; }
            
            // Nothing happens before the API is initialized or once m_bShuttingDown is set, so no
            // error window appears during a shutdown already underway.
            if (isSparkApiInitialized && (false == m_bShuttingDown))
            {
                // The engine stops and every window closes before the error box appears, and the
                // application exits only after the box is shown.
                engine.Stop();
                HideAllWindows();
                if (null != WindowLogin.GetInstance())
                {
                    WindowLogin.GetInstance().Close();
                }

                // Display error message window
                WindowMessageBox.Show(this, FindResource("String_TitleCriticalError").ToString(), FindResource("String_MessageGenericCriticalErrorWithShutdown").ToString(), WindowMessageBox.MessageType.STOP);
                // Exit application
                ExitApplication();
            }
        }
    }
}
