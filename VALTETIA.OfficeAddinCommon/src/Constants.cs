using VALTETIA.Common;

namespace VALTETIA.OfficeAddinCommon
{
    public static class Constants
    {
        public const string OutlookAddinName = "VALTETIA.OutlookAddin";
        /// <summary>
        /// Built once at type initialization, e.g. "VALTETIA.OutlookAddin.1.2" for version 1.2.
        /// </summary>
        public static readonly string OutlookAddinVersionedName = $"{OutlookAddinName}.{ApplicationData.ApplicationVersion}";
    }
}
