using System.Linq;
using System.Net.NetworkInformation;

namespace VALTETIA.Common
{
    public static class IP_GlobalProperties
    {
        /// <summary>
        /// The first port from begin to end that no TCP listener holds. When all are taken the
        /// range start is kept.
        /// </summary>
        public static int FindNextHttpAvailablePortInRange(int begin, int end)
        {
            var used = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Select(endPoint => endPoint.Port).ToList();
            for (var port = begin; port <= end; port++)
            {
                if (!used.Contains(port))
                {
                    return port;
                }
            }

            return begin;
        }
    }
}
