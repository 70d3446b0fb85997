/*
 * Holds one call-log display flag. Load copies it from a CallLogSettings object, and
 * GetDebugString reports it as a tab-indented text block.
 */
namespace dorlanix.Config
{
    using System.Xml.Serialization;

    public class CallLogData
    {
        private bool showCallNameAndNumberDefault;

        public bool ShowCallNameAndNumberDefault
        {
            get { return showCallNameAndNumberDefault; }
        }

        public void Load(CallLogSettings callLog)
        {
            if (callLog != null)
            {
                // The stored value is overwritten only when the Specified flag is set. A null
                // settings object or an unset flag keeps the previous value, which is false on a
                // new instance.
                if (callLog.ShowCallNameAndNumberDefaultSpecified)
                    showCallNameAndNumberDefault = callLog.ShowCallNameAndNumberDefault;
            }
        }

        public string GetDebugString()
        {
            string str = string.Empty;
            str += string.Format("{0}\t{1}", System.Environment.NewLine, "CallLogData");
            str += string.Format("{0}\t   {1}[{2}]", System.Environment.NewLine, "ShowCallNameAndNumberDefault", this.ShowCallNameAndNumberDefault.ToString());
            return str;
        }
    }
}
