/*
 * Backs the phone settings page. Most properties read and write WindowLaunchPad.SparkConfig
 * directly and raise a change notification. The controller list is loaded into an
 * ObservableCollection of WindowControllerViewModel items and saved back as a comma-joined string.
 * The list is read from and written to SipControllerList when the saved protocol is SIP, and
 * SipProxyServerList otherwise. The protocol picked in the form (SignalProtocol) is kept apart
 * from the saved one (IsActiveSIP/IsActiveH323), so changing the selection does not change which
 * list or which Extension format is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Galdevia.UCA.SparkManager;
using dorlanix.Config;

namespace dorlanix.ViewModel
{
    public class UserControlSettingsPhoneViewModel:ViewModelBase
    {
		#region backing fields
		/// <summary>
		/// Protocol currently selected in the form, not the one saved in Configuration.Instance.
		/// </summary>
		private etSignalProtocol signalProtocol;
		private ObservableCollection<WindowControllerViewModel> controllers = new ObservableCollection<WindowControllerViewModel>();
        private bool allowEditing = true;
        private int selectedControllerIndex = -1;
		#endregion

		#region Properties
		/// <summary>
		/// Setting true selects SIP; setting false leaves the protocol unchanged, and only IsSIP
		/// itself is notified here, not IsH323.
		/// </summary>
		public bool IsSIP
		{
			get { return SignalProtocol == etSignalProtocol.SIP; }
			set 
			{ 
				if (value)
				{
					SignalProtocol = etSignalProtocol.SIP;

				}
				this.OnPropertyChanged("IsSIP");
			}
		}

		public bool IsH323
		{
			get { return SignalProtocol == etSignalProtocol.H323; }

			set { if (value) { SignalProtocol = etSignalProtocol.H323; }  this.OnPropertyChanged("IsH323"); }
		}

		/// <summary>
		/// Compares the saved configuration value, stored as an int, with the enum value.
		/// </summary>
		public bool IsActiveSIP { get { return Configuration.Instance.SignalProtocol == (int)etSignalProtocol.SIP;} }
		
		public bool IsActiveH323 { get { return Configuration.Instance.SignalProtocol == (int)etSignalProtocol.H323; } }

		public ObservableCollection<WindowControllerViewModel> Controllers { get { return this.controllers; } set { this.controllers = value; this.OnPropertyChanged("Controllers"); } }

        /// <summary>
        /// The getter reads UserAccount while the setter writes SipUserAccount. With SIP saved, "
        /// 1234 " and Domain "d" give "1234@d"; otherwise "1234". A null value throws on Trim.
        /// </summary>
        public string Extension { get { return WindowLaunchPad.SparkConfig.UserAccount; } set { WindowLaunchPad.SparkConfig.SipUserAccount = this.IsActiveSIP ? (value.Trim() + '@' + this.Domain) : value.Trim(); this.OnPropertyChanged("Extension"); } }
		public string Password { get { return WindowLaunchPad.SparkConfig.SipUserPassword; } set { WindowLaunchPad.SparkConfig.SipUserPassword = value; this.OnPropertyChanged("Password"); } }
		public string Domain { get { return WindowLaunchPad.SparkConfig.SipDomain; } set { WindowLaunchPad.SparkConfig.SipDomain = value; this.OnPropertyChanged("Domain"); } }
		public bool Mode { get { return WindowLaunchPad.SparkConfig.SipMode ; } set { WindowLaunchPad.SparkConfig.SipMode = value; this.OnPropertyChanged("Mode"); } }
		public bool DiscoverGaldeviaEnvironment { get { return WindowLaunchPad.SparkConfig.DiscoverGaldeviaEnvironment; } set { WindowLaunchPad.SparkConfig.DiscoverGaldeviaEnvironment = value; this.OnPropertyChanged("DiscoverGaldeviaEnvironment"); } }
        public string FailbackPolicy { get { return WindowLaunchPad.SparkConfig.FailbackPolicy; } set { WindowLaunchPad.SparkConfig.FailbackPolicy = value; this.OnPropertyChanged("FailbackPolicy"); } }
		public string RegistrationPolicy { get { return WindowLaunchPad.SparkConfig.SipRegProxyPolicy; } set { WindowLaunchPad.SparkConfig.SipRegProxyPolicy = value; this.OnPropertyChanged("RegistrationPolicy"); } }

        /// <summary>
        /// Always true.
        /// </summary>
        public bool NotCS1000Environment { get { return true; } }

		public bool AllowAdvancedOptions { get { bool result = IsActiveSIP; return result; } }

        public bool AllowVideoOptions { get { bool result = WindowLaunchPad.SparkConfig.EnableVideo; return result; } }
		public bool AllowVideoLicenseOverride { get { bool result = MachineData.EnableVideoDebug && !WindowLaunchPad.SparkConfig.IsVideoLicenseOverrideExpired; return result; } }

		public bool EnableVideo { get { return WindowLaunchPad.SparkConfig.UserEnableVideo; } set { WindowLaunchPad.SparkConfig.UserEnableVideo = value; this.OnPropertyChanged("EnableVideo"); } }
        public bool EnabledVideoLicenseOverride { get { bool result = WindowLaunchPad.SparkConfig.EnableVideoLicenseOverride; return result; } set { WindowLaunchPad.SparkConfig.EnableVideoLicenseOverride = value; this.OnPropertyChanged("EnabledVideoLicenseOverride"); } }

        /// <summary>
        /// Raising the dependent notifications here lets ShowAlert, AllowControllerRemove and
        /// AllowDebugEditing refresh, since they are computed from allowEditing.
        /// </summary>
        public bool AllowEditing { 
            get {
                return allowEditing;
            }
            set {
                allowEditing = value;
                this.OnPropertyChanged("AllowEditing");
                this.OnPropertyChanged("ShowAlert");
                this.OnPropertyChanged("AllowControllerRemove");
                this.OnPropertyChanged("AllowDebugEditing");
            }
        }

        public bool ShowAlert { get { return !allowEditing; } }

        /// <summary>
        /// -1 means no controller is selected.
        /// </summary>
        public int SelectedControllerIndex {
            get {
                return selectedControllerIndex;
            }
            set {
                selectedControllerIndex = value;
                this.OnPropertyChanged("SelectedControllerIndex");
                this.OnPropertyChanged("AllowControllerRemove");
            }
        }

        /// <summary>
        /// For example, with editing allowed and index 0 selected this is true; with index -1 it is
        /// false.
        /// </summary>
        public bool AllowControllerRemove { get { bool result = this.AllowEditing && this.SelectedControllerIndex >= 0; return result; } }

        public bool AllowDebugEditing { get { bool result = MachineData.EnableDebug && this.allowEditing; return result; } }

		/// <summary>
		/// Raises no notification, so IsSIP and IsH323 bindings are refreshed only through their
		/// own setters.
		/// </summary>
		public etSignalProtocol SignalProtocol { get { return this.signalProtocol; } set { this.signalProtocol = value; } }

		/// <summary>
		/// Rebuilds the collection in place instead of replacing it, so existing bindings to
		/// Controllers keep the same instance.
		/// </summary>
		public void ReadControllerList()
		{
			string controllerlist = string.Empty;
			if (this.IsActiveSIP)
			{
				controllerlist = WindowLaunchPad.SparkConfig.SipControllerList;
			}
			else
			{
				controllerlist = WindowLaunchPad.SparkConfig.SipProxyServerList;
			}
			
			this.controllers.Clear();
			List<string> listData = Configuration.StringToList(controllerlist, ",");
			foreach (string listItem in listData)
			{
				this.controllers.Add(new WindowControllerViewModel(listItem));
			}
		}
		
		/// <summary>
		/// Keeps the order shown in the collection and writes to the same setting that
		/// ReadControllerList chose, as long as the saved protocol has not changed between the
		/// calls.
		/// </summary>
		public void WriteControllerList()
		{
			List<string> list = new List<string>();
			foreach (WindowControllerViewModel viewmodel in this.Controllers)
			{
				list.Add(viewmodel.Value);
			}
			string listString = Configuration.ListToString(list, ",");
			if (this.IsActiveSIP)
			{
				WindowLaunchPad.SparkConfig.SipControllerList = listString;
			}
			else
			{
				WindowLaunchPad.SparkConfig.SipProxyServerList = listString;
			}
		}

		/// <summary>
		/// Does nothing if the item is not in the collection.
		/// </summary>
		public void RemoveController(WindowControllerViewModel controllerViewModel)
		{
			this.Controllers.Remove(controllerViewModel);
		}

		/// <summary>
		/// Moves source to target's position; for [A, B, C], moving A onto C gives [B, C, A]. If
		/// either item is missing, IndexOf returns -1 and Move throws ArgumentOutOfRangeException.
		/// </summary>
		public void MoveController(WindowControllerViewModel source, WindowControllerViewModel target)
		{
			int index = this.Controllers.IndexOf(source);
			int insertPointIndex = this.Controllers.IndexOf(target);
			this.Controllers.Move(index, insertPointIndex);
		}

		/// <summary>
		/// Matches the lowercase substring "tcp" anywhere in a controller value, case-sensitively;
		/// an empty list returns false.
		/// </summary>
		public bool UsingTcpTransportType()
		{
			foreach (WindowControllerViewModel viewModel in this.Controllers)
			{ 
				if(viewModel.Value.Contains("tcp"))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Re-raises notifications for these configuration-backed properties so the view rereads
		/// them; Extension, Password and the video settings are not included.
		/// </summary>
		public void Update()
		{
			this.OnPropertyChanged("Domain");
			this.OnPropertyChanged("Mode");
            this.OnPropertyChanged("DiscoverGaldeviaEnvironment");
			this.OnPropertyChanged("FailbackPolicy");
			this.OnPropertyChanged("RegistrationPolicy");
		}
		#endregion
	}
}
