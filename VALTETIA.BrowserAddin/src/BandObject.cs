namespace VALTETIA.BrowserAddin
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    using Microsoft.Win32;
    using SHDocVw;

    /// <summary>
    /// Imports external dependancies and exposes common interfaces found in Explorer Bars.
    /// </summary>
    public partial class BandObject : System.Windows.Forms.UserControl, IObjectWithSite, IDeskBand, IDockingWindow, IOleWindow, IInputObject
    {
        /// <summary>
        /// DrawThemeParentBackground is used to implement Transparentcy
        /// </summary>
        /// <param name="hWnd"> Parent Class </param>
        /// <param name="hdc"> hdc </param>
        /// <param name="pRect"> pRect </param> 
        /// <returns>ItemPosition</returns>
        [DllImport("uxtheme", ExactSpelling = true)]
        public static extern int DrawThemeParentBackground(IntPtr hWnd, IntPtr hdc, ref Rectangle pRect);

        /// <summary>
        /// Gets or sets explorer host
        /// </summary>
        protected WebBrowserClass HostExplorer { get; set; }
        
        /// <summary>
        /// Gets or sets band object site
        /// </summary>
        protected IInputObjectSite BandObjectSite { get; set; }

        /// <summary>
        /// Gets Size of band object window initial
        /// </summary>
        protected virtual Point BandSize
        {
            get
            {
                // The default comes from the control size, 320x150 as set in InitializeComponent.
                // Subclasses override it; AddinToolbar uses 24x24.
                return new Point(this.Size);
            }
        }
         
        /// <summary>
        /// Initializes a new instance of the BandObject class.
        /// </summary>
        public BandObject()
        {
            // This calls BandObject's private InitializeComponent. AddinToolbar's method of the
            // same name is a separate, non-virtual method.
            InitializeComponent();
        }

        /// <summary>
        /// Set the defaults.
        /// </summary>
        private void InitializeComponent()
        {
            this.Name = "Bandobject";
            this.BackColor = Color.Transparent;
            this.Size = new Size(320, 150);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Paint the background of the band object.
        /// </summary>
        /// <param name="e">Paint Event arguements</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // With a transparent back colour, the parent's themed background is painted through a
            // raw HDC. GetHdc must be paired with ReleaseHdc before the Graphics object is used
            // again.
            if (this.BackColor == Color.Transparent)
            {
                IntPtr hdc = e.Graphics.GetHdc();
                // The clip rectangle is copied into a local because the native call takes it by
                // ref.
                Rectangle rect = new Rectangle(e.ClipRectangle.Left, e.ClipRectangle.Top, e.ClipRectangle.Right, e.ClipRectangle.Bottom);
                DrawThemeParentBackground(this.Handle, hdc, ref rect);
                e.Graphics.ReleaseHdc(hdc);
            }
            else
            {
                base.OnPaintBackground(e);
            }
        }

        /// <summary>
        /// DeskBand GetBandInfo
        /// </summary>
        /// <param name="bandId">band id</param>
        /// <param name="viewMode">view mode</param> 
        /// <param name="bandInfo">Band info</param> 
        public virtual void GetBandInfo(uint bandId, uint viewMode, ref DESKBANDINFO bandInfo)
        {
            // Minimum, maximum and integral are all the same size, so the band cannot be resized.
            // For example, AddinToolbar gives 24x24 with a step of 24.
            bandInfo.ptMinSize.X = bandInfo.ptMaxSize.X = bandInfo.ptIntegral.X = this.BandSize.X;
            bandInfo.ptMinSize.Y = bandInfo.ptMaxSize.Y = bandInfo.ptIntegral.Y = this.BandSize.Y;

            // Clearing DBIM_BKCOLOR makes the host ignore crColor and paint its own background.
            bandInfo.dwMask &= ~DBIM.BKCOLOR;
        }

        /// <summary>
        /// DeskBand ShowDW
        /// </summary>
        /// <param name="show">show the deskband</param>
        public virtual void ShowDW(bool show)
        {
            if (show)
            {
                this.Show();
            }
            else
            {
                this.Hide();
            }
        }

        /// <summary>
        /// DeskBand CloseDW
        /// </summary>
        /// <param name="reserved">reserved</param>
 #pragma warning disable 0618
        public virtual void CloseDW(uint reserved)
#pragma warning restore 0618
        {
            this.Dispose(true);
        }

        /// <summary>
        /// DeskBand ResizeBorderDW
        /// </summary>
        /// <param name="prcBorder">rect</param>
        /// <param name="punkToolbarSite">toolbar site</param>
        /// <param name="reserved">reserved</param> 
        public virtual void ResizeBorderDW(IntPtr prcBorder, object punkToolbarSite, bool reserved)
        {
        }

        /// <summary>
        /// DeskBand GetWindow
        /// </summary>
        /// <param name="phwnd">hwnd</param>
        public virtual void GetWindow(out IntPtr phwnd)
        {
            // Reading Handle creates the window if it does not exist yet.
            phwnd = this.Handle;
        }

        /// <summary>
        /// DeskBand ContextSensitiveHelp
        /// </summary>
        /// <param name="enterMode">enter mode</param>
        public virtual void ContextSensitiveHelp(bool enterMode)
        {
        }

        /// <summary>
        /// Called by the site when the deskband is created and needs to get an interface to the site
        /// </summary>
        /// <param name="riid">GUID to the Interface</param>
        /// <param name="ppvSite">Site pointer</param>
        public virtual void GetSite(ref Guid riid, out object ppvSite)
        {
            // The stored site is returned whatever interface riid asks for.
            ppvSite = this.BandObjectSite;
        }

        /// <summary>
        /// TranslateAccelerator to move around in the bar
        /// </summary>
        /// <param name="activate">activate</param>
        /// <param name="message">message</param>
        public virtual void UIActivateIO(int activate, ref MSG message)
        {
            if (activate != 0)
            {
                // Activation focuses the first control. With Shift alone held, it steps back once
                // from there; Shift combined with other modifiers does not count.
                Control controlToFocus = this.GetNextControl(this, true);

                // Set focus to previous control if shift key is being pressed.  
                if (Control.ModifierKeys == Keys.Shift)
                {
                    controlToFocus = this.GetNextControl(controlToFocus, false);
                }

                if (controlToFocus != null)
                {
                    controlToFocus.Select();
                }

                this.Focus();
            }
        }

        /// <summary>
        /// HasFocusIO Method
        /// </summary>
        /// <returns>int</returns>
        public virtual int HasFocusIO()
        {
            if (this.ContainsFocus)
            {
                // 0 (S_OK) means focus is inside the band and 1 (S_FALSE) means it is not.
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// Browsers calls this method on the DeskBand object to activate the band.
        /// Gives the object a chance to receive keyboard messages through this IInputObject interface.
        /// </summary>
        /// <param name="msg">Message</param>
        /// <returns>result</returns>
        public virtual int TranslateAcceleratorIO(ref MSG msg)
        {
            // Detect tab key and select next control.
            if (msg.message == NativeMethods.WM_KEYDOWN)
            {
                if (msg.wParam == NativeMethods.VK_TAB || msg.wParam == NativeMethods.VK_F6)
                {
                    // Wrapping is off. At the last control SelectNextControl fails and 1 is
                    // returned, so the browser handles the key and focus leaves the band.
                    if (this.SelectNextControl(this.ActiveControl, Control.ModifierKeys == Keys.Shift ? false : true, true, true, false))
                    {
                        return 0;
                    }
                }
            }

            return 1;
        }

        /// <summary>
        /// Called when the explorer window gets processed. Use to hook up explorer events.
        /// </summary>
        /// <param name="ea">Event args</param>
        protected virtual void OnExplorerAttached(EventArgs ea)
        {
        }

        /// <summary>
        /// GotFocus override
        /// </summary>
        /// <param name="e">Event arguements</param>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // BandObjectSite must be set before the control can receive focus, or this call
            // throws.
            this.BandObjectSite.OnFocusChangeIS(this, 1);
        }

        /// <summary>
        /// LostFocus override
        /// </summary>
        /// <param name="e">Event arguements</param>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // Loss of focus is reported only when no child control still holds focus.
            if (this.ActiveControl == null)
            {
                this.BandObjectSite.OnFocusChangeIS(this, 0);
            }
        }

        /// <summary>
        /// Close the toolbar to hide the deskband since the deskband is not closed.
        /// </summary>
        protected void HideBrowserBar()
        {
            // The "B" format gives the braced form, for example
            // "{72188C15-44B0-4DDF-9ADF-0F6AF46FFD28}" for AddinToolbar, taken from the runtime
            // type's Guid attribute.
            object classId = this.GetType().GUID.ToString("B");
            object show = false;
            object reserved = null;
            this.HostExplorer.ShowBrowserBar(ref classId, ref show, ref reserved);
        }
    }
}
