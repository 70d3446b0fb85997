using System;
using System.Windows;
using System.Windows.Controls;
using dorlanix.Info;
using System.ComponentModel;

namespace dorlanix.Docking
{
    /// <summary>
    /// The Window that holds the float content
    /// </summary>
    public partial class WindowFloat : Window
    {
        private DockContent dockContent;

        /// <summary>
        /// Setting this replaces whatever is hosted in the grid; null or an element-less content
        /// leaves the grid empty.
        /// </summary>
        public DockContent DockContent
        {
            get
            {
                return dockContent;
            }
            set
            {
                dockContent = value;
                // The grid is cleared first because a WPF element can have only one visual parent,
                // and an element still attached here could not be added elsewhere.
                GridDockContent.Children.Clear();
                if (dockContent != null && dockContent.Element != null)
                    GridDockContent.Children.Add(dockContent.Element);
            }
        }

        public WindowFloat()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When the window is closing, remove the dock content and reactive the owner window
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The content is detached before the window goes away so its element can be
            // re-parented back into the dock.
            this.DockContent = null;
            Utility.ActivateOwner(this);
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            // Passes focus to the hosted element whenever the window becomes active.
            if(this.DockContent != null && this.DockContent.Element != null)
                this.DockContent.Element.Focus();
        }

        /// <summary>
        /// Adjust the content size and the window location
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            //adjust content size
            WindowUtility.AdjustContentSize(this);
            //adjust window location
            WindowUtility.ValidateWindowPosition(this);
        }
    }
}
