using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace dorlanix
{
    /// <summary>
    /// Uses native code to generate a dump of the running app
    /// </summary>
    /// <remarks>http://msdn.microsoft.com/en-us/library/ms680360(v=VS.85).aspx</remarks>
    public class CrashDumpCollector
    {
        /// <summary>
        /// The default mini dump file name
        /// </summary>
        public const string DefaultFileName = "dorlanix_crash_minidump.dmp";

        ///<summary>
        ///The default stack trace file name
        ///</summary>
        public const string DefaultStackTraceFileName = "stacktrace.txt";

        /// <summary>
        /// The maximum number of levels to process if the exception is a nested exception
        /// </summary>
        /// <remarks>This is done as a safety net to avoid a possible (albeit remote) infinite loop</remarks>
        const int MaxNestedExceptions = 20;

        /// <summary>
        /// Different types of a mini dump file
        /// </summary>
        [Flags]
        enum MINIDUMP_TYPE
        {
            /// <summary>
            /// Include just the information necessary to capture stack traces for all existing threads in a process.
            /// </summary>
            MiniDumpNormal = 0x00000000,
            
            /// <summary>
            ///  Include the data sections from all loaded modules. This results in the inclusion of global variables, which can make the minidump file significantly larger. For more fine-grained control over which global variables are included, use MiniDumpWithIndirectlyReferencedMemory.
            /// </summary>
            MiniDumpWithDataSegs = 0x00000001,
            
            /// <summary>
            /// Include all accessible memory in the process. The raw memory data is included at the end, in the MemoryListStream. The stack and backing store memory can be included as well. Other auxiliary memory can be included. Technically, this option could create a minidump file that is as large as the VM of the target process (at least as far as the readable pages of that VM are concerned).
            /// </summary>
            MiniDumpWithFullMemory = 0x00000002,
            
            /// <summary>
            /// Include high-level information about the operating system handles that are active when the minidump is made.
            /// </summary>
            MiniDumpWithHandleData = 0x00000004,
            
            /// <summary>
            /// Stack and backing store memory filtering specified by the PMemoryCallback. Stack and backing are only included if the PMemoryCallback indicates that we should include it. Note that MemoryCallback flag inclusions are an intersection of DumpType flags and PMemoryCallback filtering.
            /// </summary>
            MiniDumpFilterMemory = 0x00000008,
            
            /// <summary>
            /// Stack and backing store memory should be scanned for pointer references to modules in the module list. If a module is referenced by stack or backing store memory, the ModuleWriteFlags member of the MINIDUMP_CALLBACK_OUTPUT structure is set to ModuleReferencedByMemory.
            /// </summary>
            MiniDumpScanMemory = 0x00000010,
            
            /// <summary>
            /// Include information from the list of modules that were recently unloaded, if this information is maintained by the operating system. By default, some operating systems maintain this information for the last three modules to be unloaded.
            /// </summary>
            MiniDumpWithUnloadedModules = 0x00000020,
            
            /// <summary>
            /// Include pages with data referenced by locals or other stack memory. This option can increase the size of the minidump file significantly.
            /// <para/>This option was first supported in dbghelp.dll version 5.2.
            /// </summary>
            MiniDumpWithIndirectlyReferencedMemory = 0x00000040,
            
            /// <summary>
            /// Filter the module paths for information, such as user names or important directories. This option may prevent the system from locating the image file and should be used only in special situations.
            /// <para/>This option was first supported in dbghelp.dll version 6.0.
            /// </summary>
            MiniDumpFilterModulePaths = 0x00000080,
            
            /// <summary>
            /// Include complete per-thread information for threads that existed during the lifespan of the process.
            /// <para/>This option was first supported in dbghelp.dll version 6.0.
            /// </summary>
            MiniDumpWithProcessThreadData = 0x00000100,
            
            /// <summary>
            /// Scan for read-write memory and include it in the dump.
            /// <para/>This option was first supported in dbghelp.dll version 6.1.
            /// </summary>
            MiniDumpWithPrivateReadWriteMemory = 0x00000200,
            
            /// <summary>
            ///  Reduce the data that is dumped by eliminating memory regions that are not essential to meet criteria specified for the dump. For example, some process environment block (PEB) information is omitted, thread environment block (TEB) information is only included for the thread that caused the exception, module lists are partial or absent, and only stack memory (including pre-reserved stack memory) is included. Restricting data in this way helps to create smaller dump files especially for use in environments with limited space or bandwidth.
            /// <para/>This option was first supported in dbghelp.dll version 6.1.
            /// <para/>To include sufficient information for basic debugger stack traces and data dumps for the faulting thread, use MiniDumpWithThreadInfo. You do not need to specify the MiniDumpWithThreadInfo constant if you specify MiniDumpWithDataSegs.
            /// </summary>
                MiniDumpWithoutOptionalData = 0x00000400,
            
            /// <summary>
            /// Include memory region information. For more information, see MINIDUMP_MEMORY_INFO_LIST.
            /// <para/>This option was first supported in dbghelp.dll version 6.1.
            /// </summary>
                MiniDumpWithFullMemoryInfo = 0x00000800,
            
            /// <summary>
            /// Include thread state information. For more information, see MINIDUMP_THREAD_INFO_LIST.
            /// <para/>This option was first supported in dbghelp.dll version 6.1.
            /// </summary>
            MiniDumpWithThreadInfo = 0x00001000,
            
            /// <summary>
            /// Include all code and code-related sections from loaded modules to capture executable content.
            /// <para/>For MiniDumpWithCodeSegs to have an effect, the module files must be
            /// accessible at the time the minidump file is written.
            /// <para/>This option was first supported in dbghelp.dll version 6.1.
            /// </summary>
            MiniDumpWithCodeSegs = 0x00002000,
            
        }

        /// <summary>
        /// Native method to generate a mini dump
        /// </summary>
        [DllImport("DbgHelp.dll")]
        static extern bool MiniDumpWriteDump(IntPtr process, Int32 processId, IntPtr file, MINIDUMP_TYPE dumpType,
            ref MiniDumpExceptionInformation exceptionInfo, IntPtr userStreamParam, IntPtr callbackParam);

        /// <summary>
        /// Native method to get the operating system id of the calling thread
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern UInt32 GetCurrentThreadId();

        /// <summary>
        /// Native type to hold exception information
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        struct MiniDumpExceptionInformation
        {
            public UInt32 ThreadId;
            public IntPtr ExceptionPointers;
            [MarshalAs(UnmanagedType.Bool)]
            public bool ClientPointers;
        }

        /// <summary>
        /// Create a mini dump with the default file name
        /// </summary>
        public static void CreateMiniDump()
        {
            CreateMiniDump(DefaultFileName);
        }

        /// <summary>
        /// Create a mini dump
        /// </summary>
        public static bool CreateMiniDump(string filePath)
        {
            // Returns false when MiniDumpWriteDump fails; a failure to open the file throws
            // instead, and FileMode.Create overwrites any earlier dump at the same path.
            bool success = false;

            using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                MiniDumpExceptionInformation dumpInfo;
                // The dump API expects the native thread id of the calling thread.
                dumpInfo.ThreadId = GetCurrentThreadId();
                dumpInfo.ClientPointers = false;
                // GetExceptionPointers yields a non-zero value only while an exception is being
                // handled on this thread; outside a catch or filter the dump carries no exception
                // record.
                dumpInfo.ExceptionPointers = Marshal.GetExceptionPointers();

                // MiniDumpNormal keeps the file small, holding only what is needed for stack
                // traces of all threads.
                MINIDUMP_TYPE type = MINIDUMP_TYPE.MiniDumpNormal;

                Process process = Process.GetCurrentProcess();

                // The raw handle stays valid only while fs is open, so the write must finish
                // inside the using block.
                success = MiniDumpWriteDump(process.Handle, process.Id, fs.SafeFileHandle.DangerousGetHandle(), type,
                    ref dumpInfo, IntPtr.Zero, IntPtr.Zero);
            }

            return success;
        }

        /// <summary>
        /// Create the stack trace file
        /// </summary>
        public static void CreateStackTraceFile(string filePath, Exception exception)
        {
            // A null exception writes nothing and leaves any earlier file unchanged.
            if (exception != null)
            {
                StringBuilder sb = new StringBuilder();
                // DateTime.Now is local time, so stamps from machines in different zones do not
                // line up.
                sb.AppendFormat("Exception: {0} at {1}", exception.GetType(), DateTime.Now);
                sb.AppendLine();
                sb.AppendLine(exception.ToString());
                sb.AppendLine("Stack trace: " + exception.StackTrace);

                // Walks at most MaxNestedExceptions (20) inner levels; after each pass exception
                // moves one level down, so InnerException always names the next unprinted level.
                for (
                    int exceptionDepth = 0; 
                    exceptionDepth < MaxNestedExceptions  && exception.InnerException  != null;
                    exception =exception.InnerException, exceptionDepth++)
                {
                    // exception.ToString above already includes inner exceptions, so each inner
                    // one appears again here with its own stack trace.
                    sb.Append("InnerException: " + exception.InnerException);
                    sb.AppendLine();
                    sb.AppendLine("Stack trace: " + exception.InnerException .StackTrace);
                }

                // The file goes to the folder filePath names, under DefaultStackTraceFileName, and is
                // overwritten each time.
                File.WriteAllText(Path.Combine(filePath, DefaultStackTraceFileName), sb.ToString());
            }
        }
    }
}
