/*
 * Displays one bridge-conference participant as a row and sends that participant's mute, hold and
 * drop requests to the engine. Six boolean dependency properties each go through a static change
 * callback and an instance Update method into UpdateControls. UpdateControls recomputes button
 * visibility, styles, the talking marker and the timer, then the state icon. Clicks read the
 * participant object from DataContext and call the engine found through the service locator. The
 * control never sets its own properties, so the display changes only when those properties are
 * changed from outside.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CommonServiceLocator;
using Galdevia.UCA.SparkManager;
using dorlanix.Info;
using BridgeConferenceParticipant = dorlanix.Info.BridgeConferenceParticipant;


namespace dorlanix
{
    /// <summary>
    /// Interaction logic for ControlBridgeConferenceParticipant.xaml
    /// </summary>
    public partial class UserControlBridgeConferenceParticipant : UserControl
    {
        
        /// <summary>
        /// Default false; WPF calls the callback only when the effective value changes, so the
        /// constructor never runs UpdateControls and the XAML defaults show until some property
        /// first changes.
        /// </summary>
        public static readonly DependencyProperty HeldProperty = DependencyProperty.Register("Held", typeof(bool), typeof(UserControlBridgeConferenceParticipant), 
            new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnHeldChanged)));
        public bool Held
        {
            get { return (bool)GetValue(HeldProperty); }
            set { SetValue(HeldProperty, value); }
        }

        /// <summary>
        /// Chooses between the mute and unmute button styles and, unless Held, the muted icon.
        /// </summary>
        public static readonly DependencyProperty MutedProperty = DependencyProperty.Register("Muted", typeof(bool), typeof(UserControlBridgeConferenceParticipant), 
            new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnMutedChanged)));
        public bool Muted
        {
            get { return (bool)GetValue(MutedProperty); }
            set { SetValue(MutedProperty, value); }
        }

        /// <summary>
        /// Only drives the visibility of RectangleTalking.
        /// </summary>
        public static readonly DependencyProperty TalkingProperty = DependencyProperty.Register("Talking", typeof(bool), typeof(UserControlBridgeConferenceParticipant), 
            new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnTalkingChanged)));
        public bool Talking
        {
            get { return (bool)GetValue(TalkingProperty); }
            set { SetValue(TalkingProperty, value); }
        }

        /// <summary>
        /// Selects the moderator variant of whichever state icon UpdateIcon shows.
        /// </summary>
        public static readonly DependencyProperty ModeratorProperty = DependencyProperty.Register("Moderator", typeof(bool), typeof(UserControlBridgeConferenceParticipant), 
            new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnModeratorChanged)));
        public bool Moderator
        {
            get { return (bool)GetValue(ModeratorProperty); }
            set { SetValue(ModeratorProperty, value); }
        }

        /// <summary>
        /// Marks the row as the local user's own: bold name, visible timer, exit wording in the
        /// menu and no hold item.
        /// </summary>
        public static readonly DependencyProperty MeProperty = DependencyProperty.Register("Me", typeof(bool), typeof(UserControlBridgeConferenceParticipant), 
            new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnMeChanged)));
        public bool Me
        {
            get { return (bool)GetValue(MeProperty); }
            set { SetValue(MeProperty, value); }
        }

        /// <summary>
        /// Together with Held, decides whether the mute button shows; together with Me, whether the
        /// menu button shows.
        /// </summary>
        public static readonly DependencyProperty ControllableProperty = DependencyProperty.Register("Controllable", typeof(bool), typeof(UserControlBridgeConferenceParticipant), 
            new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnControllableChanged)));
        public bool Controllable
        {
            get { return (bool)GetValue(ControllableProperty); }
            set { SetValue(ControllableProperty, value); }
        }

        /// <summary>
        /// Resolved by a field initializer, which runs before the constructor body, so IEngine must
        /// be registered with the service locator before any instance is created.
        /// </summary>
        private IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();
        
        //Constructor
        public UserControlBridgeConferenceParticipant()
        {
            // Creates the named elements (ButtonMute, ButtonMenu, Timer, the icons) that
            // UpdateControls and UpdateIcon write to.
            InitializeComponent();
        }

        /// <summary>
        /// The cast holds because the property is registered with this type as owner; the other
        /// five callbacks follow the same pattern.
        /// </summary>
        static void OnHeldChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            UserControlBridgeConferenceParticipant control = (UserControlBridgeConferenceParticipant)obj;
            control.UpdateHeld((bool)args.NewValue);
        }

        static void OnMutedChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            UserControlBridgeConferenceParticipant control = (UserControlBridgeConferenceParticipant)obj;
            control.UpdateMuted((bool)args.NewValue);
        }

        static void OnTalkingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            UserControlBridgeConferenceParticipant control = (UserControlBridgeConferenceParticipant)obj;
            control.UpdateTalking((bool)args.NewValue);
        }

        static void OnModeratorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            UserControlBridgeConferenceParticipant control = (UserControlBridgeConferenceParticipant)obj;
            control.UpdateModerator((bool)args.NewValue);
        }

        static void OnMeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            UserControlBridgeConferenceParticipant control = (UserControlBridgeConferenceParticipant)obj;
            control.UpdateMe((bool)args.NewValue);
        }

        static void OnControllableChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            UserControlBridgeConferenceParticipant control = (UserControlBridgeConferenceParticipant)obj;
            control.UpdateControllable((bool)args.NewValue);
        }

        /// <summary>
        /// The argument is ignored: every Update method recomputes from all six properties, because
        /// each visual depends on combinations of them.
        /// </summary>
        public void UpdateHeld(Boolean val)
        {
            this.UpdateControls();
        }

        public void UpdateMuted(Boolean val)
        {
            this.UpdateControls();
        }

        public void UpdateTalking(Boolean val)
        {
            this.UpdateControls();
        }

        public void UpdateModerator(Boolean val)
        {
            this.UpdateControls();
        }

        public void UpdateMe(Boolean val)
        {
            this.UpdateControls();
        }

        public void UpdateControllable(Boolean val)
        {
            this.UpdateControls();
        }

        private void UpdateControls()
        {
            // update the buttons according to the participant state
            this.ButtonMute.Visibility = (this.Controllable && !this.Held ? Visibility.Visible : Visibility.Hidden);
            // The style shows the action a click would take, so a muted participant gets the
            // unmute style.
            if (this.Muted)
            {
                this.ButtonMute.SetResourceReference(Control.StyleProperty, "ButtonUnmuteParticipantStyle");
            }
            else
            {
                this.ButtonMute.SetResourceReference(Control.StyleProperty, "ButtonMuteParticipantStyle");
            }
            // For example, Me true and Controllable false still shows the menu, so a user can
            // always reach the exit item on their own row.
            this.ButtonMenu.Visibility = (this.Controllable || this.Me ? Visibility.Visible : Visibility.Hidden);
            this.RectangleTalking.Visibility = (this.Talking ? Visibility.Visible : Visibility.Hidden);
            // The timer is only made visible here; it is started in UserControl_Loaded.
            if (Me == true)
            {
                this.TextBlockName.SetResourceReference(TextBlock.StyleProperty, "TextBlockBoldStyle");
                this.Timer.Visibility = Visibility.Visible;
            }
            else
            {
                this.TextBlockName.SetResourceReference(TextBlock.StyleProperty, "TextBlockNormalStyle");
                this.Timer.Visibility = Visibility.Hidden;
            }
            
            // Runs last so the icon reflects the same property values as the buttons.
            this.UpdateIcon();
        }
        
        /// <summary>
        /// Hides all six icons, then shows exactly one; Held wins over Muted. For example, Held,
        /// Muted and Moderator all true shows only IconModeratorHeld.
        /// </summary>
        private void UpdateIcon()
        {
            this.IconNormal.Visibility = Visibility.Hidden;
            this.IconHeld.Visibility = Visibility.Hidden;
            this.IconMuted.Visibility = Visibility.Hidden;
            this.IconModeratorNormal.Visibility = Visibility.Hidden;
            this.IconModeratorHeld.Visibility = Visibility.Hidden;
            this.IconModeratorMuted.Visibility = Visibility.Hidden;
           
            if (Held)
            {
                this.IconHeld.Visibility = Moderator ? Visibility.Hidden : Visibility.Visible;
                this.IconModeratorHeld.Visibility = Moderator ? Visibility.Visible : Visibility.Hidden;
            }
            else if (Muted)
            {
                this.IconMuted.Visibility = Moderator ? Visibility.Hidden : Visibility.Visible;
                this.IconModeratorMuted.Visibility = Moderator ? Visibility.Visible : Visibility.Hidden;
            }
            else
            {
                this.IconNormal.Visibility = Moderator ? Visibility.Hidden : Visibility.Visible;
                this.IconModeratorNormal.Visibility = Moderator ? Visibility.Visible : Visibility.Hidden;
            }
        }

        private void Mute()
        {
            // Does nothing when DataContext is not a BridgeConferenceParticipant.
            BridgeConferenceParticipant participant = DataContext as BridgeConferenceParticipant;
            if (participant == null)
            {
                return;
            }
            // Sends the inverse of the data object's Muted value, not of this control's Muted
            // property; the display changes only if that property is later updated.
            this.engine.RequestMuteParticipant(participant.ConferenceId, participant.Id, !participant.Muted);
        }

        private void Hold()
        {
            BridgeConferenceParticipant participant = DataContext as BridgeConferenceParticipant;
            if (participant == null)
            {
                return;
            }
            // Toggles the same way as Mute, using the data object's Held value.
            this.engine.RequestHoldParticipant(participant.ConferenceId, participant.Id, !participant.Held);
        }

        private void Remove()
        {
            BridgeConferenceParticipant participant = DataContext as BridgeConferenceParticipant;
            if (participant == null)
            {
                return;
            }
            // Drops the participant directly, without a confirmation step.
            this.engine.RequestDropParticipant(participant.ConferenceId, participant.Id);
        }

        private void ButtonMute_Click(object sender, RoutedEventArgs e)
        {
            this.Mute();
        }

        private void ButtonEnd_Click(object sender, RoutedEventArgs e)
        {
            this.Remove();
        }

        /// <summary>
        /// The menu is rebuilt on each click, then opened under the button in code rather than by a
        /// right-click.
        /// </summary>
        private void ButtonMenu_Click(object sender, RoutedEventArgs e)
        {
            this.BuildMenu();
            this.ButtonMenu.ContextMenu.PlacementTarget = ButtonMenu;
            this.ButtonMenu.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            System.Windows.Controls.ContextMenuService.SetPlacement(this.ButtonMenu, System.Windows.Controls.Primitives.PlacementMode.Bottom);
            this.ButtonMenu.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Starts the timer from the participant's StartTime only for the local user's row, and
        /// only if DataContext is already set when the control loads.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            BridgeConferenceParticipant participant = DataContext as BridgeConferenceParticipant;
            if (participant == null)
            {
                return;
            }
            if (participant.Me)
            {
                this.Timer.Start(participant.StartTime);
            }
        }

        /// <summary>
        /// Returns without building a menu when the menu button is hidden, leaving any earlier menu
        /// in place.
        /// </summary>
        private void BuildMenu()
        {
            if (this.ButtonMenu.Visibility != Visibility.Visible)
            {
                return;
            }
            // A new menu replaces the previous one, so the items always match the current Held,
            // Muted and Me values.
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();
            // For example, Me true, Held false and Muted true gives the String_LabelUnmute item, a
            // separator, then the String_LabelExitConference item.
            if (!this.Held)
            {
                MenuItem menuItemMute = new MenuItem();
                menuItemMute.Name = "MenuItemMute";
                // FindResource throws if a key is missing from the resources this control can
                // reach.
                menuItemMute.Header = (this.Muted ? this.FindResource("String_LabelUnmute").ToString() : this.FindResource("String_LabelMute").ToString());
                menuItemMute.Click += new RoutedEventHandler(menuItemMute_Click);
                contextMenu.Items.Add(menuItemMute);
                contextMenu.Items.Add(new Separator());
            }
            if (!this.Me)
            {
                MenuItem menuItemHold = new MenuItem();
                menuItemHold.Name = "MenuItemHold";
                menuItemHold.Header = (this.Held ? this.FindResource("String_ButtonUnhold").ToString() : this.FindResource("String_ButtonHold").ToString());
                menuItemHold.Click += new RoutedEventHandler(menuItemHold_Click);
                contextMenu.Items.Add(menuItemHold);
                contextMenu.Items.Add(new Separator());
            }
            // The remove or exit item is added in every case, so the menu is never empty.
            MenuItem menuItemRemove = new MenuItem();
            menuItemRemove.Name = "MenuItemRemove";
            menuItemRemove.Header = (this.Me ? this.FindResource("String_LabelExitConference").ToString() : this.FindResource("String_LabelRemoveParticipant").ToString());
            menuItemRemove.Click += new RoutedEventHandler(menuItemRemove_Click);
            contextMenu.Items.Add(menuItemRemove);
            this.ButtonMenu.ContextMenu = contextMenu;
        }

        private void menuItemMute_Click(object sender, RoutedEventArgs e)
        {
            this.Mute();
        }

        private void menuItemRemove_Click(object sender, RoutedEventArgs e)
        {
            this.Remove();
        }

        private void menuItemHold_Click(object sender, RoutedEventArgs e)
        {
            this.Hold();
        }
    }
}
