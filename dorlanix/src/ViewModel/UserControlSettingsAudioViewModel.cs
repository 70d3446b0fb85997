/*
 * Backs an audio settings screen: it asks the engine for speaker, microphone and ringer lists,
 * turns each response into bindable collections and current selections, and pushes selection and
 * volume changes back to the engine. Loaded must run first to subscribe to the call event, create
 * empty collections and request devices, and Unloaded undoes the subscription and the power
 * monitor. UpdateDevices fills the lists and, only while no device is active yet, records the
 * prev* baseline that CancelSettings restores and SaveSettings compares against. Changing an
 * active device, a ring option or a volume calls the engine at once, while SaveSettings commits
 * everything with its flag set to true. Test tone buttons toggle by swapping their commands, and
 * device changes, saves, cancels and calls stop both tests.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Galdevia.UCA.SparkManager;
using ServiceLocation = CommonServiceLocator;
using dorlanix.Info;
using System.Linq;
using Galdevia.UCA.Logger;


namespace dorlanix.ViewModel
{
    /// <summary>
    /// UpdateDevices writes most selections and ring options into the backing fields rather than
    /// through the setters, so loading a device list does not trigger SetNewDevices or
    /// RequestSetVolume; the setters are the path for changes made in the view.
    /// </summary>
    public class UserControlSettingsAudioViewModel : ViewModelBase
    {
        /// <summary>
        /// The empty initializers are replaced in the constructor by FindStringResource lookups;
        /// readonly still allows that because the assignments happen inside the constructor.
        /// </summary>
        private readonly string testStr = "";
        private readonly string stopStr = "";
        private readonly string disconnectedStr = "";

        /// <summary>
        /// Ordered preference lists for playback and capture: selecting a device moves it to the
        /// top, UpdateDevices rebuilds them with every reported device including unavailable ones,
        /// and SaveSettings sends both orders to the engine.
        /// </summary>
        private UserControlPreferenceListViewModel playViewModel;
        private UserControlPreferenceListViewModel micViewModel;

        /// <summary>
        /// Baseline set by UpdateDevices only while no speaker, microphone or ringer is active;
        /// SaveSettings compares against it to decide whether SetAudioDevices is needed but never
        /// moves it, and CancelSettings restores it.
        /// </summary>
        private AudioDevice prevSpeaker;
        private AudioDevice prevMicrophone;
        private AudioDevice prevRinger;
        private bool prevEnableRingerDevice;
        private bool prevSecondRingerDevice;

        /// <summary>
        /// Hold only devices reported as available, while the preference lists also keep the
        /// unavailable ones flagged with IsAvailable false.
        /// </summary>
        private ObservableCollection<AudioDevice> speakers;
        private ObservableCollection<AudioDevice> microphones;
        private ObservableCollection<AudioDevice> ringers;

        private AudioDevice activeSpeaker;
        private AudioDevice activeMicrophone;
        private AudioDevice activeRinger;
        private int speakerPower;
        private int ringerPower;

        private bool ringForIncomingCalls = true;
        /// <summary>
        /// Start at -1 and are replaced when UpdateDevices reads a state-set device, when a speaker
        /// or ringer is selected, or when SetVolume delivers a level.
        /// </summary>
        private int speakerVolume = -1;
        private int ringerVolume = -1;

        private bool isSpeakerTestInProgress;
        private bool isRingerTestInProgress;
        private string speakerTestButtonLabel = "";
        private string ringerTestButtonLabel = "";
        private bool activeRingerDisconnected;

        private RelayCommand testSpeakerCommand;
        private RelayCommand testRingerCommand;

        private string selectedSumary;

        private string speakerEmptyText = "";
        private string microphoneEmptyText = "";
        private string ringerEmptyText = "";

        /// <summary>
        /// Mirrors the engine's ring-via-second-device option; it also gates
        /// RingerVolumeAndTestEnabled.
        /// </summary>
        private bool ringSecondaryDevice;


        // We perform many actions on the engine 
        // Do not use the public access point EngineManager - otherwise, we synchronize everything
        // and block the UI thread (e.g., updating a slider will freeze it).        
        private Galdevia.UCA.SparkManager.IEngine engine = ServiceLocation.ServiceLocator.Current.GetInstance<Galdevia.UCA.SparkManager.IEngine>();

        /// <summary>
        /// Each list starts with the loading text; UpdateDevices swaps it for the no-devices text
        /// when the engine returns that list empty or null.
        /// </summary>
        public UserControlSettingsAudioViewModel()
        {
            testStr = FindStringResource("String_LabelAudioButtonTest");
            stopStr = FindStringResource("String_LabelAudioButtonStop");
            SpeakerEmptyText = FindStringResource("String_LabelLoading");
            MicrophoneEmptyText = FindStringResource("String_LabelLoading");
            RingerEmptyText = FindStringResource("String_LabelLoading");
            disconnectedStr = FindStringResource("String_LabelAudioRingerDisconnected");

            this.playViewModel = new UserControlPreferenceListViewModel();
            this.micViewModel = new UserControlPreferenceListViewModel();
        }

        public UserControlPreferenceListViewModel PlayViewModel
        {
            get { return this.playViewModel; }
        }

        public UserControlPreferenceListViewModel MicViewModel
        {
            get { return this.micViewModel; }
        }

        /// <summary>
        /// Passed as the final flag of every immediate RequestSetVolume and SetAudioDevices call
        /// from the setters and SetNewDevices; SaveSettings passes true there instead, and when
        /// this is true SetNewDevices also re-requests the device list.
        /// </summary>
        public bool AutoSaveChanges
        {
            get;
            set;
        }

        public bool RingForIncomingCalls
        {
            get
            {
                return this.ringForIncomingCalls;
            }
            set
            {
                // The equality check keeps a binding that writes back the same value from sending
                // another device update to the engine.
                if (this.ringForIncomingCalls != value)
                {
                    this.ringForIncomingCalls = value;
                    // SetNewDevices runs before the notification and does nothing until speaker,
                    // microphone and ringer are all active, so toggling before the first device
                    // response only changes the field.
                    this.SetNewDevices();
                    this.OnPropertyChanged("RingForIncomingCalls");
                }
            }
        }

        public bool RingSecondaryDevice
        {
            get
            {
                return this.ringSecondaryDevice;
            }
            set
            {
                if (this.ringSecondaryDevice != value)
                {
                    this.ringSecondaryDevice = value;
                    this.SetNewDevices();
                    // RingerVolumeAndTestEnabled reads RingSecondaryDevice, so its binding is
                    // refreshed here as well.
                    this.OnPropertyChanged("RingerVolumeAndTestEnabled");
                    this.OnPropertyChanged("RingSecondaryDevice");
                }
            }
        }

        public ObservableCollection<AudioDevice> Speakers
        {
            get
            {
                return this.speakers;
            }
            set
            {
                this.speakers = value;
                this.OnPropertyChanged("Speakers");
            }
        }

        public ObservableCollection<AudioDevice> Microphones
        {
            get
            {
                return this.microphones;
            }
            set
            {
                this.microphones = value;
                this.OnPropertyChanged("Microphones");
            }
        }

        public ObservableCollection<AudioDevice> Ringers
        {
            get
            {
                return this.ringers;
            }
            set
            {
                this.ringers = value;
                this.OnPropertyChanged("Ringers");
            }
        }

        public AudioDevice ActiveSpeaker
        {
            get
            {
                return this.activeSpeaker;
            }
            set
            {
                if (this.activeSpeaker != value)
                {
                    // Any playing test tone is stopped before the playback device changes, so the
                    // test never continues on the device being replaced.
                    RemoveTestTones();
                    this.activeSpeaker = value;
                    if (this.activeSpeaker != null)
                    {
                        // MoveToTop reorders the playback preference list, and SetNewDevices then
                        // sends the new combination to the engine.
                        this.playViewModel.MoveToTop(this.ActiveSpeaker);
                        this.SetNewDevices();
                        // The field is written instead of SpeakerVolume because that setter sends
                        // RequestSetVolume; reading the new device's stored level should not
                        // produce a set request.
                        this.speakerVolume = this.activeSpeaker.Status.volume;
                        this.OnPropertyChanged("SpeakerVolume");
                    }
                    // When value is null, as when UpdateDevices clears the selection, only
                    // notifications are raised and the engine is not called.
                    this.OnPropertyChanged("ActiveSpeaker");
                    this.OnPropertyChanged("RingerVolumeAndTestEnabled");
                }
            }
        }

        public AudioDevice ActiveMicrophone
        {
            get
            {
                return this.activeMicrophone;
            }
            set
            {
                if (this.activeMicrophone != value)
                {
                    RemoveTestTones();
                    this.activeMicrophone = value;
                    if (this.activeMicrophone != null)
                    {
                        this.micViewModel.MoveToTop(this.ActiveMicrophone);
                        // Unlike the speaker setter, no volume is read here because the view model
                        // keeps no microphone level.
                        this.SetNewDevices();
                    }
                    this.OnPropertyChanged("ActiveMicrophone");
                }
            }
        }

        public AudioDevice ActiveRinger
        {
            get
            {
                return this.activeRinger;
            }
            set
            {
                if (this.activeRinger != value)
                {
                    RemoveTestTones();
                    this.activeRinger = value;
                    if (this.activeRinger != null)
                    {
                        this.SetNewDevices();
                        // The ringer's own level is copied only when RingerVolumeAndTestEnabled is
                        // true; otherwise RingerVolume keeps its old value.
                        if (this.RingerVolumeAndTestEnabled)
                        {
                            this.ringerVolume = this.activeRinger.Status.volume;
                            this.OnPropertyChanged("RingerVolume");
                        }
                    }
                    this.OnPropertyChanged("ActiveRinger");
                    this.OnPropertyChanged("RingerVolumeAndTestEnabled");
                }
            }
        }

        public bool RingerVolumeAndTestEnabled
        {
            get
            {
                // True only when both speaker and ringer are set, their guids differ,
                // ring-on-secondary is on and the ringer is not flagged disconnected. Example:
                // speaker guid A with ringer guid A gives false; ringer guid B,
                // RingSecondaryDevice true and ActiveRingerDisconnected false gives true.
                return this.ActiveSpeaker != null && this.ActiveRinger != null && (this.ActiveSpeaker.Status.guid != this.ActiveRinger.Status.guid && this.RingSecondaryDevice && !this.ActiveRingerDisconnected);
            }
        }

        public int SpeakerPower
        {
            get
            {
                return this.speakerPower;
            }
            set
            {
                if (this.speakerPower != value)
                {
                    this.speakerPower = value;
                    this.OnPropertyChanged("SpeakerPower");
                }
            }
        }

        public int RingerPower
        {
            get
            {
                return this.ringerPower;
            }
            set
            {
                if (this.ringerPower != value)
                {
                    this.ringerPower = value;
                    this.OnPropertyChanged("RingerPower");
                }
            }
        }

        public int SpeakerVolume
        {
            get
            {
                return this.speakerVolume;
            }
            set
            {
                // There is no change check, so every write, including a repeat of the current
                // value, sends RequestSetVolume; ActiveSpeaker must be set before this is assigned
                // because its guid and name are read.
                this.speakerVolume = value;

                // Set the volume on the device
                engine.RequestSetVolume(
                        this.ActiveSpeaker.Status.guid,
                        this.ActiveSpeaker.DeviceName,
                        AudioDeviceType.TYPE.AUDIO_DEVICE_TYPE_PLAYBACK,
                        this.speakerVolume,
                        this.AutoSaveChanges,
                        "dorlanix");

                this.OnPropertyChanged("SpeakerVolume");
            }
        }

        public int RingerVolume
        {
            get
            {
                return this.ringerVolume;
            }
            set
            {
                // As with SpeakerVolume, every write sends RequestSetVolume for the ring device
                // type and requires ActiveRinger to be set; SetVolume also writes through here
                // when the engine reports a ring level.
                this.ringerVolume = value;

                    // Set the volume on the device
                    engine.RequestSetVolume(
                            this.ActiveRinger.Status.guid,
                            this.ActiveRinger.DeviceName,
                            AudioDeviceType.TYPE.AUDIO_DEVICE_TYPE_RING,
                            this.ringerVolume,
                            this.AutoSaveChanges,
                            "dorlanix");

                this.OnPropertyChanged("RingerVolume");
            }
        }

        public bool IsSpeakerTestInProgress
        {
            get
            {
                return this.isSpeakerTestInProgress;
            }
            set
            {
                // No change check: the notification fires on every write so the view follows each
                // start or stop.
                this.isSpeakerTestInProgress = value;
                this.OnPropertyChanged("IsSpeakerTestInProgress");
            }
        }

        public string SpeakerTestButtonLabel
        {
            get
            {
                return this.speakerTestButtonLabel;
            }
            set
            {
                this.speakerTestButtonLabel = value;
                this.OnPropertyChanged("SpeakerTestButtonLabel");
            }
        }

        public bool IsRingerTestInProgress
        {
            get
            {
                return this.isRingerTestInProgress;
            }
            set
            {
                this.isRingerTestInProgress = value;
                this.OnPropertyChanged("IsRingerTestInProgress");
            }
        }

        public string RingerTestButtonLabel
        {
            get
            {
                return this.ringerTestButtonLabel;
            }
            set
            {
                this.ringerTestButtonLabel = value;
                this.OnPropertyChanged("RingerTestButtonLabel");
            }
        }

        public string SelectedSummary
        {
            get
            {
                return this.selectedSumary;
            }
            set
            {
                this.selectedSumary = value;
                this.OnPropertyChanged("SelectedSummary");
            }
        }

        public string SpeakerEmptyText
        {
            get
            {
                return this.speakerEmptyText;
            }
            set
            {
                this.speakerEmptyText = value;
                this.OnPropertyChanged("SpeakerEmptyText");
            }
        }

        public string MicrophoneEmptyText
        {
            get
            {
                return this.microphoneEmptyText;
            }
            set
            {
                this.microphoneEmptyText = value;
                this.OnPropertyChanged("MicrophoneEmptyText");
            }
        }

        public string RingerEmptyText
        {
            get
            {
                return this.ringerEmptyText;
            }
            set
            {
                this.ringerEmptyText = value;
                this.OnPropertyChanged("RingerEmptyText");
            }
        }

        public ICommand TestSpeakerCommand
        {
            get
            {
                // The start command is created on first read; StartTestSpeaker and StopTestSpeaker
                // later replace it through the setter, whose notification makes the bound button
                // pick up the new command.
                if (this.testSpeakerCommand == null)
                {
                    this.testSpeakerCommand = new RelayCommand(
                        param => true,
                        param => {this.StartTestSpeaker();});
                }
                return this.testSpeakerCommand;
            }
            set
            {
                // The cast means only a RelayCommand can be assigned; any other ICommand throws
                // InvalidCastException.
                this.testSpeakerCommand = (RelayCommand)value;
                this.OnPropertyChanged("TestSpeakerCommand");
            }
        }

        public ICommand TestRingerCommand
        {
            get
            {
                // Same lazy start command as TestSpeakerCommand, later swapped by StartTestRinger
                // and StopTestRinger.
                if (this.testRingerCommand == null)
                {
                    this.testRingerCommand = new RelayCommand(
                        param => true,
                        param => { this.StartTestRinger(); });
                }
                return this.testRingerCommand;
            }
            set
            {
                // Like TestSpeakerCommand, the setter casts and accepts only a RelayCommand.
                this.testRingerCommand = (RelayCommand)value;
                this.OnPropertyChanged("TestRingerCommand");
            }
        }

        public bool ActiveRingerDisconnected
        {
            get
            {
                return this.activeRingerDisconnected;
            }
            set
            {
                // Both notifications fire because RingerVolumeAndTestEnabled depends on this flag.
                this.activeRingerDisconnected = value;
                this.OnPropertyChanged("ActiveRingerDisconnected");
                this.OnPropertyChanged("RingerVolumeAndTestEnabled");
            }
        }

        public void Loaded()
        {
            // Both buttons start in the test state; the flags are not touched here, so they are
            // expected to be false when the view loads.
            this.SpeakerTestButtonLabel = this.testStr;
            this.RingerTestButtonLabel = this.testStr;

            // Any incoming or outgoing call stops both test tones through
            // IncomingOrOutgoingCallEvent.
            WindowLaunchPad.IncomingOrOutgoingCallEvent += new WindowLaunchPad.IncomingOrOutgoingCallEventManager(IncomingOrOutgoingCallEvent);

            // The collections are replaced before the request, so the lists show their empty text
            // until device data arrives.
            this.Speakers = new ObservableCollection<AudioDevice>();
            this.Microphones = new ObservableCollection<AudioDevice>();
            this.Ringers = new ObservableCollection<AudioDevice>();

            engine.RequestAudioDevices();
            // Paired with StopPowerMonitor in Unloaded; both calls go through the engine instance
            // held by this view model.
            engine.StartPowerMonitor();
        }

        public void Unloaded()
        {
            // A new delegate wrapping the same method on the same instance compares equal, so this
            // removes the handler Loaded added.
            WindowLaunchPad.IncomingOrOutgoingCallEvent -= new WindowLaunchPad.IncomingOrOutgoingCallEventManager(IncomingOrOutgoingCallEvent);

            engine.StopPowerMonitor();
        }

        /// <summary>
        /// Takes a device list response; the cast throws InvalidCastException for any other message
        /// type. It returns false on a non-success status or when a required list is empty,
        /// updating only the empty-list texts in that case; otherwise it rebuilds lists and
        /// selections, ring options and the summary, and returns true.
        /// </summary>
        public bool UpdateDevices(object msg)
        {
            bool result = true;

            // Save previous settings, unless they are already set
            bool setPrev = true;
            // Example: on the first response all three active fields are null, so setPrev stays
            // true and the engine's current choices become the baseline; on later responses at
            // least one is set, so the baseline keeps its earlier values.
            if (this.activeSpeaker != null || this.activeMicrophone != null || this.activeRinger != null)
            {
                setPrev = false;
            }

            GetAudioDevicesResponse gadResponse = (GetAudioDevicesResponse)msg;
            ReturnCode rc = (ReturnCode)gadResponse.statusCode;

            if (rc == ReturnCode.SUCCESS)
            {
                bool hasSpk = false;
                bool hasMic = false;
                bool hasRing = false;

                // Ensure we have valid devices
                if (gadResponse.playbackList != null && gadResponse.playbackList.Length > 0)
                {
                    hasSpk = true;
                }
                else
                {
                    // The empty text is set as soon as a list is found empty, even when the method
                    // returns false below.
                    this.SpeakerEmptyText = FindStringResource("String_TitleNoDevices");
                }
                if (gadResponse.microphoneList != null && gadResponse.microphoneList.Length > 0)
                {
                    hasMic = true;
                }
                else
                {
                    this.MicrophoneEmptyText = FindStringResource("String_TitleNoDevices");
                }
                if (gadResponse.ringerList != null && gadResponse.ringerList.Length > 0)
                {
                    hasRing = true;
                }
                else
                {
                    this.RingerEmptyText = FindStringResource("String_TitleNoDevices");
                }

                // Check if we have all drives we need, based on login mode
                if (!hasSpk || (!hasMic && Configuration.Instance.LoginMode == LoginMode.ENDPOINT) || !hasRing)
                {
                    result = false;
                }
                else
                {
                    // Create the playback device list. If there is an empty list, then
                    // the user must select sound card and then these will be populated.

                    if (hasSpk)
                    {
                        // In this branch both hasSpk and hasRing are true; only hasMic can be
                        // false.
                        ObservableCollection<AudioDevice> tempSpeakers = new ObservableCollection<AudioDevice>();
                        this.Speakers = new ObservableCollection<AudioDevice>();
                        // Going through the setter stops test tones and raises notifications, but
                        // with null it makes no engine call.
                        this.ActiveSpeaker = null;
                        this.playViewModel.Devices.Clear();

                        foreach (var device in gadResponse.playbackList)
                        {
                            var newDevice = new AudioDevice(device.name, device);

                            // only show enabled and connected devices
                            if (device.available)
                            {
                                // The device with state set is the one the engine has in use. It
                                // becomes the current selection and, on the first response, the
                                // prev baseline. If several devices have state set, the last one wins.
                                if (device.state)
                                {
                                    if (setPrev) this.prevSpeaker = newDevice;
                                    // The field is written, not ActiveSpeaker, so MoveToTop,
                                    // SetNewDevices and RequestSetVolume do not run while the list
                                    // is being rebuilt.
                                    this.activeSpeaker = newDevice;
                                    this.speakerVolume = device.volume;
                                }
                                tempSpeakers.Add(newDevice);
                            }
                            else
                            {
                                // Unavailable devices are left out of Speakers but still go to the
                                // preference list below with this flag cleared.
                                newDevice.IsAvailable = false;
                            }

                            // Add to active preference list in all cases
                            this.playViewModel.AddDevice(newDevice);
                        }

                        // These notifications are needed because the loop wrote the fields
                        // directly; Speakers is assigned last so the list appears with the
                        // selection already set.
                        this.OnPropertyChanged("ActiveSpeaker");
                        this.OnPropertyChanged("SpeakerVolume");
                        this.Speakers = tempSpeakers;
                    }

                    // Create the capture device list. If there is an empty list, then
                    // the user must select sound card and then these will be populated.
                    if (hasMic)
                    {
                        ObservableCollection<AudioDevice> tempMics = new ObservableCollection<AudioDevice>();
                        this.Microphones = new ObservableCollection<AudioDevice>();
                        this.ActiveMicrophone = null;
                        this.micViewModel.Devices.Clear();

                        foreach (var device in gadResponse.microphoneList)
                        {
                            var newDevice = new AudioDevice(device.name, device);

                            // only show enabled and connected devices
                            if (device.available)
                            {
                                // Unlike the speaker loop, the device is added before the state
                                // check and no volume is read, since there is no microphone level.
                                tempMics.Add(newDevice);
                                if (device.state)
                                {
                                    if (setPrev) this.prevMicrophone = newDevice;
                                    this.activeMicrophone = newDevice;
                                }
                            }
                            else
                            {
                                newDevice.IsAvailable = false;
                            }
                            this.micViewModel.AddDevice(newDevice);
                        }

                        this.OnPropertyChanged("ActiveMicrophone");
                        this.Microphones = tempMics;
                    }

                    // Create the ring device list. 
                    if (hasRing)
                    {
                        ObservableCollection<AudioDevice> tempRingers = new ObservableCollection<AudioDevice>();
                        this.Ringers = new ObservableCollection<AudioDevice>();
                        // Clearing through the setters stops test tones and resets the
                        // disconnected flag before the first entry is examined.
                        this.ActiveRinger = null;
                        this.ActiveRingerDisconnected = false;

                        // get the guid if exist
                        DeviceStatus active = gadResponse.ringerList[0];

                        if (!WindowLaunchPad.SparkConfig.RingingDeviceAutoSelect &&
                            !active.available)
                        {
                            var newDevice = new AudioDevice(active.name + " " + this.disconnectedStr, active);

                            if (setPrev) this.prevRinger = newDevice;
                            this.activeRinger = newDevice;
                            this.ringerVolume = active.volume;
                            tempRingers.Add(newDevice);

                            // Set through the property so RingerVolumeAndTestEnabled is
                            // re-evaluated by the view.
                            ActiveRingerDisconnected = true;
                        }

                        // Create the ringer list
                        foreach (var device in gadResponse.ringerList)
                        {
                            // only show enabled and connected devices
                            if (device.available)
                            {
                                var newDevice = new AudioDevice(device.name, device);

                                // only set/show enabled devices
                                if (device.state && this.ActiveRinger == null)
                                {
                                    if (setPrev) this.prevRinger = newDevice;
                                    this.activeRinger = newDevice;
                                    this.ringerVolume = device.volume;
                                }

                                // dont add in list if select option is set to auto and if its same as speaker device
                                if (!WindowLaunchPad.SparkConfig.RingingDeviceAutoSelect||
                                    (ActiveSpeaker == null || newDevice.Status.guid !=ActiveSpeaker.Status.guid ))
                                    tempRingers.Add(newDevice);
                            }
                        }

                        // Again needed because activeRinger and ringerVolume were written as
                        // fields.
                        this.OnPropertyChanged("ActiveRinger");
                        this.OnPropertyChanged("RingerVolume");
                        this.Ringers = tempRingers;
                    }

                    // save previous settings
                    if (setPrev)
                    {
                        // An absent value counts as false: the option is true only when the
                        // response both specifies it and sets it.
                        this.prevSecondRingerDevice = (gadResponse.enableRingViaSecondDeviceSpecified && gadResponse.enableRingViaSecondDevice);
                    }

                    // ring on secondary device setting (included with audio device - not a separate setting)
                    this.ringSecondaryDevice = (gadResponse.enableRingViaSecondDeviceSpecified && gadResponse.enableRingViaSecondDevice);
                    this.OnPropertyChanged("RingSecondaryDevice");
                    this.OnPropertyChanged("RingerVolumeAndTestEnabled");


                    // save previous settings
                    if (setPrev)
                    {
                        this.prevEnableRingerDevice = gadResponse.enableRingerDevice;
                    }

                    // This applies to when the user has the ring on a device for incoming calls check box selected.
                    this.ringForIncomingCalls = gadResponse.enableRingerDevice;
                    // As above, the field write avoids SetNewDevices, and the notification
                    // refreshes the check box.
                    this.OnPropertyChanged("RingForIncomingCalls");

                    // create string with selected devices
                    if (Configuration.Instance.LoginMode == LoginMode.ENDPOINT)
                    {
                        // Each name is read only when its device is set. If the engine reported no
                        // speaker or microphone with state set, the active device is still null at
                        // this point.
                        this.SelectedSummary = String.Format("{0} / {1}", this.ActiveSpeaker != null ? this.ActiveSpeaker.DeviceName : string.Empty, this.ActiveMicrophone != null ? this.ActiveMicrophone.DeviceName : string.Empty);
                    }
                    else
                    {
                        // Outside ENDPOINT mode the summary names only the speaker, since a
                        // microphone is not required there.
                        this.SelectedSummary = String.Format("{0}", this.ActiveSpeaker != null ? this.ActiveSpeaker.DeviceName : string.Empty);
                    }
                }
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Commits the current choices. It returns false with no engine call if the speaker or
        /// ringer is missing, or the microphone in ENDPOINT mode; otherwise it stops tones, sends
        /// devices only if something differs from the baseline, always sends volumes and preference
        /// orders, re-requests the lists and returns true.
        /// </summary>
        public bool SaveSettings()
        {
            if (this.ActiveSpeaker == null || this.ActiveRinger == null)
            {
                return false;
            }
            if (Configuration.Instance.LoginMode == LoginMode.ENDPOINT && this.ActiveMicrophone == null)
            {
                return false;
            }

            RemoveTestTones();

            string ringerGuid = this.ActiveRinger.Status.guid;
            string ringerName = this.ActiveRinger.DeviceName;
            // Despite its name, disconnected stays true in the normal case; it turns false only
            // when auto-select is off and the selected ringer is unavailable, and then the
            // speaker's guid and name are sent in the ringer's place.
            bool disconnected = true;
            if (!WindowLaunchPad.SparkConfig.RingingDeviceAutoSelect &&
                !this.ActiveRinger.Status.available)
            {
                // make it such that the selected speaker as the device
                disconnected = false;
                ringerGuid = this.ActiveSpeaker.Status.guid;
                ringerName = this.ActiveSpeaker.DeviceName;
            }

            bool enableRingerDevice = this.RingForIncomingCalls;
            bool ringSecondary = ringSecondaryDevice;

            
            // Handle changes originating from view
            if (this.ActiveSpeaker != this.prevSpeaker ||
                this.ActiveMicrophone != this.prevMicrophone ||
                this.ActiveRinger != this.prevRinger ||
                enableRingerDevice != this.prevEnableRingerDevice ||
                ringSecondary != this.prevSecondRingerDevice)
            {
                // Outside ENDPOINT mode ActiveMicrophone may be null, and empty strings are sent
                // for the microphone then.
                string actMicGuid = this.ActiveMicrophone != null ? this.ActiveMicrophone.Status.guid : string.Empty;
                string actMicName = this.ActiveMicrophone != null ? this.ActiveMicrophone.DeviceName : string.Empty;

                // If one device is disconnected, then make sure speaker and microphone 
                // get changed first. Then change ringer separately so that we can still 
                // make key actions firm.
                if (disconnected)
                {
                    engine.SetAudioDevices(
                        this.ActiveSpeaker.Status.guid,
                        this.ActiveSpeaker.DeviceName,
                        actMicGuid,
                        actMicName,
                        ringerGuid,
                        ringerName,
                        enableRingerDevice,
                        ringSecondary,
                        true);
                }
                else
                {
                    // The first call sends speaker and microphone with empty ringer fields and its
                    // final flag true; the second sends only the ringer, which here carries the
                    // speaker's guid and name, with the final flag false.
                    engine.SetAudioDevices(
                        this.ActiveSpeaker.Status.guid,
                        this.ActiveSpeaker.DeviceName,
                        actMicGuid,
                        actMicName,
                        string.Empty,
                        string.Empty,
                        enableRingerDevice,
                        ringSecondary,
                        true);

                    engine.SetAudioDevices(
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        ringerGuid,
                        ringerName,
                        enableRingerDevice,
                        ringSecondary,
                        false);
                }
            }


            // Set the volume for speaker and ringer
            engine.RequestSetVolume(
                this.ActiveSpeaker.Status.guid,
                this.ActiveSpeaker.DeviceName,
                AudioDeviceType.TYPE.AUDIO_DEVICE_TYPE_PLAYBACK,
                this.SpeakerVolume,
                true,
                "dorlanix");

            // Dont adjust the ringer volume if ringer has same drive as speaker
            if (ringerGuid != this.ActiveSpeaker.Status.guid)
            {
                engine.RequestSetVolume(
                    ringerGuid,
                    ringerName,
                    AudioDeviceType.TYPE.AUDIO_DEVICE_TYPE_RING,
                    this.RingerVolume,
                    true,
                    "dorlanix");
            }

            // Only playback and capture orders are sent; the third argument is null because the
            // ringer has no preference list here.
            engine.SetAudioPreferenceLists(
                this.playViewModel.GetDevices(),
                this.micViewModel.GetDevices(),
                null);


            // Asking for the device lists again lets UpdateDevices refresh the lists from the
            // engine after the save.
            engine.RequestAudioDevices();
            return true;
        }

        /// <summary>
        /// Returns true without any change when any part of the baseline is missing. Otherwise each
        /// assignment goes through a setter that calls SetNewDevices when the value differs, so the
        /// engine can receive several intermediate combinations before the last assignment restores
        /// the full baseline.
        /// </summary>
        public bool CancelSettings()
        {
            if (this.prevSpeaker == null || this.prevMicrophone == null || this.prevRinger == null)
            {
                return true;
            }

            RemoveTestTones();

            this.ActiveSpeaker = this.prevSpeaker;
            this.ActiveMicrophone = this.prevMicrophone;
            this.ActiveRinger = this.prevRinger;
            this.RingForIncomingCalls = this.prevEnableRingerDevice;
            this.RingSecondaryDevice = this.prevSecondRingerDevice;
            return true;
        }

        public bool SetVolume(object msg)
        {
            // The cast throws InvalidCastException for any other message type; any success is
            // reported as true, even for a device type neither case handles.
            GetVolumeResponse getVolumeResponse = (GetVolumeResponse)msg;
            ReturnCode rc = (ReturnCode)getVolumeResponse.statusCode;

            if (rc == ReturnCode.SUCCESS)
            {
                switch (getVolumeResponse.deviceType)
                {
                    case AudioDeviceType.TYPE.AUDIO_DEVICE_TYPE_PLAYBACK:
                        // Routed through the setter, so the reported level raises the notification
                        // and is also sent back with RequestSetVolume.
                        this.SpeakerVolume = getVolumeResponse.volume;
                        break;
                    case AudioDeviceType.TYPE.AUDIO_DEVICE_TYPE_RING:
                        this.RingerVolume = getVolumeResponse.volume;
                        break;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        // We are only interested in audio device change events for USB devices
        public void USBDeviceChangeEvent(object msg)
        {
            Galdevia.UCA.SparkManager.USBDeviceChangeEvent evt = (Galdevia.UCA.SparkManager.USBDeviceChangeEvent)msg;

            // Changes that do not include audio are ignored; an audio change re-requests the whole
            // device list.
            if (evt.mediaTypesChanged.Contains(Galdevia.UCA.SparkManager.MediaType.TYPE.AUDIO))
            {
                engine.RequestAudioDevices();
            }
        }

        // This updates the views and to the backend
        private void SetNewDevices()
        {
            // Returns without touching the engine until speaker, microphone and ringer are all
            // active, which covers the load phase where UpdateDevices clears them.
            if (this.ActiveSpeaker == null || this.ActiveMicrophone == null || this.activeRinger == null)
            {
                return;
            }

                // The flag is cleared first and set again below only if the ringer is still
                // unavailable, so selecting a connected ringer removes the disconnected state.
                this.ActiveRingerDisconnected = false;

                // By default get the selected ringer - overridden when necessary
                string ringerGuid = this.ActiveRinger.Status.guid;
                string ringerName = this.ActiveRinger.DeviceName;
                bool disconnected = true;
                // Same substitution rule as SaveSettings: with auto-select off and an unavailable
                // ringer, the speaker's guid and name replace the ringer's and disconnected turns
                // false.
                if (!WindowLaunchPad.SparkConfig.RingingDeviceAutoSelect &&
                    !this.ActiveRinger.Status.available)
                {
                    // make it such that the selected speaker for the device
                    this.ActiveRingerDisconnected = true;
                    disconnected = false;
                    ringerGuid = this.ActiveSpeaker.Status.guid;
                    ringerName = this.ActiveSpeaker.DeviceName;
                }

                bool enableRingerDevice = this.RingForIncomingCalls;
                bool ringSecondary = this.RingSecondaryDevice;

                // Here the summary always shows speaker and microphone, in every login mode,
                // because all three devices are known to be set.
                this.SelectedSummary = String.Format("{0} / {1}", this.ActiveSpeaker.DeviceName, this.ActiveMicrophone.DeviceName);

                if (disconnected)
                {
                    engine.SetAudioDevices(
                        this.ActiveSpeaker.Status.guid,
                        this.ActiveSpeaker.DeviceName,
                        this.ActiveMicrophone.Status.guid,
                        this.ActiveMicrophone.DeviceName,
                        ringerGuid,
                        ringerName,
                        enableRingerDevice,
                        ringSecondary,
                        this.AutoSaveChanges);
                }
                else
                {
                    // In the substituted case the first call carries the speaker's guid as the
                    // ringer guid with an empty ringer name and the AutoSaveChanges flag; the
                    // second sends only the ringer fields with the flag false.
                    engine.SetAudioDevices(
                        this.ActiveSpeaker.Status.guid,
                        this.ActiveSpeaker.DeviceName,
                        this.ActiveMicrophone.Status.guid,
                        this.ActiveMicrophone.DeviceName,
                        ringerGuid,
                        string.Empty,
                        enableRingerDevice,
                        ringSecondary,
                        this.AutoSaveChanges);

                    engine.SetAudioDevices(
                         string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        ringerGuid,
                        ringerName,
                        enableRingerDevice,
                        ringSecondary,
                        false);
                }

            // With AutoSaveChanges on, the list is requested again so UpdateDevices reflects what
            // the engine now uses.
            if (this.AutoSaveChanges)
            {
                engine.RequestAudioDevices();
            }
        }

        /// <summary>
        /// Does nothing while a test is already running. Otherwise it asks the engine to start
        /// playback, turns the button into a stop button by swapping label and command, and sets
        /// the flag last.
        /// </summary>
        private void StartTestSpeaker()
        {
            if (!this.IsSpeakerTestInProgress)
            {
                // start test
                engine.RequestStartPlaybackTest();

                // change button text
                this.SpeakerTestButtonLabel = this.stopStr;

                // change command to stop test
                this.TestSpeakerCommand = new RelayCommand(
                    param => true,
                    param => { this.StopTestSpeaker(); });

                // flag test as in-progress
                this.IsSpeakerTestInProgress = true;
            }
        }

        /// <summary>
        /// A no-op when no test is running, so RemoveTestTones can be called at any time and only
        /// sends an end request for a test that is in progress.
        /// </summary>
        private void StopTestSpeaker()
        {
            if (this.IsSpeakerTestInProgress)
            {
                // stop test, if still playing
                 engine.RequestEndPlaybackTest();

                // change button text
                this.SpeakerTestButtonLabel = this.testStr;

                // change command to start test
                this.TestSpeakerCommand = new RelayCommand(
                    param => true,
                    param => { this.StartTestSpeaker(); });

                // remove flag
                this.IsSpeakerTestInProgress = false;
            }
        }

        /// <summary>
        /// Mirrors StartTestSpeaker for the ringer: start request, stop label, stop command, then
        /// the flag.
        /// </summary>
        private void StartTestRinger()
        {
            if (!this.IsRingerTestInProgress)
            {
                // start test
                engine.RequestStartRingerTest();

                // change button text
                this.RingerTestButtonLabel = this.stopStr;

                // change command to stop test
                this.TestRingerCommand = new RelayCommand(
                    param => true,
                    param => { this.StopTestRinger(); });

                // flag test as in-progress
                this.IsRingerTestInProgress = true;
            }
        }

        /// <summary>
        /// Mirrors StopTestSpeaker: the end request is sent only while the ringer test flag is set,
        /// and the button returns to its start state.
        /// </summary>
        private void StopTestRinger()
        {
            if (this.IsRingerTestInProgress)
            {
                // stop test, if still playing
                engine.RequestEndRingerTest();

                // change button text
                this.RingerTestButtonLabel = this.testStr;

                // change command to start test
                this.TestRingerCommand = new RelayCommand(
                    param => true,
                    param => { this.StartTestRinger(); });

                // remove flag
                this.IsRingerTestInProgress = false;
            }
        }

        /// <summary>
        /// Called before every device change, by SaveSettings and CancelSettings, and when a call
        /// starts; each stop checks its own flag, so only running tests are ended.
        /// </summary>
        private void RemoveTestTones()
        {
            this.StopTestSpeaker();
            this.StopTestRinger();
        }

        /// <summary>
        /// Registered in Loaded and removed in Unloaded; a call while the page is loaded stops both
        /// tests.
        /// </summary>
        private void IncomingOrOutgoingCallEvent()
        {
            this.RemoveTestTones();
        }
    }
}
