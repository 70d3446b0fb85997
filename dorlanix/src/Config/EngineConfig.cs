/*
 * Loads engine settings from the XML file h323DTMFConfig.xml and exposes them as named parameters.
 * The first read of EngineData runs Initialize under a lock, and later reads return the cached
 * object. Initialize tries the data folder and then the installation folder through Deserialize. A
 * copy that parses from the installation folder replaces the data-folder one, and an empty
 * parameter array is used when neither yields data. GetParameter looks up a parameter by exact
 * name and converts its value to the caller's type.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

using dorlanix.Log;

namespace dorlanix.Config
{
    class EngineConfig
    {
        private const string h323DTMFConfig = "h323DTMFConfig.xml";
        private static EngineConfiguration engineData;

        public const string H323DtmfStartDelay = "H323DTMFStartDelay";

        public static EngineConfiguration EngineData
        {
            get
            {
                // Only a null cache triggers loading, so the files are read once per process
                // unless loading leaves it null.
                if (engineData == null)
                {
                    lock (lockObject)
                    {
                        Initialize();
                    }
                }

                return engineData;
            }
        }

        private static void Initialize()
        {
            string dataFolder = Utility.GetDataPath();
            string instFolder = Utility.GetInstallationPath();

            DorlaNixLogger.LoggerInstance.LogDebug("Loading Engine config data.");
            engineData = Deserialize<EngineConfiguration>(dataFolder, h323DTMFConfig);
            // The data-folder copy survives only when the installation copy is absent or fails to
            // parse.
            EngineConfiguration instEngineData = Deserialize<EngineConfiguration>(instFolder, h323DTMFConfig);
            if (instEngineData != null)
            {
                engineData = instEngineData;
            }

            if (engineData == null)
            {
                engineData = new EngineConfiguration() { parameter = new ConfigDataParam[0] };
            }
        }

        /// <summary>
        /// Returns null when the file does not exist or when reading or parsing throws; the
        /// exception is logged, not rethrown. DTDs are ignored and no resolver is set, so external
        /// references in the file are not fetched.
        /// </summary>
        private static T Deserialize<T>(string path, String fileName) where T : class
        {
            T ret = null;
            string fullPath = Path.Combine(path, fileName);
            try
            {
                if (File.Exists(fullPath))
                {
                    XmlSerializer ctgSerializer = new XmlSerializer(typeof(T));
                    using (System.IO.TextReader reader = new StreamReader(fullPath))
                    using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                    {
                        ret = (T)ctgSerializer.Deserialize(xmlReader);
                        reader.Close();
                    }
                }
            }
            catch (Exception e)
            {
                DorlaNixLogger.LoggerInstance.LogException(e);
            }
            return ret;
        }

        /// <summary>
        /// Returns true only when a parameter with exactly this name exists and its value converts,
        /// taking the first match if names repeat. Otherwise value is left as passed in. For
        /// example, with int delay and a stored value of the string "200",
        /// GetParameter(H323DtmfStartDelay, ref delay) sets delay to 200. A value of "abc" returns
        /// false and leaves delay unchanged.
        /// </summary>
        public static bool GetParameter<T>(string paramName, ref T value)
        {
            var param = EngineData.parameter.FirstOrDefault(p => p.name == paramName);
            if (param != null)
            {
                try
                {
                    value = (T)Convert.ChangeType(param.value, typeof(T));
                    return true;
                }
                catch (Exception)
                {

                }
            }

            return false;
        }

        private static readonly object lockObject = new object();
    }
}
