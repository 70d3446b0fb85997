/*
 * Shows one voice or text message in a single window that is reused. Callers get it through Create
 * or GetInstance, and Window_Closed clears it again. LoadInfo and UpdateInfo bind a message and
 * rebuild the voice, body and attachment sections from its downloaded parts on disk. DownloadData
 * asks the engine for the files and shows a spinner until a later UpdateInfo reports them
 * downloaded. Playback goes through AudioPlayer: Play, the pause and stop buttons, and window
 * messages in WndProc all end in UpdateAudioControls, which sets the buttons and the playing flag.
 * Playback starts once automatically when the message is already downloaded or its download
 * finishes, and only after the window has loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

using dorlanix.Media;
using System.Diagnostics;

using Galdevia.UCA.SparkManager;
using CommonServiceLocator;
using dorlanix.Log;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for WindowMessageDetails.xaml
    /// </summary>
    public partial class WindowMessageDetails : Window
    {
        /// <summary>
        /// Single open window. It is set by Create and cleared by Window_Closed, so the next Create
        /// builds a new window after the old one closes.
        /// </summary>
        private static WindowMessageDetails instance = null;
        private Info.Message message;

        /// <summary>
        /// True from DownloadData until an UpdateInfo call sees the message downloaded. While it is
        /// set, LoadInfo ignores requests to switch messages.
        /// </summary>
        private bool downloading = false;
        /// <summary>
        /// Mirrors AudioPlayer.State as last seen by UpdateAudioControls: true while running or
        /// paused.
        /// </summary>
        private bool playing = false;
        /// <summary>
        /// One-shot request to start playback. AutoPlay clears it before calling Play, so it fires
        /// at most once per request.
        /// </summary>
        private bool autoplay = false;

        public static WindowMessageDetails GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// If a window already exists, it is returned unchanged: the new message and owner are
        /// ignored. A caller that wants another message must call LoadInfo on the result.
        /// </summary>
        public static WindowMessageDetails Create(Info.Message message, Window owner)
        {
            if (instance == null)
            {
                instance = new WindowMessageDetails(message);
                instance.Owner = owner;
                instance.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            return instance;
        }

        private IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();

        /// <summary>
        /// Full paths of the voice and body files found by ValidateVoice and ValidateBody. They are
        /// empty when none is found. ValidateAttachments compares against them to leave these files
        /// out of the attachment lists.
        /// </summary>
        private string fileVoice = "";
        private string fileBody = "";
        /// <summary>
        /// Folder prefix that the attachment handlers put in front of a menu header or combo box
        /// item to rebuild the full file path.
        /// </summary>
        private string filePath = "";

        public WindowMessageDetails(Info.Message message)
        {
            InitializeComponent();
            LoadInfo(message);
        }

        /// <summary>
        /// Switching messages is refused during a download, so the spinner state stays with the
        /// message being fetched. Any playback is stopped before the new message replaces the old
        /// one. Autoplay is requested only when the message is already downloaded.
        /// </summary>
        public void LoadInfo(Info.Message message)
        {
            if (this.downloading == true)
            {
                return;
            }
            if (this.playing == true)
            {
                Stop();
            }
            // update the message data
            this.message = message;
            this.DataContext = message;
            this.autoplay = message.Downloaded;
            // this.message was assigned just above, so the Id check in UpdateInfo always passes on
            // this path.
            UpdateInfo(message);
            this.Activate();
        }

        /// <summary>
        /// Updates for a different message are ignored. This lets callers pass every changed
        /// message without checking which one is on screen.
        /// </summary>
        public void UpdateInfo(Info.Message message)
        {
            if (message.Id != this.message.Id)
            {
                return;
            }
            // messageType
            switch (message.Type)
            {
                case Info.Message.TYPE.VOICE:
                    TextBlockType.Text = string.Format("({0})", this.FindResource("String_LabelVoice").ToString());
                    break;
                case Info.Message.TYPE.TEXT:
                    TextBlockType.Text = string.Format("({0})", this.FindResource("String_LabelText").ToString());
                    break;
            }

            // messageParts
            if (downloading == true && message.Downloaded == true)
            {
                GridLoading.Visibility = Visibility.Hidden;
                ImageSpinnerLoading.IsSpinning = false;
                downloading = false;
                this.autoplay = true;
            }
            ValidateData();
            AutoPlay();
        }

        /// <summary>
        /// Does nothing if the message is already downloaded. Otherwise the spinner stays visible
        /// until UpdateInfo receives the message with Downloaded set.
        /// </summary>
        public void DownloadData()
        {
            if (message.Downloaded == false)
            {
                downloading = true;
                engine.RequestMessageFile(message.Id);
                GridLoading.Visibility = Visibility.Visible;
                ImageSpinnerLoading.IsSpinning = true;
            }
        }

        /// <summary>
        /// Closes the window only when the deleted id is the message being shown. Any other id is
        /// ignored.
        /// </summary>
        public void Deleted(string id)
        {
            if (id == message.Id)
            {
                Close();
            }
        }

        /// <summary>
        /// The shared Open and Save menu items start disabled, and each Validate method turns them
        /// on when its section has content. They end enabled if any of the three sections is
        /// visible. The header offers the opposite of the current read state.
        /// </summary>
        private void ValidateData()
        {
            // hide the message sections
            GridVoice.Visibility = Visibility.Hidden;
            GridText.Visibility = Visibility.Hidden;
            GridAttachments.Visibility = Visibility.Hidden;
            MenuItemMarkUnread.Header = (message.Read == true) ? this.FindResource("String_LabelMarkUnread").ToString() : this.FindResource("String_LabelMarkRead").ToString();
            MenuItemOpen.IsEnabled = false;
            MenuItemSave.IsEnabled = false;

            // Voice and body must be validated before attachments, because ValidateAttachments
            // excludes fileVoice and fileBody from its list.
            ValidateVoice();
            ValidateBody();
            ValidateAttachments();
        }

        private void ValidateVoice()
        {
            bool visible = false;
            fileVoice = "";
            if (message.MessagePartsList != null)
            {
                if (message.MessagePartsList.messageParts != null)
                {
                    // Only the first downloaded part whose lower-cased name contains ".wav" is
                    // used. If its file is missing, the loop still stops, and the voice section
                    // stays hidden.
                    foreach (MessagePart mp in message.MessagePartsList.messageParts)
                    {
                        if (mp.downloaded == true && mp.filename.ToLower().Contains(".wav"))
                        {
                            this.fileVoice = message.MessagePartsList.location + this.GetFileName(mp);
                            visible = File.Exists(this.fileVoice);
                            break;
                        }
                    }
                }
            }
            MenuItemMainOpenVoice.IsEnabled = visible;
            MenuItemMainSaveVoice.IsEnabled = visible;
            MenuItemMainOpenVoice.Visibility = (visible == true) ? Visibility.Visible : Visibility.Collapsed;
            MenuItemMainSaveVoice.Visibility = (visible == true) ? Visibility.Visible : Visibility.Collapsed;

            MenuItemOpenVoice.IsEnabled = visible;
            MenuItemSaveVoice.IsEnabled = visible;
            GridVoice.Visibility = (visible == true) ? Visibility.Visible : Visibility.Collapsed;
            if (visible == true)
            {
                MenuItemOpen.IsEnabled = true;
                MenuItemSave.IsEnabled = true;
            }
        }

        private void ValidateBody()
        {
            bool visible = false;
            fileBody = "";
            if (message.MessagePartsList != null)
            {
                if (message.MessagePartsList.messageParts != null)
                {
                    // Same search as ValidateVoice, but matching "body.txt". The found file's
                    // whole text is shown in TextBlockBody.
                    foreach (MessagePart mp in message.MessagePartsList.messageParts)
                    {
                        if (mp.downloaded == true && mp.filename.ToLower().Contains("body.txt"))
                        {
                            this.fileBody = message.MessagePartsList.location + this.GetFileName(mp);
                            visible = File.Exists(this.fileBody);
                            break;
                        }
                    }
                }
            }

            MenuItemMainOpenText.IsEnabled = visible;
            MenuItemMainSaveText.IsEnabled = visible;
            MenuItemMainOpenText.Visibility = (visible == true) ? Visibility.Visible : Visibility.Collapsed;
            MenuItemMainSaveText.Visibility = (visible == true) ? Visibility.Visible : Visibility.Collapsed;

            MenuItemOpenText.IsEnabled = visible;
            MenuItemSaveText.IsEnabled = visible;
            this.TextBlockBody.Text = (visible == true) ? File.ReadAllText(this.fileBody) : "";
            GridText.Visibility = (visible == true) ? Visibility.Visible : Visibility.Collapsed;
            if (visible == true)
            {
                MenuItemOpen.IsEnabled = true;
                MenuItemSave.IsEnabled = true;
            }
        }

        /// <summary>
        /// Rebuilds the attachment combo box and both submenus from scratch on each call. This
        /// keeps entries from an earlier message or an earlier validation from piling up.
        /// </summary>
        private void ValidateAttachments()
        {
            ComboBoxAttachments.Items.Clear();
            MenuItemOpenAttachments.Items.Clear();
            MenuItemSaveAttachments.Items.Clear();
            if (message.MessagePartsList != null)
            {
                this.filePath = message.MessagePartsList.location;
                if (message.MessagePartsList.messageParts != null)
                {
                    // index counts only parts that were added, so the generated menu item names
                    // run 0, 1, 2 with no gaps.
                    int index = 0;
                    foreach (MessagePart mp in message.MessagePartsList.messageParts)
                    {
                        if (mp.downloaded == true)
                        {
                            string filename = GetFileName(mp);
                            string file = message.MessagePartsList.location + filename;
                            // Parts already shown as the voice or body, and parts whose file does
                            // not exist, are left out.
                            if ((file != this.fileVoice) && (file != this.fileBody) && File.Exists(file))
                            {
                                ComboBoxAttachments.Items.Add(filename);

                                MenuItem menuItemOpenAttachment = new MenuItem();
                                menuItemOpenAttachment.Name = "MenuItemOpenAttachment_" + index.ToString();
                                menuItemOpenAttachment.Header = filename;
                                // Each menu item's Header is the bare file name. Its click handler
                                // rebuilds the path from filePath and that header.
                                menuItemOpenAttachment.Click += new RoutedEventHandler(menuItemOpenAttachment_Click);
                                MenuItemOpenAttachments.Items.Add(menuItemOpenAttachment);

                                MenuItem menuItemSaveAttachment = new MenuItem();
                                menuItemSaveAttachment.Name = "MenuItemSaveAttachment_" + index.ToString();
                                menuItemSaveAttachment.Header = filename;
                                menuItemSaveAttachment.Click += new RoutedEventHandler(menuItemSaveAttachment_Click);
                                MenuItemSaveAttachments.Items.Add(menuItemSaveAttachment);
                                ++index;
                            }
                        }
                    }
                }
            }

            // Selects the first attachment so the open and save buttons have a target when the
            // list is not empty.
            ComboBoxAttachments.SelectedIndex = 0;
            bool visible = (ComboBoxAttachments.Items.Count > 0) ? true : false;
            MenuItemOpenAttachments.IsEnabled = visible;
            MenuItemSaveAttachments.IsEnabled = visible;
            MenuItemOpenAttachments.Visibility = (visible == true) ? Visibility.Visible : Visibility.Collapsed;
            MenuItemSaveAttachments.Visibility = (visible == true) ? Visibility.Visible : Visibility.Collapsed;
            GridAttachments.Visibility = (visible == true) ? Visibility.Visible : Visibility.Collapsed;
            if (visible == true)
            {
                MenuItemOpen.IsEnabled = true;
                MenuItemSave.IsEnabled = true;
            }
        }

        /// <summary>
        /// Builds the file name on disk from the part's level, offset and name. For example, level
        /// 1, offset 2 and "msg.wav" give "1_2_msg.wav". Callers place the folder location directly
        /// in front, with no separator inserted.
        /// </summary>
        private string GetFileName(MessagePart messagePart)
        {
            return string.Format("{0}_{1}_", messagePart.level, messagePart.offset) + messagePart.filename;
        }

        #region Audio Player Controls

        /// <summary>
        /// UpdateAudioControls runs even when the file is missing, so the buttons reflect the
        /// player's actual state.
        /// </summary>
        private void Play()
        {
            if (File.Exists(this.fileVoice))
            {
                AudioPlayer.Open(this.fileVoice, WindowLaunchPad.AudioManager.AudioData.PlaybackDevice, this);
                AudioPlayer.Play();
            }
            UpdateAudioControls();
        }

        #endregion


        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// A paused player resumes where it stopped. Otherwise playback reopens the voice file from
        /// the start.
        /// </summary>
        private void ButtonPlay_Click(object sender, RoutedEventArgs e)
        {
            if (AudioPlayer.IsPaused == true)
            {
                AudioPlayer.Resume();
                UpdateAudioControls();
            }
            else
            {
                Play();
            }
        }

        private void ButtonPause_Click(object sender, RoutedEventArgs e)
        {
            AudioPlayer.Pause();
            UpdateAudioControls();
        }

        private void ButtonStop_Click(object sender, RoutedEventArgs e)
        {
            Stop();
        }

        /// <summary>
        /// After stopping, the controls are refreshed, and the playing flag follows
        /// AudioPlayer.State.
        /// </summary>
        private void Stop()
        {
            AudioPlayer.Stop();
            UpdateAudioControls();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            instance = null;
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void MenuItemOpenVoice_Click(object sender, RoutedEventArgs e)
        {
            OpenFile(this.fileVoice);
        }

        /// <summary>
        /// Shell execution hands the file to whatever application the system associates with it. A
        /// missing file does nothing. A launch failure is logged and not shown to the user.
        /// </summary>
        private void OpenFile(string file)
        {
            if (System.IO.File.Exists(file))
            {
                try
                {
                    Process process = new Process();
                    process.StartInfo.UseShellExecute = true;
                    process.StartInfo.FileName = file;
                    process.Start();

                }
                catch (Exception ex)
                {
                    DorlaNixLogger.LoggerInstance.LogException(ex);
                    DorlaNixLogger.LoggerInstance.LogDebug("Failed to open file[{0}]", file);
                }
            }
        }

        /// <summary>
        /// Copies the file to a location the user picks, keeping its name and extension. For
        /// example, ".wav" gives the filter "*.wav|*.wav".
        /// </summary>
        private void SaveFile(string file)
        {
            if (System.IO.File.Exists(file))
            {
                Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();

                System.IO.FileInfo fileInfo = new System.IO.FileInfo(file);
                // Removes the leading dot, for example ".wav" becomes "wav". A file with no
                // extension gives an empty default.
                saveFileDialog.DefaultExt = (fileInfo.Extension.Length > 0) ? fileInfo.Extension.Remove(0, 1) : "";
                saveFileDialog.Filter = string.Format("*{0}|*{0}", fileInfo.Extension);
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.OverwritePrompt = true;
                saveFileDialog.ValidateNames = true;
                saveFileDialog.AddExtension = true;
                saveFileDialog.FileName = fileInfo.Name;

                if (saveFileDialog.ShowDialog(this).Value == true)
                {
                    // Overwriting is allowed because the dialog already asked for confirmation
                    // through OverwritePrompt.
                    File.Copy(file, saveFileDialog.FileName, true);
                }
            }
        }

        private void MenuItemSaveVoice_Click(object sender, RoutedEventArgs e)
        {
            this.SaveFile(this.fileVoice);
        }

        /// <summary>
        /// The menu is anchored under its button before it opens, so it drops down below the button
        /// instead of opening at the mouse position.
        /// </summary>
        private void ButtonMenu_Click(object sender, RoutedEventArgs e)
        {
            ButtonMenu.ContextMenu.PlacementTarget = ButtonMenu;
            ButtonMenu.ContextMenu.Placement = PlacementMode.Bottom;
            ContextMenuService.SetPlacement(ButtonMenu, System.Windows.Controls.Primitives.PlacementMode.Bottom);
            ButtonMenu.ContextMenu.IsOpen = true;
        }

        private void ButtonMenuVoice_Click(object sender, RoutedEventArgs e)
        {
            ButtonMenuVoice.ContextMenu.PlacementTarget = ButtonMenuVoice;
            ButtonMenuVoice.ContextMenu.Placement = PlacementMode.Bottom;
            ContextMenuService.SetPlacement(ButtonMenuVoice, System.Windows.Controls.Primitives.PlacementMode.Bottom);
            ButtonMenuVoice.ContextMenu.IsOpen = true;
        }

        private void ButtonMenuText_Click(object sender, RoutedEventArgs e)
        {
            ButtonMenuText.ContextMenu.PlacementTarget = ButtonMenuText;
            ButtonMenuText.ContextMenu.Placement = PlacementMode.Bottom;
            ContextMenuService.SetPlacement(ButtonMenuText, System.Windows.Controls.Primitives.PlacementMode.Bottom);
            ButtonMenuText.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Requests the opposite of the current read flag. The menu header changes only when
        /// ValidateData runs again.
        /// </summary>
        private void MenuItemMarkUnread_Click(object sender, RoutedEventArgs e)
        {
            engine.RequestSetMessageFlag(message.Id, VMMMessageFlagType.TYPE.READ, !message.Read);
        }

        /// <summary>
        /// Messages with id 0x8001 are passed to AudioPlayer.HandleEvent, and the buttons are then
        /// refreshed to the player's new state. All other messages fall through.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == 0x8001)
            {
                AudioPlayer.HandleEvent();
                UpdateAudioControls();
            }
            return wParam;
        }

        /// <summary>
        /// The hook needs the window handle, which exists once the window has loaded. AutoPlay is
        /// called here as well, because calls made before loading skipped playback.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            HwndSource source = HwndSource.FromHwnd((new WindowInteropHelper(this)).Handle);
            source.AddHook(new HwndSourceHook(WndProc));
            AutoPlay();
        }

        /// <summary>
        /// Only sends the delete request after confirmation. The window closes when Deleted is
        /// later called with this message's id.
        /// </summary>
        private void MenuItemDelete_Click(object sender, RoutedEventArgs e)
        {
            if (message == null)
            {
                return ;
            }
            if (WindowMessageBox.Show(this, "", 
                this.FindResource("String_LabelConfirmMessageDelete").ToString(), 
                WindowMessageBox.MessageType.CONFIRMATION) == true)
            {
                engine.RequestDeleteMessage(message.Id);
            }
        }

        private void MenuItemOpenText_Click(object sender, RoutedEventArgs e)
        {
            this.OpenFile(this.fileBody);
        }

        private void MenuItemSaveText_Click(object sender, RoutedEventArgs e)
        {
            this.SaveFile(this.fileBody);
        }

        private void menuItemOpenAttachment_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = (MenuItem)sender;
            if (menuItem != null)
            {
                string file = string.Format("{0}{1}", filePath, (string)menuItem.Header);
                OpenFile(file);
            }
        }

        private void menuItemSaveAttachment_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = (MenuItem)sender;
            if (menuItem != null)
            {
                string file = string.Format("{0}{1}", filePath, (string)menuItem.Header);
                SaveFile(file);
            }
        }

        /// <summary>
        /// With no selection the path is just filePath, a folder, which File.Exists rejects, so
        /// OpenFile and SaveFile do nothing.
        /// </summary>
        private void ButtonOpenAttachment_Click(object sender, RoutedEventArgs e)
        {
            string file = string.Format("{0}{1}",  filePath, (string)this.ComboBoxAttachments.SelectedItem);
            OpenFile(file);
        }

        private void ButtonSaveAttachment_Click(object sender, RoutedEventArgs e)
        {
            string file = string.Format("{0}{1}",  filePath, (string)this.ComboBoxAttachments.SelectedItem);
            SaveFile(file);
        }

        private void MenuItemClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                dorlanix.Help.Content.Open(Help.ID.Window_Message_Details);
            }
        }

        /// <summary>
        /// Playback is stopped and the player closed only while it is running or paused. The owner
        /// window is activated in every case.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (playing)
            {
                Stop();
                AudioPlayer.Close();
            }
            Utility.ActivateOwner(this);
        }

        /// <summary>
        /// Only these four states change the buttons and the playing flag. Any other state leaves
        /// both as they were.
        /// </summary>
        private void UpdateAudioControls()
        {
            switch (AudioPlayer.State)
            {
                case PlaybackState.STATE_CLOSED:
                    ButtonPlay.IsEnabled = false;
                    ButtonPause.IsEnabled = false;
                    ButtonStop.IsEnabled = false;
                    playing = false;
                    break;

                case PlaybackState.STATE_STOPPED:
                    ButtonPlay.IsEnabled = true;
                    ButtonPause.IsEnabled = false;
                    ButtonStop.IsEnabled = false;
                    playing = false;
                    break;

                case PlaybackState.STATE_RUNNING:
                    ButtonPlay.IsEnabled = false;
                    ButtonPause.IsEnabled = true;
                    ButtonStop.IsEnabled = true;
                    playing = true;
                    break;

                case PlaybackState.STATE_PAUSED:
                    ButtonPlay.IsEnabled = true;
                    ButtonPause.IsEnabled = false;
                    ButtonStop.IsEnabled = true;
                    playing = true;
                    break;
            }
        }

        /// <summary>
        /// Playback waits until the window has loaded. Before that, autoplay stays set, and
        /// Window_Loaded triggers it later.
        /// </summary>
        private void AutoPlay()
        {
            if (this.IsLoaded == true)
            {
                if (this.autoplay == true)
                {
                    this.autoplay = false; // make it one time
                    Play();
                }
            }
        }

        private void MenuItemHelpContents_Click(object sender, RoutedEventArgs e)
        {
            Help.Content.Open(Help.ID.Window_Message_Details);
        }

        /// <summary>
        /// Size and position are adjusted after the first render, when the content's size is known.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            WindowUtility.AdjustContentSize(this);
            WindowUtility.ValidateWindowPosition(this);
        }

        /// <summary>
        /// Left-clicking anywhere on the window that does not handle the click itself lets the user
        /// drag the window.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
