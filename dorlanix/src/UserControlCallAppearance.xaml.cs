using System;
using System.Windows;
using System.Windows.Controls;
using CommonServiceLocator;
using Galdevia.UCA.SparkManager;
using dorlanix.Info.Contacts;
using dorlanix.Session;
using dorlanix.ViewModel;

namespace dorlanix
{
    /// <summary>
    /// One call in the main window's call list: who it is with, its state and its buttons. The
    /// main window drives it from the engine's session events; the buttons share its call data.
    /// </summary>
    public partial class UserControlCallAppearance : UserControl
    {
        /// <summary>
        /// Raised when the call is established, held, resumed or ignored.
        /// </summary>
        public event EventHandler SessionStateChanged;

        private CallSessionData callData;
        private UserControlCallAppearanceViewModel viewModel;

        private bool established;
        private bool held;
        private bool limitedService;

        public UserControlCallAppearance(CallSessionData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            InitializeComponent();

            callData = data;
            CallButtons.Initialize(ref callData);

            viewModel = new UserControlCallAppearanceViewModel(ServiceLocator.Current.GetInstance<IContactsManager>());
            DataContext = viewModel;

            // A session already active elsewhere can be joined, an incoming one answered; an
            // outgoing one can only be ended until it is established.
            if (callData.remoteSession)
            {
                CallButtons.SetButtonView(UserControlCallButtons.ButtonView.REMOTE);
            }
            else if (callData.direction == CallDirection.INCOMING)
            {
                CallButtons.SetButtonView(UserControlCallButtons.ButtonView.INCOMING);
            }
            else
            {
                CallButtons.SetButtonView(UserControlCallButtons.ButtonView.OUTGOING);
            }

            UpdateDisplay();
        }

        public int ContactId
        {
            get { return callData.contactId; }
        }

        public bool IsCallHeld
        {
            get { return held; }
        }

        /// <summary>
        /// An established call left on a signalling manager that is no longer the active one: it
        /// can still be muted and ended, nothing else.
        /// </summary>
        public bool LimitedService
        {
            get { return limitedService; }
            set
            {
                limitedService = value;
                if (limitedService)
                {
                    CallButtons.SetButtonView(UserControlCallButtons.ButtonView.LIMITED_SERVICE);
                }
                else if (established && !held)
                {
                    CallButtons.SetButtonView(UserControlCallButtons.ButtonView.ESTABLISHED);
                }
            }
        }

        public CallSessionData GetCallData()
        {
            return callData;
        }

        public int GetConnectionId()
        {
            return callData.connectionId;
        }

        public int GetConferenceId()
        {
            return callData.conferenceId;
        }

        public bool IsConference()
        {
            return callData.conferenceId > -1;
        }

        public bool IsRemoteSession()
        {
            return callData.remoteSession;
        }

        /// <summary>
        /// Connected here, on hold or not; a session active elsewhere is not.
        /// </summary>
        public bool IsActive()
        {
            return established && !callData.remoteSession;
        }

        /// <summary>
        /// Connected here and not on hold.
        /// </summary>
        public bool IsEstablished()
        {
            return IsActive() && !held;
        }

        /// <summary>
        /// Takes in a partial update of the call (see CallSessionData.Merge).
        /// </summary>
        public void Update(CallSessionData data)
        {
            if (data != callData)
            {
                callData.Merge(data);
            }
            UpdateDisplay();
        }

        public void Establish()
        {
            established = true;
            held = false;
            callData.held = false;
            CallButtons.SetHoldState(false);

            if (callData.remoteSession)
            {
                CallButtons.SetButtonView(UserControlCallButtons.ButtonView.REMOTE);
            }
            else if (limitedService)
            {
                CallButtons.SetButtonView(UserControlCallButtons.ButtonView.LIMITED_SERVICE);
            }
            else
            {
                CallButtons.SetButtonView(UserControlCallButtons.ButtonView.ESTABLISHED);
            }

            Timer.Visibility = Visibility.Visible;
            Timer.Start(0);
            UpdateDisplay();
            OnSessionStateChanged();
        }

        public void Hold()
        {
            held = true;
            callData.held = true;
            CallButtons.SetHoldState(true);
            CallButtons.SetButtonView(UserControlCallButtons.ButtonView.HELD);
            UpdateDisplay();
            OnSessionStateChanged();
        }

        public void Unhold()
        {
            held = false;
            callData.held = false;
            CallButtons.SetHoldState(false);
            CallButtons.SetButtonView(limitedService ? UserControlCallButtons.ButtonView.LIMITED_SERVICE : UserControlCallButtons.ButtonView.ESTABLISHED);
            UpdateDisplay();
            OnSessionStateChanged();
        }

        /// <summary>
        /// The incoming call was declined here: it can still be answered while it rings.
        /// </summary>
        public void Ignore()
        {
            CallButtons.SetButtonView(UserControlCallButtons.ButtonView.INCOMING_IGNORE);
            CallType.FlashImage(false);
            OnSessionStateChanged();
        }

        /// <summary>
        /// The call is gone: its hot keys, timer and contact subscription are released.
        /// </summary>
        public void End()
        {
            established = false;
            CallButtons.End();
            Timer.Stop();
            CallType.FlashImage(false);
            viewModel.Terminate();
        }

        public void Mute()
        {
            CallButtons.SetMuteState(true);
        }

        public void Unmute()
        {
            CallButtons.SetMuteState(false);
        }

        public void UpdateSecureCallIcon(bool? isSecureCall)
        {
            SecureCallIndicator.UpdateImage(isSecureCall);
        }

        /// <summary>
        /// The name falls back to the address, then to "unknown"; the address line is hidden when
        /// it repeats the name. An incoming call flashes its icon until it is established.
        /// </summary>
        private void UpdateDisplay()
        {
            string name = callData.name != "" ? callData.name : callData.address;
            if (name == "")
            {
                name = FindStringResource("String_LabelUnknown");
            }
            if (callData.isPriorityCall)
            {
                name += " [" + FindStringResource("String_ButtonFeaturePriorityCall") + "]";
            }
            if (callData.isTransferRecall)
            {
                name += " [" + FindStringResource("String_LabelTransferRecall") + "]";
            }
            TextBlockName.Text = name;

            TextBlockAddress.Text = callData.address;
            TextBlockAddress.Visibility = (callData.address == "" || callData.address == callData.name) ? Visibility.Collapsed : Visibility.Visible;

            TextBlockLineOwner.Text = callData.lineAppearanceOwnerLabel;
            TextBlockLineOwner.Visibility = callData.lineAppearanceOwnerLabel != "" ? Visibility.Visible : Visibility.Collapsed;

            CallType.UpdateType(callData);
            CallType.FlashImage(!established && callData.direction == CallDirection.INCOMING && !callData.remoteSession);
            SecureCallIndicator.UpdateImage(held ? false : callData.isSecureCall);

            viewModel.UpdateCallData(callData);
        }

        private string FindStringResource(string key)
        {
            object value = TryFindResource(key);
            return value != null ? value.ToString() : "";
        }

        private void OnSessionStateChanged()
        {
            EventHandler handler = SessionStateChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
