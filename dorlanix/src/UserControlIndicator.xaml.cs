using System.Windows;
using System.Windows.Controls;

namespace dorlanix
{
    /// <summary>
    /// Badge with a count, such as the missed calls or the unread messages; hidden at zero.
    /// </summary>
    public partial class UserControlIndicator : UserControl
    {
        private int count;

        public UserControlIndicator()
        {
            InitializeComponent();
        }

        public int GetCount()
        {
            return count;
        }

        /// <summary>
        /// A negative count shows as zero.
        /// </summary>
        public void SetCount(int value)
        {
            count = value < 0 ? 0 : value;
            TextBlockCount.Text = count.ToString();
            Visibility = count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        public void Increment()
        {
            SetCount(count + 1);
        }

        /// <summary>
        /// Never goes below zero.
        /// </summary>
        public void Decrement()
        {
            SetCount(count - 1);
        }

        public void Clear()
        {
            SetCount(0);
        }
    }
}
