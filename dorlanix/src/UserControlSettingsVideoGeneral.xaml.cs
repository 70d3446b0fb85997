/*
 * Code-behind for the general video settings panel; it only builds the controls declared in its
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
using Galdevia.UCA.SparkManager;
using Galdevia.UCA.Logger;
using dorlanix.Config;

#pragma warning disable 1591
namespace dorlanix
{
    public partial class UserControlSettingsVideoGeneral : UserControl
    {
        #region Constructor
        public UserControlSettingsVideoGeneral()
        {
            InitializeComponent();
        }
        #endregion
    }
}
#pragma warning restore 1591
