/*
 * User control whose code-behind only loads its layout from XAML and adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

using Galdevia.UCA.SparkManager;

using dorlanix.Info;

namespace dorlanix
{
    public partial class UserControlStatisticsVideo : UserControl
    {
        public UserControlStatisticsVideo()
        {
            InitializeComponent();
        }
    }
}
