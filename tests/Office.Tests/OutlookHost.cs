using System;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Shared.Tests;
using VALTETIA.OutlookAddinCommon;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Office.Tests
{
    /// <summary>
    /// Outlook 2010 (the stand-in) with the add-in loaded as Outlook's add-in runtime loads it:
    /// the add-in's automation object published under its ProgId, its ribbon asked for and
    /// loaded, then startup raised. Once per test run, as Outlook loads an add-in once.
    /// </summary>
    public sealed class OutlookHost
    {
        private static readonly Lazy<OutlookHost> running = new Lazy<OutlookHost>(() => new OutlookHost());

        private OutlookHost()
        {
            // The local collaboration service runs before Outlook starts and the add-in calls it.
            this.Service = CollaborationService.Running;
            // A first start would open the first-run wizard; these tests are past it.
            ConferenceDetailsConfigWizard.HasWizardRun = true;
            this.Outlook = new Application { Version = "14.0.4760.1000" };
            this.Me = new AddressEntry { Name = "Me", Address = "me@example.com" };
            this.Outlook.Session.AddressEntries.Add(this.Me);
            this.Outlook.Session.CurrentUser = new Recipient("Me") { Address = this.Me.Address, AddressEntry = this.Me };

            this.AddIn = new ThisAddIn(this.Outlook);
            object progId = "VALTETIA.OutlookAddin";
            this.Outlook.COMAddIns.Item(ref progId).Object = this.AddIn.RequestComAddInAutomationService();
            this.Ribbon = (CustomUI)this.AddIn.RequestService(typeof(IRibbonExtensibility).GUID);
            this.RibbonUI = new RibbonUI();
            this.Ribbon.OnRibbonLoad(this.RibbonUI);
            this.AddIn.ThisAddIn_Startup(this.Outlook, EventArgs.Empty);
        }

        public static OutlookHost Running
        {
            get { return running.Value; }
        }

        public CollaborationService Service { get; private set; }

        public Application Outlook { get; private set; }

        public AddressEntry Me { get; private set; }

        public ThisAddIn AddIn { get; private set; }

        public CustomUI Ribbon { get; private set; }

        public RibbonUI RibbonUI { get; private set; }
    }

    /// <summary>A ribbon control on an item window or selection, as Office passes it.</summary>
    public class RibbonControl : IRibbonControl
    {
        public RibbonControl(object context, string tag = null)
        {
            this.Context = context;
            this.Tag = tag;
        }

        public object Context { get; private set; }

        public string Tag { get; private set; }
    }

    public class RibbonUI : IRibbonUI
    {
        public int Invalidations { get; private set; }

        public void Invalidate()
        {
            this.Invalidations++;
        }
    }
}
