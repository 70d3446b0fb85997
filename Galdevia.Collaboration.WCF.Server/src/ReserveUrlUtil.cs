/*
 * Reserves and removes HTTP URL access entries for a port and path by running the system netsh
 * tool, returning true only when the command exits with code zero. Both methods first screen the
 * path with a shared character check, because the path and the group name are pasted straight into
 * the command line.
 */
using System;
using System.Security.Principal;
using VALTETIA.Common;
using log4net;

namespace Galdevia.Collaboration.WCF.Server
{
    public class ReserveUrlUtil
    {
        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public static bool Add(int port, string url)
        {
            // Localized version of "Everyone" group
            // http://technet.microsoft.com/en-us/library/cc960646.aspx
            string everyoneGroupAccount = new SecurityIdentifier("S-1-1-0").Translate(typeof(NTAccount)).ToString();

            logger.Debug("Localized version of everyone = " + everyoneGroupAccount);

            // The group name is later wrapped in double quotes, so a quote inside it would end the
            // argument early.
            if (!IsSafeUrlPath(url) || everyoneGroupAccount.IndexOf('"') >= 0)
            {
                logger.Error("Refusing to reserve url with unsupported characters.");
                return false;
            }

            ProcessUtils pi = new ProcessUtils();
            int ret = pi.RunCommand("netsh", "http add urlacl url=http://+:" + port + "/" + url + "/ user=\"" + everyoneGroupAccount + "\"");
            return (ret == 0);
        }

        public static bool Delete(int port, string url)
        {
            if (!IsSafeUrlPath(url))
            {
                logger.Error("Refusing to delete url reservation with unsupported characters.");
                return false;
            }

            ProcessUtils pi = new ProcessUtils();
            int ret = pi.RunCommand("netsh", "http delete urlacl url=http://+:" + port + "/" + url + "/");
            return (ret == 0);
        }

        private static bool IsSafeUrlPath(string url)
        {
            // A null or empty path is accepted.
            if (string.IsNullOrEmpty(url))
            {
                return true;
            }

            foreach (char c in url)
            {
                // Only letters, digits, hyphen, underscore, dot and slash pass, and
                // char.IsLetterOrDigit also accepts non-ASCII letters.
                if (!(char.IsLetterOrDigit(c) || c == '-' || c == '_' || c == '.' || c == '/'))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
