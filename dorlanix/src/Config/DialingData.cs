/*
 * Holds an optional dialing-rules setting read from a DialingSettings object, and formats it as
 * text for debug logs.
 */
using System;
using dorlanix.Log;

namespace dorlanix.Config
{
    public class DialingData
    {
        public int? EnableDialingRules
        {
            get { return this.enableDialingRules; }
        }

        /// <summary>
        /// The value is reset to null first, so a reload with a null or unspecified input never
        /// keeps an earlier value. The value is copied only when its Specified flag is set.
        /// </summary>
        public void Load(DialingSettings dialing)
        {
            // set default
            this.enableDialingRules = null;

            // load
            if (dialing != null) 
            {
                if (dialing.EnableDialingRulesSpecified)
                {
                    this.enableDialingRules = dialing.EnableDialingRules;
                }
            }
        }

        #region Debug

        public string GetDebugString()
        { 
            string data = string.Empty; 
            data += string.Format("{0}\t{1}", Environment.NewLine, "DialingData"); 
            // An empty nullable prints as an empty string, so a missing value reads
            // "EnableDialingRules[]" and 1 reads "EnableDialingRules[1]".
            data += string.Format("{0}\t   {1}[{2}]", Environment.NewLine, "EnableDialingRules", EnableDialingRules.ToString()); 
            return data; 
        }
        #endregion

        #region Private declarations

        private int? enableDialingRules = null;
        #endregion
    }
}
