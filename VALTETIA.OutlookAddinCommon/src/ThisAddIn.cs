namespace VALTETIA.OutlookAddinCommon
{
    using System;

    /// <summary>
    /// The add-in as Outlook's add-in runtime sees it (ProgId VALTETIA.OutlookAddin): created with
    /// the running Outlook, asked for its services, then told of startup and shutdown. It hands
    /// all of that to <see cref="OutlookAddinCommon"/>.
    /// </summary>
    public class ThisAddIn
    {
        private readonly OutlookAddinCommon addinCommon;

        public ThisAddIn(Microsoft.Office.Interop.Outlook.Application application)
        {
            this.Application = application;
            this.addinCommon = new OutlookAddinCommon(application, new OutlookHelper());
        }

        public Microsoft.Office.Interop.Outlook.Application Application { get; private set; }

        /// <summary>The ribbon (CustomUI) for the ribbon extensibility service, else null.</summary>
        public object RequestService(Guid serviceGuid)
        {
            return this.addinCommon.RequestService(serviceGuid);
        }

        /// <summary>The object other programs reach through the add-in's COMAddIn.Object.</summary>
        public object RequestComAddInAutomationService()
        {
            return this.addinCommon.RequestComAddInAutomationService();
        }

        public void ThisAddIn_Startup(object sender, EventArgs e)
        {
            this.addinCommon.Startup(sender, e);
        }

        public void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            this.addinCommon.Shutdown(sender, e);
        }
    }
}
