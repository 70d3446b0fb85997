/*
 * Code-behind for a chat window tied to one InstantMessageSession through a
 * WindowInstantMessageViewModel, which owns the conversation and entry documents the two rich text
 * boxes show. Session events may arrive on other threads; each handler re-invokes itself on the
 * window's dispatcher, and when the window is inactive it flashes it, requests an alert and adds a
 * toast notification. The entry box is held to 500 characters by a counter that typed and pasted
 * text raise and removed text lowers. A timer moves the local state from composing back to active
 * after typing pauses. Closing may be cancelled while transfers run, and the Closed handler then
 * cancels transfers, unsubscribes from the session and ends it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using dorlanix.Config;
using dorlanix.Info;
using dorlanix.Info.Contacts;
using dorlanix.Log;
using dorlanix.ViewModel;
using Galdevia.UCA.SparkManager;
using CommonServiceLocator;
using Contact = dorlanix.Info.Contacts.Contact;
using Button = System.Windows.Controls.Button;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for WindowInstantMessage.xaml
    /// </summary>
    public partial class WindowInstantMessage : Window
    {
        /// <summary>
        /// Upper limit on characters in the entry box, enforced by the preview input and paste
        /// handlers.
        /// </summary>
        private const int MAX_ALLOWED_CHARS = 500;

        /// <summary>
        /// Stays false until the first render so size changes before that leave the layout alone.
        /// </summary>
        private bool contentRendered;

        private ViewModel.WindowInstantMessageViewModel viewModel;
        /// <summary>
        /// Session passed to the constructor; several public properties read it, and Window_Closed
        /// unsubscribes from it.
        /// </summary>
        private InstantMessageSession session;
        /// <summary>
        /// Set only in Window_Closed and exposed through IsClosed.
        /// </summary>
        private bool isClosed = false;
        /// <summary>
        /// Running count of characters in the entry box: raised by typed and pasted text and
        /// lowered by removed text in RichTextBoxMessage_TextChanged, never below zero.
        /// </summary>
        private int characterCount;
        /// <summary>
        /// Timer used to reset the composing state after typing stops
        /// </summary>
        private System.Timers.Timer updateComposingStateTimer;


        public string RemoteAddress
        {
            get
            {
                // Read from the view model, while Contact, IsMUC and IsSessionActive read the
                // session itself.
                return viewModel.RemoteUser;
            }
        }

        public string SessionId
        {
            get
            {
                return viewModel.SessionId;
            }
        }

        public Contact Contact
        {
            get
            {
                return session.Contact;
            }
        }

        public bool IsClosed { get { return isClosed; } }


        public bool IsMUC
        {
            get { return session.IsMultiUser; }
        }

        public bool IsSessionActive
        {
            get
            {
                return session.IsActive;
            }
        }


        /// <summary>
        /// Set to true to avoid showing the transfer message
        /// </summary>
        public bool ForceClose { get; set; }

        public WindowInstantMessage(InstantMessageSession messageSession, Info.Presence.IPresenceManager presenceManager)
        {
            if (messageSession == null)
            {
                throw new ArgumentNullException("messageSession");
            }
            if (presenceManager == null)
            {
                throw new ArgumentNullException("presenceManager");
            }

            // The XAML controls must exist before their documents are replaced with the view
            // model's ones below.
            InitializeComponent();

            this.viewModel = new WindowInstantMessageViewModel(messageSession, presenceManager);

            this.viewModel.AddContactCommandExecuted += new ViewModel.WindowInstantMessageViewModel.AddContactCommandExecutedEvent(viewModel_AddContactCommandExecuted);

            this.DataContext = this.viewModel;
            RichTextBoxConversation.Document = this.viewModel.ConversationDocument;
            RichTextBoxMessage.Document = this.viewModel.MessageDocument;

            // Delegate equality compares target and method, so Window_Closed can remove these
            // handlers with new delegate instances.
            messageSession.InstantMessageReceived += new InstantMessageSession.InstantMessageEvent(messageSession_InstantMessageReceived);
            messageSession.FilePublished += new EventHandler<FilePublishedEventArgs>(session_FilePublished);
            session = messageSession;

            updateComposingStateTimer = new System.Timers.Timer();
            updateComposingStateTimer.Elapsed += new ElapsedEventHandler(OnUpdateComposingStateTimerEvent);
            // MaxTypeTime is taken as seconds; a value of 5 gives a 5000 ms pause before the
            // composing state is dropped.
            updateComposingStateTimer.Interval = UserConfigManager.InstantMessaging.MaxTypeTime * 1000;
            updateComposingStateTimer.Enabled = true;
        }

        private void viewModel_AddContactCommandExecuted()
        {
            // When raised off the UI thread, the handler calls itself synchronously through the
            // dispatcher and takes the else branch there.
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(new ViewModel.WindowInstantMessageViewModel.AddContactCommandExecutedEvent(viewModel_AddContactCommandExecuted));
            }
            else
            {
                var context = new WindowSelectContactsViewModel(ServiceLocator.Current.GetInstance<IContactsManager>(),
                    viewModel);
                WindowSelectContacts.Create(this, context);
                // Subscribed after Create and before Show, so a selection made in the contacts
                // window adds those contacts to this session.
                context.SelectCommandExecuted += viewModel_SelectCommandExecuted;
                WindowSelectContacts.Instance.Show();
            }

        }

        void viewModel_SelectCommandExecuted(List<Info.Contacts.Contact> selectedContacts)
        {
            this.viewModel.AddContactsToSession(selectedContacts);
        }

        void messageSession_InstantMessageReceived(InstantMessageSession session, InstantMessageEventArgs args)
        {
            if (!this.CheckAccess())
            {
                // Same marshalling pattern: the re-invoked call runs on the UI thread with the
                // original arguments.
                this.Dispatcher.Invoke(new InstantMessageSession.InstantMessageEvent(messageSession_InstantMessageReceived), new Object[] { session, args });
            }
            else
            {
                // Notifications are only raised while the user is not looking at this window; an
                // active window just shows the message through its bound document.
                if (!IsActive)
                {
                    // Flashing continues until Window_Activated stops it.
                    Utility.StartFlashingContinuous(this);
                    PlayAlertRequest ctAudio_Ctrl = new PlayAlertRequest { alertId = "PlayNewIMAlert", alertValue = 7, audio = true };
                    ServiceLocator.Current.GetInstance<IEngine>().SendMessage(ctAudio_Ctrl);
                    //that the message is not a echo and the message does not has the suppress flag active
                    //echo MUST NOT be notified
                    if (!args.SuppressEcho && !args.Message.IsError)
                    {
                        WindowLaunchPad.ToastWindowsManager.AddIMNotification(this, session, args.Message, null);
                    }
                }
            }
        }

        /// <summary>
        /// Raises a toast for incoming file publications while the window is inactive; outgoing
        /// ones and null publications are ignored.
        /// </summary>
        void session_FilePublished(object sender, FilePublishedEventArgs e)
        {
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(new EventHandler<FilePublishedEventArgs>(session_FilePublished), new Object[] { sender, e });
            }
            else
            {
                if (!IsActive && e.FilePublication != null && !e.FilePublication.IsOutgoing)
                {
                    // The notification gets a message carrying only the sender, plus the
                    // publication itself.
                    WindowLaunchPad.ToastWindowsManager.AddIMNotification(this, e.FilePublication.Session, new InstantMessage { From = e.FilePublication.Participant }, e.FilePublication);
                }
            }
        }


        private void ButtonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Transfers are cancelled before the session ends, and the handlers are removed so the
            // closed window gets no more session callbacks.
            viewModel.CancelActiveTransfers();
            session.InstantMessageReceived -= new InstantMessageSession.InstantMessageEvent(messageSession_InstantMessageReceived);
            session.FilePublished -= new EventHandler<FilePublishedEventArgs>(session_FilePublished);
            viewModel.EndSession();
            viewModel.Terminate();
            // Callers checking IsClosed see true only after the teardown above has run.
            isClosed = true;
            updateComposingStateTimer.Stop();
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!this.contentRendered)
            {
                return;
            }
            // The name block tracks width changes: growing from 600 to 650 raises its MaxWidth by
            // 50.
            this.TextBlockUserName.MaxWidth += e.NewSize.Width - e.PreviousSize.Width;

            // A size change that follows a participants update consumes the flag and skips the
            // entry and conversation resizing for that one event.
            if (viewModel.ParticipantsUpdated)
            {
                this.viewModel.ParticipantsUpdated = false;
                return;
            }
            if (e.WidthChanged)
            {
                // Widths grow or shrink by the change in actual width, keeping the entry area's
                // margin to the window edge constant.
                this.ScrollViewerTextEntry.Width += this.ActualWidth - e.PreviousSize.Width;
                this.RichTextBoxMessage.Width = this.ScrollViewerTextEntry.Width;
                // Document page widths stay 20 and 120 below the window width, so a 600 wide
                // window gives 580 for the conversation and 480 for the entry text.
                RichTextBoxConversation.Document.PageWidth = this.ActualWidth - 20;
                RichTextBoxMessage.Document.PageWidth = this.ActualWidth - 120;

            }
            if (e.HeightChanged)
            {
                // The conversation area absorbs the whole height change, so the entry area keeps
                // its height.
                this.ScrollViewerConversation.Height += this.ActualHeight - e.PreviousSize.Height;
            }

            this.RichTextBoxMessage.ScrollToEnd();
        }

        /// <summary>
        /// Once the layout is adjusted, later size changes are allowed to resize the controls.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            WindowUtility.AdjustContentSize(this);
            this.contentRendered = true;
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            // Ends the flashing started when a message arrived while inactive, and puts focus back
            // in the entry box.
            Utility.StopFlashing(this);
            RichTextBoxMessage.Focus();
            RichTextBoxConversation.Document.PageWidth = this.ActualWidth - 20;
            RichTextBoxMessage.Document.PageWidth = this.ActualWidth - 120;
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            // Leaving the window drops a composing state to active, so the peer stops seeing a
            // typing indicator.
            if (viewModel.LocalState == InstantMessageSessionState.TYPE.COMPOSING)
            {
                viewModel.LocalState = InstantMessageSessionState.TYPE.ACTIVE;
            }
        }

        private void ButtonEmoticons_Click(object sender, RoutedEventArgs e)
        {
            // The menu is looked up as a resource and shown under the pressed button; if the
            // resource is not a ContextMenu nothing opens.
            ContextMenu contextMenu = this.FindResource("EmoticonsContextMenu") as ContextMenu;
            if (contextMenu != null)
            {
                contextMenu.PlacementTarget = sender as Button;
                contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                contextMenu.IsOpen = true;
            }
        }

        private void ScrollViewerConversation_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

        }

        /// <summary>
        /// Pastes clipboard text as plain text only, clipped to what still fits under the limit.
        /// </summary>
        private void RichTextBoxPasteHandler(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                // Firstly, get a plain text version of the clipboard
                String plainTextClipboard = Clipboard.GetText(TextDataFormat.UnicodeText);
                // Then,how many characters are we pasting?
                int numberOfCharactersForClipboard = plainTextClipboard.Length;
                // Is it going to overflow the maximum?
                if (characterCount >= MAX_ALLOWED_CHARS)
                {
                    // It overflows, exit now
                    return;
                }
                else
                {
                    // Doesn't overflow - but would the maximum count be exceeded?
                    if ((this.characterCount + numberOfCharactersForClipboard) > MAX_ALLOWED_CHARS)
                    {
                        // Oh dear, the maximum WOULD be exceeded
                        // Just get part of the text then
                        DorlaNixLogger.LoggerInstance.LogDebug("Text limit reached. Returning without pasting.");
                        // Example: with 480 characters counted and 50 on the clipboard, 530
                        // exceeds 500, so only the first 20 are pasted and the count reaches 500.
                        plainTextClipboard = plainTextClipboard.Substring(0, MAX_ALLOWED_CHARS - characterCount);
                    }
                }
                // Update our count - we can paste this many characters
                this.characterCount += plainTextClipboard.Length;
                //By no means we should allow formatting on pasted texts
                if (!viewModel.ReplacePattern(plainTextClipboard))
                {
                    // Text is appended at the document end, and the caret follows it, only when
                    // the view model did not insert it through ReplacePattern.
                    RichTextBoxMessage.AppendText(plainTextClipboard);
                    RichTextBoxMessage.CaretPosition = RichTextBoxMessage.CaretPosition.DocumentEnd;
                }
            }
            catch (Exception ex)
            {
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }
        }
        /// <summary>
        /// Handler to determine whether paste is possible
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RichTextBoxPasteCanExecuteHandler(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {

            // Can execute only if there is a string to paste

            Boolean clipboardDataIsText = !string.IsNullOrEmpty(Clipboard.GetText());
            // Pasting is enabled only when the clipboard holds non-empty text.
            e.CanExecute = clipboardDataIsText;

            // When the clipboard holds an image but no text, marking the query handled stops it
            // routing on, so no other handler can enable pasting the image.
            if (Clipboard.ContainsImage() && !e.CanExecute)
            {
                e.Handled = true;
            }
        }

        private void RichTextBoxCopyHandler(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                // Take the selection of the entry box, or else of the conversation
                TextSelection selection;
                // The entry box selection wins when it is not empty; otherwise the conversation
                // selection is copied, even if empty.
                if (!RichTextBoxMessage.Selection.IsEmpty)
                {
                    selection = RichTextBoxMessage.Selection;
                }
                else
                {
                    selection = RichTextBoxConversation.Selection;
                }
                // The selection is converted by the view model and placed on the clipboard as
                // plain text; handling the command keeps the default copy from also running.
                var patternPlain = viewModel.GetPatternFromEmoticon(selection);
                Clipboard.SetText(patternPlain);

                e.Handled = true;
            }
            catch (Exception ex)
            {
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }
        }
        /// <summary>
        /// Handler to determine whether copy is possible
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RichTextBoxCopyCanExecuteHandler(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Can execute only if there is a selection to copy
            if (sender.Equals(RichTextBoxMessage))
            {
                e.CanExecute = !this.RichTextBoxMessage.Selection.IsEmpty;
            }
            else
            {
                e.CanExecute = !this.RichTextBoxConversation.Selection.IsEmpty;
            }
            // Handling the query keeps the rich text box's own copy query from overriding this
            // result.
            e.Handled = true;
        }




        private void RichTextBoxMessage_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                int valueOfContentLength = e.Changes.Count;
                if (e.Changes != null && e.Changes.Count > 0)
                {
                    // Stopping and restarting restarts the timer's interval, so the composing
                    // reset fires only after that long with no edits.
                    updateComposingStateTimer.Stop();
                    updateComposingStateTimer.Start();
                    foreach (TextChange textChange in e.Changes)
                    {
                        // Only removals are subtracted here; additions are counted in the preview
                        // input and paste handlers. Example: 10 counted, 3 deleted, count becomes
                        // 7.
                        if (characterCount > 0)
                        {
                            characterCount -= textChange.RemovedLength;
                            if (characterCount < 0)
                            {
                                characterCount = 0;
                            }
                        }
                    }
                }
                // After the count is updated the view model recomputes the local typing state from
                // the entry text.
                viewModel.UpdateLocalState();
                this.ScrollViewerTextEntry.ScrollToEnd();
            }
            catch (Exception ex)
            {
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }
        }

        /// <summary>
        /// Runs when the timer interval passes with no edits and returns a composing state to
        /// active; other states are left as they are.
        /// </summary>
        private void OnUpdateComposingStateTimerEvent(object sender, EventArgs e)
        {
            if (viewModel.LocalState == InstantMessageSessionState.TYPE.COMPOSING)
            {
                viewModel.LocalState = InstantMessageSessionState.TYPE.ACTIVE;
            }
        }

        private void RichTextBoxMessage_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    // Shift with Return inserts a line break through the view model, and handling
                    // the key keeps the box from processing it again.
                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                    {
                        viewModel.AddNewLine();
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }
        }

        private void RichTextBoxConversation_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps the newest conversation text in view whenever the document changes.
            this.ScrollViewerConversation.ScrollToBottom();
        }

        private void RichTextBoxMessage_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // Input at or above the limit is swallowed before it reaches the box; otherwise
                // the composed text's length is added, so a multi-character input can pass the
                // limit.
                if (characterCount >= MAX_ALLOWED_CHARS)
                {
                    e.Handled = true;
                }
                else
                {
                    characterCount += e.Text.Length;
                }
            }
            catch (Exception ex)
            {
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the borderless window be dragged by any left press that reaches this handler.
            this.DragMove();
        }

        /// <summary>
        /// Any command whose can-execute query routes here is turned off, and marking it handled
        /// stops other handlers re-enabling it.
        /// </summary>
        private void DisableCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            e.Handled = true;
        }

        private void ListBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The resizer's minimum height moves by the list's height change: a list growing by 20
            // raises it by 20.
            this.ResizerControl.MinHeight += (e.NewSize.Height - e.PreviousSize.Height);
        }

        private void RichTextBoxConversation_DragEnter(object sender, DragEventArgs e)
        {
            // With file transfer disabled the event is left unhandled and the default drag
            // behaviour applies.
            if (AdminConfig.InstallConfig.EnableFileTransfer)
            {
                // The effect defaults to None and becomes Copy only when the view model accepts
                // the dragged data.
                e.Effects = DragDropEffects.None;
                if (this.viewModel.ValidateDrop(e.Data))
                {
                    e.Effects = DragDropEffects.Copy;
                }
                e.Handled = true;
            }
        }

        private void RichTextBoxConversation_Drop(object sender, DragEventArgs e)
        {
            if (AdminConfig.InstallConfig.EnableFileTransfer)
            {
                e.Handled = true;
                // Data that is not a file list gives null and nothing is sent.
                string[] filePaths = e.Data.GetData(DataFormats.FileDrop) as string[];
                if (filePaths != null)
                {
                    this.viewModel.SendFiles(filePaths);
                }
            }
        }

        /// <summary>
        /// The files the user picks are offered in the conversation, as files dropped on it are.
        /// </summary>
        private void ButtonFile_Click(object sender, RoutedEventArgs e)
        {
            if (AdminConfig.InstallConfig.EnableFileTransfer)
            {
                Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
                openFileDialog.Multiselect = true;
                // ShowDialog returns a nullable bool, so only an explicit true sends the chosen
                // files.
                if (openFileDialog.ShowDialog(this) == true)
                {
                    this.viewModel.SendFiles(openFileDialog.FileNames);
                }
            }
        }

        /// <summary>
        /// Page widths use the same 20 and 120 margins as the resize and activation handlers.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //this.ActualWidth will be positive now
            this.RichTextBoxConversation.Document.PageWidth = this.ActualWidth - 20;
            RichTextBoxMessage.Document.PageWidth = this.ActualWidth - 120;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // ForceClose skips the confirmation; otherwise it is asked only while transfers are
            // active.
            if (!this.ForceClose)
            {
                if (viewModel.CheckActiveTransfers())
                {
                    // The close is cancelled when the user does not confirm the message box.
                    e.Cancel = !WindowMessageBox.Show(this, "", FindResource("String_LabelConfirmCloseIMWindow").ToString(), WindowMessageBox.MessageType.CONFIRMATION);
                }
            }
        }
    }
}
