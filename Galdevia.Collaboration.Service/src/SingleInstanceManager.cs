/*
 * Uses the Visual Basic application framework to keep the program to a single process, then starts
 * App and runs it from the startup override.
 */
using Microsoft.VisualBasic.ApplicationServices;

namespace Galdevia.Collaboration.Service
{
    public class SingleInstanceManager : WindowsFormsApplicationBase
    {
        private App app;

        public SingleInstanceManager()
        {
            IsSingleInstance = true;
            EnableVisualStyles = true;
        }

        protected override bool OnStartup(StartupEventArgs e)
        {
            bool autoDetectAgentIpaddress;

            autoDetectAgentIpaddress = false;
            app = new App();
            app.Run();
            // This is always false, so the framework's own Windows Forms startup does not continue
            // after App.Run.
            return autoDetectAgentIpaddress;
        }
    }
}
