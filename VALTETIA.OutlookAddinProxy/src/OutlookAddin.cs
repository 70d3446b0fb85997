using System;
using System.Runtime.InteropServices;
using Office = Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using VALTETIA.OfficeAddinCommon;

namespace VALTETIA.OutlookAddinProxy
{
    public class OutlookAddin: IAddInUtilities
    {
        delegate void AddinMethodDelegate(IAddInUtilities u);

        void InvokeAddinMethod(AddinMethodDelegate method)
        {
            Object ProgId = "VALTETIA.OutlookAddin";
            // Looks the add-in up by ProgId each call; Item takes the key by reference.
            Microsoft.Office.Core.COMAddIn coMAddIn = new Microsoft.Office.Interop.Outlook.Application().COMAddIns.Item(ref ProgId);
            try
            {
                if (coMAddIn != null)
                {
                    if (coMAddIn.Object != null)
                    {
                        IAddInUtilities addinUtilities = (IAddInUtilities)coMAddIn.Object;
                        try
                        {
                            method(addinUtilities);
                        }
                        finally
                        {
                            // Releases the runtime callable wrapper now rather than waiting for
                            // finalization, so the add-in object is not held alive by this proxy
                            // after the call; it runs even if the delegate throws. An add-in
                            // object reached without COM has no wrapper to release.
                            if (Marshal.IsComObject(addinUtilities))
                            {
                                Marshal.ReleaseComObject(addinUtilities);
                            }
                        }
                    }
                    coMAddIn = null;
                }
            }
            finally
            {
                // Runs whether or not the add-in was found, so released wrappers, including the
                // unreferenced Application and COMAddIns objects, are collected promptly.
                System.GC.Collect();
            }
        }

        public CalledParty GetCalledPartyData(String name)
        {
            // Stays null when the add-in or its Object is missing.
            CalledParty rc = null;

            InvokeAddinMethod((u) =>
            {
                rc = u.GetCalledPartyData(name);
            });

            return rc;
        }
    }
}
