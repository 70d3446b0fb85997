using System;
using System.Reflection;
using Microsoft.Office.Interop.SmartTag;
using VALTETIA.OfficeAddinCommon;
using VALTETIA.Logging;
using System.Diagnostics;
using Galdevia.Collaboration.ClientProxy;
using log4net;
using Galdevia.Collaboration.CustomMatching;
using VALTETIA;

namespace VALTETIA.OfficeSmartTag
{
    #region SmartTagCalledParty class

    public class SmartTagCalledParty
    {
        #region Private members
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private string applicationName = string.Empty;
        private VALTETIA.OfficeAddinCommon.CalledParty calledParty;

        //
        // We need to reference the proxy from the addin assembly because
        // the smarttag dll cannot exist in the GAC.
        //
        private const string ProxyAssembly = @"VALTETIA.OutlookAddinProxy";
        private const string ProxyClass = @"VALTETIA.OutlookAddinProxy.OutlookAddin";
        private VALTETIA.OfficeAddinCommon.IAddInUtilities addIn;
        private string name = string.Empty;

        private string number = string.Empty;
        #endregion

        /// <summary>
        /// Constructor which accepts the name of the application instantiating this class.
        /// </summary>
        /// <param name="appName"></param>
        public SmartTagCalledParty(string appName)
        {
            applicationName = appName;
        }

        #region Utility properties
        static string ProcessName
        {
            get
            {
                // This returns an empty string when the process cannot be read, so the comparisons
                // that use it are false.
                string processName = string.Empty;
                try
                {
                    processName = Process.GetCurrentProcess().ProcessName;
                }
                catch (Exception ex)
                {
                    logger.Error("Error getting Process name.", ex);
                }
                return processName;
            }
        }

        private bool RunningInOutlook
        {
            get
            {
                // This is true if the caller passed the Outlook application name or if the current
                // process is OUTLOOK.
                return (applicationName == VALTETIA.OfficeSmartTag.Constants.OutlookApplication
                       || ProcessName == VALTETIA.OfficeSmartTag.Constants.OutlookAssembly);
            }
        }

        private bool RunningInternetExplorer
        {
            get
            {
                return (applicationName == VALTETIA.OfficeSmartTag.Constants.InternetExplorerApplication
                        || ProcessName == VALTETIA.OfficeSmartTag.Constants.IexploreAssembly);
            }
        }

        private static bool OutlookRunning
        {
            get
            {
                bool ret = false;
                // This scans every process on the machine on each access and stops at the first
                // OUTLOOK match.
                Process[] p = Process.GetProcesses();
                foreach (Process pr in p)
                {
                    if (pr.ProcessName == VALTETIA.OfficeSmartTag.Constants.OutlookAssembly)
                    {
                        ret = true;
                        break;
                    }
                }
                return (ret);
            }
        }

        //
        // This is checked to see whether we should use the addin to get the
        // called party data.
        // We won't have an addin if we were not able to create the proxy.
        //
        private VALTETIA.OfficeAddinCommon.IAddInUtilities AddIn
        {
            get
            {
                // The proxy is created lazily on first use. If creation fails, addIn stays null,
                // so the next access tries again and logs again.
                if (addIn == null)
                {
                    try
                    {
                        //
                        // Take this asseblies strongname and change the name to the addin proxy in order to correctly
                        // detect the version and public key.  Note that the addin proxy will always have identical version
                        // information to the addin itself
                        //
                        Assembly thisAssemblyStrongName = Assembly.GetExecutingAssembly();
                        // Only the simple name is changed on this clone. The version and public
                        // key come from this assembly, so Assembly.Load binds to the proxy built
                        // alongside it.
                        AssemblyName addinAssemblyStrongName = (AssemblyName)thisAssemblyStrongName.GetName().Clone();
                        logger.Debug(" AddIn - GetExecutingAssembly().GetName() strongName=[" + thisAssemblyStrongName.GetName().ToString() + "]");

                        addinAssemblyStrongName.Name = ProxyAssembly;
                        

                        if (logger.IsDebugEnabled)
                        {
                            logger.Debug("AddIn - new AssemblyName strongName.Name=[VALTETIA.OutlookAddinProxy] strongName=[" + addinAssemblyStrongName.ToString() + "]");
                        }

                        Assembly referencedAssembly = Assembly.Load(addinAssemblyStrongName);

                        if (referencedAssembly != null)
                        {
                            logger.Debug("AddIn - load new Assembly a.Name=[" + referencedAssembly.GetName().Name + "] strongName=[" + referencedAssembly.GetName() + "]");
                        }

                        Type proxyType = referencedAssembly.GetType(ProxyClass);

                        // The "as" cast leaves addIn null if the created type does not implement
                        // IAddInUtilities.
                        addIn = Activator.CreateInstance(proxyType) as VALTETIA.OfficeAddinCommon.IAddInUtilities;
                    }
                    catch (Exception ex)
                    {
                        logger.Error("Addin proxy creation failure.", ex);
                    }
                }
                return addIn;
            }
        }
        #endregion

        #region Public properties
        //
        // Public properties
        //
        
        public string Name
        {
            get
            {
                // A number takes precedence over the name. The getter returns the name only when
                // Number is null or empty.
                string ret = Number;
                if (String.IsNullOrEmpty(ret))
                {
                    ret = name;
                }
                return ret;
            }
            set
            {
                // Both fields are cleared first so that the Name getter never returns a value left
                // over from an earlier selection. Assigning Number also replaces calledParty, which
                // is then cleared.
                Number = string.Empty;
                name = string.Empty;
                calledParty = null;

                // The add-in is asked for the contacts when this code is hosted by Outlook or when
                // any Outlook process is running, even if the smart tag itself was created by
                // another application.
                if (RunningInOutlook || OutlookRunning)
                {
                    name = value;
                    calledParty = null;
                    try
                    {
                        // A null AddIn throws here and is caught, so calledParty stays null and
                        // the contact list is left empty.
                        calledParty = AddIn.GetCalledPartyData(name);
                    }
                    catch (Exception ex)
                    {
                        logger.Error("Set Name Failure:", ex);
                    }
                }

                if (calledParty == null)
                {
                    if (RunningInternetExplorer)
                    {
                        Number = value;
                    }
                }
            }
        }

        
        //
        // Called to set the Number property.  Should validate the number using the
        // CalledParty class.
        //
        public string Number
        {
            get
            {
                return number;
            }
            set
            {
                number = value;
                // name is cleared so that the Name getter returns this number.
                name = string.Empty;

                // Each assignment replaces any earlier party with a new one that holds this single
                // number.
                calledParty = new CalledParty();
                calledParty.AddNumber(number, true);
            }
        }

        public ContactNumber this[int pos]
        {
            get
            {
                ContactNumber contact = null;
                // This returns null when there is no party or when pos is past the last contact.
                if (calledParty != null && pos < calledParty.Contacts.Count)
                {
                    contact = calledParty.Contacts[pos];
                }

                return contact;
            }
        }

        public bool HasContacts
        {
            get
            {
                return (calledParty != null && calledParty.Contacts.Count > 0);
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Platform neutral call method.  Called by smart tags logic to make the call
        /// based on the selection index
        /// </summary>
        /// <param name="idx"></param>
        public void MakeCall(int idx)
        {
            // Any failure, such as an index outside the contact list, is logged and not rethrown
            // to the smart tag host.
            try
            {
                if (calledParty != null)
                {
                    if (calledParty.Contacts[idx] != null)
                    {
                        Proxy.MakeCall(calledParty.Contacts[idx].Uri);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("Make Call Failure:", ex);
            }
        }
        #endregion
    }
    #endregion

    internal static class Constants
    {
        /// <summary>
        /// Calling smart tag
        /// </summary>
        internal const int VerbId = 1;
        internal const int VerbIds = 1;

        /// <summary>
        /// Actions smart tag for personally owned number
        /// </summary>
        internal const int PersonaVerbIdBase = 10;
        internal const int PersonaVerbIds = 13;
        /// <summary>
        /// This is PersonaVerbIdBase + 1. The range 11..23 covers the 13 persona verbs (10 + 13 =
        /// 23).
        /// </summary>
        internal const int MinimumPersonaVerbId = 11;
        internal const int MaximumPersonaVerbId = 23;

        internal const string PersonaSmartTagName = @"urn:schemas-microsoft-com:office:smarttags#PersonName";
        internal const string CollaborationSmartTagName = @"urn:schemas-galdevia-com:ace:valtetia#smarttag";
        internal const string CallElement = @"VALTETIA.OfficeSmartTag.CallElement";

        internal const string OutlookApplication = "Microsoft Office Outlook";
        internal const string OutlookAssembly = "OUTLOOK";

        internal const string InternetExplorerApplication = "InternetExplorer.Application";
        internal const string IexploreAssembly = "iexplore";

    }
}
