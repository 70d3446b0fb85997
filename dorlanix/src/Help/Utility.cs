/*
 * Opens a topic in an HTML Help file through the native HtmlHelpW entry in hhctrl.ocx.
 */
using System;
using System.Runtime.InteropServices;

namespace dorlanix.Help
{
    public class Utility
    {
        protected const int HH_HELP_CONTEXT = 0xF;

        [DllImport("hhctrl.ocx", EntryPoint = "HtmlHelpW", CharSet = CharSet.Unicode)]
        protected static extern Int32 HtmlHelp(Int32 caller, String file, UInt32 command, UInt32 data);

        /// <summary>
        /// The topic ID is sent with the context-help command, and the native result is returned
        /// unchanged.
        /// </summary>
        public static Int32 Open(Int32 caller, String file, UInt32 topicID)
        {
            return Utility.HtmlHelp(caller, file, HH_HELP_CONTEXT, topicID);
        }
   }
}
