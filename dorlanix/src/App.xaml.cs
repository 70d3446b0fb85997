using System;
using System.Windows;
using dorlanix.Log;
using MelvaTo;
using dorlanix.Config;
using System.Threading;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using Unity;
using Unity.Lifetime;
using dorlanix.Info.Presence;
using dorlanix.Info.Contacts;
using Galdevia.UCA.SparkManager;
using dorlanix.Info.Services;
using dorlanix.ViewModel;
using CommonServiceLocator;
using System.Globalization;
using System.IO.Pipes;
using Galdevia.UCA.URIHandler;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region App Startup

        [STAThread]
        public static void Main(String[] args)
        {
            
            // Create a List of the args so LINQ can be used to evaluate the args
            IList<String> argsList = new List<String>(args);
            
            // Check if another instance of ONEXC is already running
            if(IsOnlyInstance() == false)    // Another instance of the application is running 
            {
                // Send the args to the other instance of ONEXC (just in case this is a URI)
                SendArgsToOtherProcess(argsList);

                // Check if any of the arguments are URI arguments
                // No need to block access to UI till login has been done, since this instance will close anyways.
                foreach(String arg in args)
                {
                    // Only a recognised URI argument ends this copy here. Other arguments fall
                    // through to startup, where CheckForSingleInstance notifies the running copy
                    // and shuts this one down.
                    if(URIHandler.IsHandledURI(arg))
                        return;     // got a URI argument and will send it to the existing ONEXC instance                
                }
            }

            // InitializeComponent wires the Startup, Exit and SessionEnding handlers and
            // StartupUri from App.xaml, so it must come before Run.
            App app = new App();
            app.InitializeComponent();
            app.Run();
        }

        public App()
        {
            // User settings must be loaded before the culture line below reads CultureName from
            // them.
            UserConfigManager.Initialize();
            // This runs before InitializeComponent, so resources loaded afterwards see this UI
            // culture.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(UserConfigManager.AppData.CultureName);

            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            DispatcherUnhandledException += App_DispatcherUnhandledException;
        }

        /// <summary>
        /// Handled is left false, so the exception still ends the app and also reaches the
        /// AppDomain handler.
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            CrashDumpCollector.CreateStackTraceFile(Utility.GetLogPath(), e.Exception);
        }
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception, so this can pass null.
            WriteCrashDumpFile(e.ExceptionObject as Exception);
        }
        /// <summary>
        /// Executes when an unhandled exception has happened on the app domain
        /// also handles generation of minidump as well as stacktrace files
        /// </summary>
        /// <param name="exception">Exception thrown out that caused the app to crash</param>
        private static void WriteCrashDumpFile(Exception exception)
        {
            // Each artifact has its own try block so a failed minidump does not prevent the stack
            // trace file.
            try
            {
                CrashDumpCollector.CreateMiniDump(Path.Combine(Utility.GetLogPath(), "dorlanix_crash_minidump.dmp"));
            }
            catch 
            {
                // ignore failure to generate minidump, just collect as much information as we can
            }
            try
            {
                CrashDumpCollector.CreateStackTraceFile(Utility.GetLogPath(), exception);
            }
            catch
            {
                // ignore failure to generate stacktrace file, just collect as much information as we can
            }
        }
        #endregion

        #region Helper Methods
        
        /// <summary>
        /// Check for another instance of this process running
        /// </summary>
        private void CheckForSingleInstance()
        {
            // Shutdown if another instance is already running.
            // Notify the other instance to wake up.
            if (IsOnlyInstance() == false)
            {
                Utility.NotifyCurrentInstance();
                App.Current.Shutdown();
            }
        }

        /// <summary>Check Is One Instance of the Process running for the user</summary>
        private static bool IsOnlyInstance()
        {
            // only one instance of a process can be running for a user
            Process currentProcess = Process.GetCurrentProcess();
            // The check is limited to processes of the current user.
            return Utility.IsOneInstanceOfProcessRunningForUser(currentProcess);
        }
        #endregion


        #region Application Events

        
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            UserConfigManager.Terminate();
            DorlaNixLogger.LoggerInstance.LogDebug("Exit");
        }
        private void Application_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            if (e.ReasonSessionEnding == ReasonSessionEnding.Shutdown 
                || e.ReasonSessionEnding == ReasonSessionEnding.Logoff)
            {
                WindowLaunchPad windowLaunchPad = WindowLaunchPad.GetInstance();
                // Shutdown the Application, otherwise it refuses to exit on OS Shutdown
                if (windowLaunchPad != null)
                {
                    windowLaunchPad.ForceShutdown();
                }
                App.Current.Shutdown();
            }
            DorlaNixLogger.LoggerInstance.LogDebug("SessionEnding");
        }
             

        /// <summary>
        /// Only the first "/restart:" argument is used. The loop breaks even if its PID does not
        /// parse. The PID is the text after the last colon, so "/restart:1234" waits on PID 1234.
        /// </summary>
        private void WaitIfRestart(String[] Args)
        {
            foreach (String arg in Args)
            {
                if (arg.StartsWith("/restart:", StringComparison.InvariantCultureIgnoreCase))
                {
                    Int32 pid = 0;
                    if (Int32.TryParse(arg.Substring(arg.LastIndexOf(":") + 1), out pid))
                    {
                        DorlaNixLogger.LoggerInstance.LogDebug("Restart Detected (PID: " + pid.ToString() + ")");
                        Process process = null;
                        try
                        {
                            process = Process.GetProcessById(pid);
                            Process currentprocess = Process.GetCurrentProcess();
                            // Comparing module names keeps a reused PID that now belongs to
                            // another program from being waited on or killed.
                            if (currentprocess.MainModule.ModuleName == process.MainModule.ModuleName)
                            {
                                DorlaNixLogger.LoggerInstance.LogDebug("Waiting for Previous Instance to Exit (PID:" + pid.ToString() + ")");
                                // Give the previous instance 5000 ms to exit on its own before it
                                // is killed.
                                if (process.WaitForExit(5000) == false)
                                {
                                    DorlaNixLogger.LoggerInstance.LogDebug("Existing Instance Did Not Exit. Killing Existing Instance (PID:" + pid.ToString() + ")");
                                    process.Kill();
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    break;
                }
            }
        }
        #endregion

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Logging is set up first so the restart handling below can log.
            InitializeLogging();
            WaitIfRestart(e.Args);
            // Check if another instance of ONEXC is already running
            // In this case app will send a message to already opened instance and app will be closed
            CheckForSingleInstance();
            InitializeContainer();
        }

        private void InitializeContainer()
        {
            IUnityContainer container = new UnityContainer();
            container.RegisterType<IEngine, APIInterface>(new ContainerControlledLifetimeManager());
            container.RegisterType<IPresenceManager, PresenceManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<IContactsManager, ContactsManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<IInteractionService, InteractionService>(new ContainerControlledLifetimeManager());
            // The container registers itself so resolved types can take IUnityContainer as a
            // dependency.
            container.RegisterInstance<IUnityContainer>(container, new ContainerControlledLifetimeManager());

            IServiceLocator locator = new UnityServiceLocator(container);
            ServiceLocator.SetLocatorProvider(() => locator);

            // FindResource throws if the "ViewModelLocator" key is absent. The resolver is set
            // here, during Startup, before the StartupUri window is created and binds to view
            // models.
            ViewModelLocator viewModelLocator = (ViewModelLocator)this.FindResource("ViewModelLocator");
            viewModelLocator.Resolver = new UnityViewModelResolver(container);
        }

        private void InitializeLogging()
        {
            try
            {
                MelvaTo.Logger<etDorlaNixLogCat>.LogFileInstance.ComponentTitle =
                    App.Current.FindResource("String_ProgramName").ToString() + " UI " +
                    Application.ResourceAssembly.GetName().Version.ToString();

                MelvaTo.Logger<etDorlaNixLogCat>.LogFileInstance.IsHeaderLogged = true;
                MelvaTo.Logger<etDorlaNixLogCat>.LogFileInstance.IsThreadIdLogged = true;
                MelvaTo.Logger<etDorlaNixLogCat>.LogFileInstance.WriteStyle = MelvaTo.etLogWriteStyle.AppendToFile;
                MelvaTo.Logger<etDorlaNixLogCat>.LogFileInstance.UseLogRolling = true;

                MelvaTo.Logger<etDorlaNixLogCat>.LogFileInstance.LogRollMaximumFiles = 3;

                MelvaTo.Logger<etDorlaNixLogCat>.LogFileInstance.BackupPath = Utility.GetLogBackupPath();
                // The setting is multiplied by 1024, so a value of 500 gives 512000.
                MelvaTo.Logger<etDorlaNixLogCat>.LogFileInstance.FileSizeLimit = UserConfigManager.Diagnostics.LogFileSize * 1024;

                MelvaTo.Logger<etDorlaNixLogCat>.LogFileInstance.IsHeaderLogged = false;
                // Enum.Parse throws on an unknown level name. The catch below then skips the
                // remaining setup, including the categories, the file path and Initialize.
                MelvaTo.LEVEL compLevels = (MelvaTo.LEVEL)Enum.Parse(typeof(MelvaTo.LEVEL), UserConfigManager.Diagnostics.LogLevel);
                MelvaTo.Logger<etDorlaNixLogCat>.LogFileInstance.LogLevel = compLevels;

                MelvaTo.Logger<etDorlaNixLogCat>.SelectedLogCategories.Clear();
                // An empty setting leaves the cleared category list empty.
                if (UserConfigManager.Diagnostics.SelectedCategories.Length > 0)
                {
                    String[] cats = UserConfigManager.Diagnostics.SelectedCategories.Split(',');
                    foreach (String cat in cats)
                    {
                        // Any name that is not an etDorlaNixLogCat value throws and aborts the rest
                        // of logger setup.
                        MelvaTo.Logger<etDorlaNixLogCat>.SelectedLogCategories.Add((etDorlaNixLogCat)Enum.Parse(typeof(etDorlaNixLogCat), cat));
                    }
                }

                MelvaTo.Logger<etDorlaNixLogCat>.LogFileInstance.FilePrefix = Application.ResourceAssembly.GetName().Name;
                MelvaTo.Logger<etDorlaNixLogCat>.LogFileInstance.FilePath = Utility.GetLogPath();

                MelvaTo.Logger<etDorlaNixLogCat>.Initialize();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception: Unable to Initialize Logger " + ex.Message);
            }
        }
        
        ///<summary>
        /// Sends args on the current command-line to other ONEXC instance
        ///</summary> 
        private static void SendArgsToOtherProcess(IList<String> argsList)
        {
            // The pipe name comes from URIHandler, so it matches the server side in the running
            // instance.
            NamedPipeClientStream clientPipeStream = new NamedPipeClientStream(".", URIHandler.URIHandlerName, PipeDirection.InOut);
            Console.Write("Attempting to connect to the other OneXC pipe");
            StreamWriter writer = new StreamWriter(clientPipeStream);
            // Connect throws TimeoutException after 10000 ms with no listener. That lands in the
            // catch below.
            try
            {
                // Connect & Send
                clientPipeStream.Connect(timeout: 10000);
                if (clientPipeStream.IsConnected)
                {
                    // AutoFlush sends each argument as it is written instead of holding it in the
                    // writer's buffer.
                    writer.AutoFlush = true;

                    foreach (String arg in argsList)
                    {                  
                        writer.WriteLine(arg);
                    }
                }
                else
                {
                    Console.Write("Failure to connect to other OneXC instance ... aborting");
                }
            }
            catch( Exception )
            {
                Console.Write("Failure to connect to other OneXC instance ... aborting");
            }
            finally            
            {
                // Closing the writer also closes the pipe stream it wraps.
                if (clientPipeStream.IsConnected)
                {
                    writer.Close();
                }
            }
        }
    }
}
