using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Galdevia.Collaboration.ConferenceBridgeConfiguration;
using Microsoft.Office.Core;
using VALTETIA.OutlookAddinCommon;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookAddin
{
    /// <summary>
    /// Plays Outlook's part for the Outlook add-in (012), and no more: it starts the Outlook
    /// stand-in, loads the add-in into it as Outlook's add-in runtime does, then opens the add-in's
    /// conference bridge wizard and, over it, its access-number form, as the wizard's Add button
    /// does. The windows close after the seconds given (10 by default; 0 leaves them open).
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            int seconds = args.Length > 0 ? int.Parse(args[0]) : 10;

            // The first start of the add-in opens its first-run wizard; this example is past it.
            ConferenceDetailsConfigWizard.HasWizardRun = true;
            var outlook = new Outlook.Application { Version = "16.0.0.0" };
            var addIn = new ThisAddIn(outlook);
            object progId = "VALTETIA.OutlookAddin";
            outlook.COMAddIns.Item(ref progId).Object = addIn.RequestComAddInAutomationService();
            var ribbon = (IRibbonExtensibility)addIn.RequestService(typeof(IRibbonExtensibility).GUID);
            addIn.ThisAddIn_Startup(outlook, EventArgs.Empty);
            Console.WriteLine("Outlook {0}: add-in {1} loaded", outlook.Version, progId);
            foreach (string ribbonId in new[] { "Microsoft.Outlook.Mail.Read", "Microsoft.Outlook.Appointment", "Microsoft.Outlook.Contact", "Microsoft.Outlook.Explorer", "Microsoft.Mso.IMLayerUI" })
            {
                Console.WriteLine("  ribbon {0}: {1} characters of XML", ribbonId, ribbon.GetCustomUI(ribbonId).Length);
            }

            var numbers = new List<AccessNumber> { new AccessNumber("+442079460000", "London", true) };
            var wizard = new ConferenceBridgeConfigWizard(new ConferenceBridge("Team", "123456", numbers, "meet.example.com/team", "987654", null));
            var accessNumber = new AccessNumberForm { ConferenceBridge = new AccessNumber("+13125550100", "Chicago") };
            wizard.Shown += (s, e) =>
                {
                    accessNumber.Show(wizard);
                    Console.WriteLine("Opened \"{0}\" (bridge valid: {1}) and \"{2}\"", wizard.Text, wizard.IsValid, accessNumber.Text);
                };
            if (seconds > 0)
            {
                var timer = new Timer { Interval = seconds * 1000 };
                timer.Tick += (s, e) => wizard.Close();
                timer.Start();
            }

            Application.Run(wizard);
            addIn.ThisAddIn_Shutdown(outlook, EventArgs.Empty);
        }
    }
}
