/*
 * Code-behind that only builds its XAML-defined user control; it adds no behavior.
 */
using System.Windows.Controls;

namespace dorlanix
{
    public partial class UserControlSettingsPresenceRules : UserControl
    {
        #region Constructor
        public UserControlSettingsPresenceRules()
        {
            InitializeComponent();
        }
        #endregion

    }

}
