using System;
using System.Configuration.Install;

namespace VALTETIA.MsiUtilities
{
    public static class InstallMode
    {
        /// <summary>
        /// Silent means a ui level below 3 with silent_show_open_apps not true. A missing ui reads
        /// as 0, so no parameters means silent; a non-numeric ui is not silent.
        /// </summary>
        public static bool IsSilentMode(InstallContext context)
        {
            return IsSilentMode(context.Parameters["ui"], context.Parameters["silent_show_open_apps"]);
        }

        internal static bool IsSilentMode(string uiLevel, string silentShowOpenApps)
        {
            var result = false;
            try
            {
                result = Convert.ToInt32(uiLevel) < 3;
                result = result && !Convert.ToBoolean(silentShowOpenApps);
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }

            return result;
        }
    }
}
