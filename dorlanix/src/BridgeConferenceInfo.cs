/*
 * Holds the display state for one bridge conference entry: which status icons are visible, plus
 * the tooltip and image paths for the lecture, hold and secure buttons. Each public property
 * stores its field and then calls OnPropertyChanged with its own name. The constructor sets
 * starting values. Update then recomputes every button and icon from the base class's lectureon,
 * held and secure flags and its Id, Held and LectureOn members, so it has to be called again after
 * those change. A collection type at the end groups the entries.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using dorlanix.Info;

namespace dorlanix
{
	public class BridgeConferenceInfo : BridgeConference
	{
		private Visibility iconvisibility;

		/// <summary>
		/// Status icon for an active conference; Update shows it only when Id is not empty and
		/// neither Held nor LectureOn is true.
		/// </summary>
		public System.Windows.Visibility IconVisibility
		{
			get { return iconvisibility; }
		    set { iconvisibility = value; OnPropertyChanged("IconVisibility"); }
		}

		private Visibility iconheldvisibility;

		/// <summary>
		/// Update shows this instead of the plain icon whenever Held is true, even if LectureOn is
		/// also true.
		/// </summary>
		public System.Windows.Visibility IconHeldVisibility
		{
			get { return iconheldvisibility; }
			set { iconheldvisibility = value; OnPropertyChanged("IconHeldVisibility"); }
		}

		private Visibility iconlecturevisibility;

		/// <summary>
		/// Shown by Update only when Id is not empty, Held is false and LectureOn is true.
		/// </summary>
		public System.Windows.Visibility IconLectureVisibility
		{
			get { return iconlecturevisibility; }
			set { iconlecturevisibility = value; OnPropertyChanged("IconLectureVisibility"); }
		}

		private Visibility iconinactivevisibility;

		/// <summary>
		/// Update shows this only when Id is empty, and then it is the only icon visible.
		/// </summary>
		public System.Windows.Visibility IconInactiveVisibility
		{
			get { return iconinactivevisibility; }
			set { iconinactivevisibility = value; OnPropertyChanged("IconInactiveVisibility"); }
		}

		private Visibility secureimagevisibility;

		/// <summary>
		/// Follows the secure flag alone, with no regard to Id or the held and lecture state.
		/// </summary>
		public System.Windows.Visibility SecureImageVisibility
		{
			get { return secureimagevisibility; }
			set { secureimagevisibility = value; OnPropertyChanged("SecureImageVisibility"); }
		}

		private String lecturebuttontooltip;

		public string LectureButtonTooltip
		{
			get { return lecturebuttontooltip; }
			set { lecturebuttontooltip = value; OnPropertyChanged("LectureButtonTooltip"); }
		}

		private String lecturebuttonimagenormal;

		/// <summary>
		/// Each button has three image paths, for normal, pointer-over and active states; in every
		/// assignment here the over and active paths are equal.
		/// </summary>
		public string LectureButtonImageNormal
		{
			get { return lecturebuttonimagenormal; }
			set { lecturebuttonimagenormal = value; OnPropertyChanged("LectureButtonImageNormal"); }
		}

		private String lecturebuttonimageover;

		public string LectureButtonImageOver
		{
			get { return lecturebuttonimageover; }
			set { lecturebuttonimageover = value; OnPropertyChanged("LectureButtonImageOver"); }
		}

		private String lecturebuttonimageactive;

		public string LectureButtonImageActive
		{
			get { return lecturebuttonimageactive; }
			set { lecturebuttonimageactive = value; OnPropertyChanged("LectureButtonImageActive"); }
		}

		private String holdbuttontooltip;

		public string HoldButtonTooltip
		{
			get { return holdbuttontooltip; }
			set { holdbuttontooltip = value; OnPropertyChanged("HoldButtonTooltip"); }
		}

		private String holdbuttonimagenormal;

		public string HoldButtonImageNormal
		{
			get { return holdbuttonimagenormal; }
			set { holdbuttonimagenormal = value; OnPropertyChanged("HoldButtonImageNormal"); }
		}

		private String holdbuttonimageover;

		public string HoldButtonImageOver
		{
			get { return holdbuttonimageover; }
			set { holdbuttonimageover = value; OnPropertyChanged("HoldButtonImageOver"); }
		}

		private String holdbuttonimageactive;

		public string HoldButtonImageActive
		{
			get { return holdbuttonimageactive; }
			set { holdbuttonimageactive = value; OnPropertyChanged("HoldButtonImageActive"); }
		}

		private String securebuttontooltip;

		public string SecureButtonTooltip
		{
			get { return securebuttontooltip; }
			set { securebuttontooltip = value; OnPropertyChanged("SecureButtonTooltip"); }
		}

		private String securebuttonimagenormal;

		public string SecureButtonImageNormal
		{
			get { return securebuttonimagenormal; }
			set { securebuttonimagenormal = value; OnPropertyChanged("SecureButtonImageNormal"); }
		}

		private String securebuttonimageover;

		public string SecureButtonImageOver
		{
			get { return securebuttonimageover; }
			set { securebuttonimageover = value; OnPropertyChanged("SecureButtonImageOver"); }
		}

		private String securebuttonimageactive;

		public string SecureButtonImageActive
		{
			get { return securebuttonimageactive; }
			set { securebuttonimageactive = value; OnPropertyChanged("SecureButtonImageActive"); }
		}

		private Visibility conferencecontrolsvisibility;

		/// <summary>
		/// Only the constructor sets this here (Hidden); Update leaves it unchanged.
		/// </summary>
		public System.Windows.Visibility ConferenceControlsVisibility
		{
			get { return conferencecontrolsvisibility; }
			set { conferencecontrolsvisibility = value; OnPropertyChanged("ConferenceControlsVisibility"); }
		}

		private Visibility conferenceadvancedmenuvisibility;

		/// <summary>
		/// Starts Collapsed, so unlike Hidden it takes no layout space; Update does not change it.
		/// </summary>
		public System.Windows.Visibility ConferenceAdvancedMenuVisibility
		{
			get { return conferenceadvancedmenuvisibility; }
			set { conferenceadvancedmenuvisibility = value; OnPropertyChanged("ConferenceAdvancedMenuVisibility"); }
		}

		private string GetString(string key)
		{
			// Resolves the key through the main window's resources, so
			// Application.Current.MainWindow must already exist; FindResource throws if no
			// resource has the key, and the found value's ToString is returned.
			return Application.Current.MainWindow.FindResource(key).ToString();
		}
        
		/// <summary>
		/// Calls GetString for the three tooltips, so it must run after the main window is set.
		/// </summary>
		public BridgeConferenceInfo()
		{
			// start inactive
			IconVisibility = Visibility.Hidden;
			IconHeldVisibility = Visibility.Hidden;
			IconLectureVisibility = Visibility.Hidden;
			SecureImageVisibility = Visibility.Hidden;

			// default values (will change in Update())
			lecturebuttontooltip = GetString("String_LabelMuteConference");
			// These defaults are written to the fields directly, so no OnPropertyChanged call is
			// made for them, unlike the visibilities set through properties.
			lecturebuttonimagenormal = "Images\\CallAppearances\\callctrl_lecture_BT.png";
			lecturebuttonimageover = "Images\\CallAppearances\\callctrl_lecture_RL.png";
			lecturebuttonimageactive = "Images\\CallAppearances\\callctrl_lecture_RL.png";

			// default values (will change in Update())
			holdbuttontooltip = GetString("String_LabelHoldConference");
			holdbuttonimagenormal = "Images\\CallAppearances\\callctrl_hold_BT.png";
			holdbuttonimageover = "Images\\CallAppearances\\callctrl_hold_RL.png";
			holdbuttonimageactive = "Images\\CallAppearances\\callctrl_hold_RL.png";

			// default values (will change in Update())
			securebuttontooltip = GetString("String_LabelLockConference");
			securebuttonimagenormal = "Images\\CallAppearances\\callctrl_lock_BT.png";
			securebuttonimageover = "Images\\CallAppearances\\callctrl_lock_RL.png";
			securebuttonimageactive = "Images\\CallAppearances\\callctrl_lock_RL.png";
			
			// Hidden keeps the controls' layout space while they are invisible.
			ConferenceControlsVisibility = Visibility.Hidden;
			ConferenceAdvancedMenuVisibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Sets every value through its property, so OnPropertyChanged runs for all of them on each
		/// call, even when a value has not changed.
		/// </summary>
		public void Update()
		{
			// Tries to set all UI elements
			LectureButtonTooltip =
			    lectureon ? GetString("String_LabelUnmuteConference") : GetString("String_LabelMuteConference");
			// While lecture is on, all three lecture images use the AT file; while off, they go
			// back to the constructor's BT and RL files.
			LectureButtonImageNormal = lectureon
			                               ? "Images\\CallAppearances\\callctrl_lecture_AT.png"
			                               : "Images\\CallAppearances\\callctrl_lecture_BT.png";
			LectureButtonImageOver = lectureon
			                             ? "Images\\CallAppearances\\callctrl_lecture_AT.png"
			                             : "Images\\CallAppearances\\callctrl_lecture_RL.png";
			LectureButtonImageActive = lectureon
			                               ? "Images\\CallAppearances\\callctrl_lecture_AT.png"
			                               : "Images\\CallAppearances\\callctrl_lecture_RL.png";

			HoldButtonTooltip =
			    held ? GetString("String_LabelUnholdConference") : GetString("String_LabelHoldConference");
			// While held, the hold button switches to the answer images and the unhold tooltip.
			HoldButtonImageNormal = held
			                            ? "Images\\CallAppearances\\callctrl_answer_BT.png"
			                            : "Images\\CallAppearances\\callctrl_hold_BT.png";
			HoldButtonImageOver = held
			                          ? "Images\\CallAppearances\\callctrl_answer_RL.png"
			                          : "Images\\CallAppearances\\callctrl_hold_RL.png";
			HoldButtonImageActive = held
			                            ? "Images\\CallAppearances\\callctrl_answer_RL.png"
			                            : "Images\\CallAppearances\\callctrl_hold_RL.png";

			SecureButtonTooltip =
			    secure ? GetString("String_LabelUnlockConference") : GetString("String_LabelLockConference");
			// While secure, the button offers unlocking, and the secure image just below becomes
			// Visible.
			SecureButtonImageNormal = secure
			                              ? "Images\\CallAppearances\\callctrl_unlock_BT.png"
			                              : "Images\\CallAppearances\\callctrl_lock_BT.png";
			SecureButtonImageOver = secure
			                            ? "Images\\CallAppearances\\callctrl_unlock_RL.png"
			                            : "Images\\CallAppearances\\callctrl_lock_RL.png";
			SecureButtonImageActive = secure
			                              ? "Images\\CallAppearances\\callctrl_unlock_RL.png"
			                              : "Images\\CallAppearances\\callctrl_lock_RL.png";
				
			SecureImageVisibility = secure ? Visibility.Visible : Visibility.Hidden;

			// default state
			IconVisibility = Visibility.Hidden;
			// Resetting all four icons first stops an icon from an earlier call staying visible
			// next to the one chosen below.
			IconHeldVisibility = Visibility.Hidden;
			IconLectureVisibility = Visibility.Hidden;
			IconInactiveVisibility = Visibility.Hidden;

			// Exactly one icon is visible after this branch. With an empty Id, only the inactive
			// icon shows. Otherwise Held wins over LectureOn; for example, with both true only the
			// held icon shows. A null Id is not equal to "" and so counts as active.
			if (Id != "")
			{
				// wich state => UI changes
				if (Held)
				{
					IconHeldVisibility = Visibility.Visible;
				}
				else if (LectureOn)
				{
					IconLectureVisibility = Visibility.Visible;
				}
				else
				{
					IconVisibility = Visibility.Visible;
				}
			}
			else
			{
				IconInactiveVisibility = Visibility.Visible;
			}
		}
	}
  
	/// <summary>
	/// ObservableCollection raises collection-changed notifications as items are added or removed;
	/// this class adds no members of its own.
	/// </summary>
	public class myBridgeConferences : ObservableCollection<BridgeConferenceInfo>
	{
	}
}
