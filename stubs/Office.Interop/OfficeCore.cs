// Stand-in for the Office core interop types (Microsoft.Office.Core) that the Outlook add-in and
// its proxy call: the ribbon callbacks' types, the legacy command bars of the item context menu,
// the contact card of the Office 2013+ ribbon and the COM add-in list. Office is not on these
// machines; these types hold the values the host would hand over and raise what it would raise.
namespace Microsoft.Office.Core
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>Implemented by an add-in that hands the host its ribbon XML.</summary>
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    /// <summary>The loaded ribbon, given to the add-in's onLoad callback.</summary>
    public interface IRibbonUI
    {
        void Invalidate();
    }

    /// <summary>The control a ribbon callback is called for.</summary>
    public interface IRibbonControl
    {
        object Context { get; }

        string Tag { get; }
    }

    public enum MsoContactCardAddressType
    {
        msoContactCardAddressTypeUnknown = 0,
        msoContactCardAddressTypeOutlook = 1
    }

    /// <summary>The contact card a ribbon control sits on (Office 2013 and later).</summary>
    public interface IMsoContactCard
    {
        string Address { get; }

        MsoContactCardAddressType AddressType { get; }
    }

    public enum MsoControlType
    {
        msoControlButton = 1
    }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    /// <summary>A legacy menu or tool bar, such as the item context menu of Outlook 2007/2010.</summary>
    public class CommandBar
    {
        public CommandBar()
        {
            this.Controls = new CommandBarControls();
        }

        public CommandBarControls Controls { get; private set; }
    }

    public class CommandBarControls : IEnumerable
    {
        private readonly List<CommandBarControl> controls = new List<CommandBarControl>();

        /// <summary>Adds a control; a button for msoControlButton, a plain control otherwise.</summary>
        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            CommandBarControl control = Equals(Type, MsoControlType.msoControlButton) ? new CommandBarButton() : new CommandBarControl();
            if (Id is int)
            {
                control.Id = (int)Id;
            }

            if (Before is int && (int)Before >= 1 && (int)Before <= this.controls.Count)
            {
                this.controls.Insert((int)Before - 1, control);
            }
            else
            {
                this.controls.Add(control);
            }

            return control;
        }

        public IEnumerator GetEnumerator()
        {
            return this.controls.GetEnumerator();
        }
    }

    public class CommandBarControl
    {
        public CommandBarControl()
        {
            this.Visible = true;
            this.Enabled = true;
        }

        public int Id { get; set; }

        public string Caption { get; set; }

        public string Tag { get; set; }

        public bool Visible { get; set; }

        public bool Enabled { get; set; }

        public bool BeginGroup { get; set; }
    }

    public class CommandBarButton : CommandBarControl
    {
        public event _CommandBarButtonEvents_ClickEventHandler Click;

        /// <summary>Runs the button as a click of the user would.</summary>
        public void Execute()
        {
            bool cancelDefault = false;
            if (this.Click != null && this.Enabled)
            {
                this.Click(this, ref cancelDefault);
            }
        }
    }

    /// <summary>A COM add-in known to the host, and the automation object it exposes.</summary>
    public class COMAddIn
    {
        public object Object { get; set; }
    }

    /// <summary>The host's add-ins, looked up by ProgId.</summary>
    public class COMAddIns
    {
        private readonly Dictionary<string, COMAddIn> addIns = new Dictionary<string, COMAddIn>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The add-in of that ProgId; an add-in the host has not loaded has no Object.</summary>
        public COMAddIn Item(ref object Index)
        {
            string progId = Convert.ToString(Index);
            lock (this.addIns)
            {
                COMAddIn addIn;
                if (!this.addIns.TryGetValue(progId, out addIn))
                {
                    addIn = new COMAddIn();
                    this.addIns.Add(progId, addIn);
                }

                return addIn;
            }
        }
    }
}
