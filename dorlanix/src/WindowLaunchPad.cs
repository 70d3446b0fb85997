using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Collections;
using System.Windows.Ink;
using System.Management;
using System.Resources;

using dorlanix.Info;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for WindowLaunchPad.xaml
    /// </summary>
    public partial class WindowLaunchPad : Window
    {
        /// <summary>
        /// Event handler for sharing an audio setting change across the applications several windows.
        /// </summary>
        public delegate void AllowAudioSettingsChangesEventManager(bool allow);
        /// <summary>
        /// Event handler for sharing an video setting change across the applications several windows.
        /// </summary>
        public delegate void AllowVideoSettingsChangesEventManager(bool allow, bool videoLicensed);
        /// <summary>
        /// Event handler for sharing changes to display name.
        /// </summary>
        public delegate void ChangeDisplayName(string displayName);

        public delegate void IncomingOrOutgoingCallEventManager();

        /// <summary>
        /// Static, so pending conference connection ids are shared by every launch pad instance and
        /// last for the whole process.
        /// </summary>
        private static System.Collections.ArrayList m_PendingConferenceConnectionIds = new System.Collections.ArrayList();

        /// <summary>
        /// Flag to allow changes to the audio settings.
        /// </summary>
        private static bool allowaudiosettingchanges = true;
        /// <summary>
        /// Flag to allow changes to the video settings.
        /// </summary>
        private static bool allowvideosettingchanges = true;

        private static bool shiftKeyIsDown = false;

        private static bool SCConnectionIsRestored = true;

        public static bool m_bShuttingDown = false;

        public static String m_sPreviousCallTarget = "";
        public static bool allowMissedCallIndicator = false;

        public static bool restartFlag = false;

        public static ArrayList m_bridgeLines = new ArrayList();

        public static bool m_bAudioMuted = false;

        public static string m_sContact = "";
        public static string m_sId = "";

        public static bool m_bImHandleDomainSubstitution = true; 

        //Data type Attributes for Object Transport within app:
        public static String DataTypeCallSessionData = "dorlanix.Session.CallSessionData";
        public static String DataTypeCallLogInfo = "dorlanix.CallLogEntryInfo";
        public static String DataTypeContactInfo = "dorlanix.ContactInfo";
        public static String DataTypeContactsGroupInfo = "dorlanix.ContactsGroupInfo";

        /// <summary>
        /// The other number of a pending conference call; empty between conferenced calls
        /// </summary>
        public static string conferenceCallOtherNumber = "";
        public static bool isPendingSipConferenceOtherNumber = false;
        public static int previousPendingSipConnectionId = -1;
        public static int previousPendingSipConferenceId = -1;
        public static int previousPendingSipLineAppearanceId = -1;
        public static dorlanix.Session.CallSessionData callSessionDataPendingConference = null;

        private static dorlanix.Info.ToastWindowsManager toastWindowsManager = null;

        private static dorlanix.Info.InstantMessageManager instantMesssageManager = null;
    }

    /// <summary>
    /// Shows an element only while its own visibility is not Collapsed and its bound count is above
    /// zero.
    /// </summary>
    public class VisibilityOrConverter : IMultiValueConverter
    {
  public object Convert(object[] values, Type targetType, object parameter,
						System.Globalization.CultureInfo culture)
  {
    // Expects the element's visibility first and an item count second. If either value has another
    // type (for example DependencyProperty.UnsetValue before the binding resolves), the first
    // value is passed through unchanged. Fewer than two values would throw here.
    if (values[0] is Visibility && values[1] is int)
    {
      Visibility visibiliity = (Visibility)values[0];
      int count = (int)values[1];

      // A count of zero or less collapses the element, so an empty list hides it even when its own
      // visibility is Visible. Hidden is not treated as Collapsed and falls through.
      if (visibiliity == Visibility.Collapsed || count <= 0)
      {
        return Visibility.Collapsed;
      }
    }
    return values[0];
  }

  public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
							  System.Globalization.CultureInfo culture)
  {
    // One-way only; a TwoWay binding through this converter throws.
    throw new NotSupportedException();
  }
}

    public class IsCheckedOrVisibilityConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter,
                            System.Globalization.CultureInfo culture)
    {
      // Expects exactly two values, the toggle's IsChecked first and the element's visibility
      // second. A nullable IsChecked that is null does not match bool, so an indeterminate toggle
      // collapses the element through the fallback below.
      if (values.Length == 2 && values[0] is bool && values[1] is Visibility)
      {
        bool isChecked = (bool)values[0];
        Visibility visibiliity = (Visibility)values[1];

        if (isChecked == false || visibiliity == Visibility.Collapsed)
        {
          return Visibility.Collapsed;
        }

        // Returns the incoming visibility rather than Visible, so a Hidden element stays Hidden
        // while the toggle is on.
        return values[1];
      }
      // Any other count or type of value collapses the element, so it stays hidden until both
      // bindings deliver usable values.
      return Visibility.Collapsed;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
                                System.Globalization.CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }

  


}
