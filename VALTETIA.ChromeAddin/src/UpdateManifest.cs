/*
 * Edits the XML update manifest accs_crx_update_manifest.xml in a given directory. It sets either
 * both the CRX file URI (as the codebase) and the add-in version, or only the version. Each setter
 * loads the file, changes the attributes in place and saves it back to the same path. The CRX file
 * name depends on whether the operating system is 64-bit.
 */
using VALTETIA.MsiUtilities;
using log4net;
using System;
using System.IO;
using System.Reflection;
using System.Xml;

namespace VALTETIA.ChromeAddin
{
    public class UpdateManifest
    {
        private static readonly ILog logger =
           LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static void SetCodeBaseAndVersion(string workingDirectory, string version)
        {
            var crxUri = GetCrxUri(workingDirectory);
            XmlDocument updateManifestXmlDoc = LoadCrxFile(workingDirectory);
            // Walks fixed positions: the second top-level node, then its first child, then that
            // node's first child. A file with another layout, or one missing the attribute, throws
            // here before anything is saved.
            updateManifestXmlDoc.ChildNodes[1].ChildNodes[0].ChildNodes[0].Attributes["codebase"].InnerText = crxUri.ToString();
            updateManifestXmlDoc.ChildNodes[1].ChildNodes[0].ChildNodes[0].Attributes["version"].InnerText = version;

            logger.DebugFormat("Attempting to set the codebase to {0}, version to {1}", crxUri.ToString(), version);
            SaveCrxFile(workingDirectory, updateManifestXmlDoc);
            logger.DebugFormat("Sucesfully set the codebase to {0}, version to {1}", crxUri.ToString(), version);
        }

        public static void SetVersion(string workingDirectory, string version)
        {
            XmlDocument updateManifestXmlDoc = LoadCrxFile(workingDirectory); ;
            logger.DebugFormat("Attempting to set the manifest file version {0}", version);
            updateManifestXmlDoc.ChildNodes[1].ChildNodes[0].ChildNodes[0].Attributes["version"].InnerText = version;

            SaveCrxFile(workingDirectory, updateManifestXmlDoc);
            logger.DebugFormat("Sucesfully set the version to {0}", version);
        }
        private static XmlDocument LoadCrxFile(string workingDirectory)
        {
            var path = Path.Combine(workingDirectory, "accs_crx_update_manifest.xml");
            logger.DebugFormat("Attempting to load the manifest file {0}", path);
            XmlDocument updateManifestXmlDoc = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities that the file
            // references.
            updateManifestXmlDoc.XmlResolver = null;
            updateManifestXmlDoc.Load(path);

            logger.DebugFormat("Sucessfully loaded the manifest file {0}", path);
            return updateManifestXmlDoc;
        }
        private static void SaveCrxFile(string workingDirectory, XmlDocument updateManifestXmlDoc)
        {
            var path = Path.Combine(workingDirectory, "accs_crx_update_manifest.xml");

            logger.DebugFormat("Attempting to save the manifest file {0}", path);
            // Save overwrites the file that was loaded from this same path.
            updateManifestXmlDoc.Save(path);
            logger.DebugFormat("Sucesfully saved the manifest file {0}", path);

        }
        private static Uri GetCrxUri(string workingDirectory)
        {
            string crxFileName = string.Empty;

            // The choice follows the OS bitness, not this process's bitness, so a 32-bit installer
            // on 64-bit Windows still picks accsx64.crx.
            if (Environment.Is64BitOperatingSystem)
            {
                crxFileName = "accsx64.crx";
            }
            else
            {
                crxFileName = "accsx86.crx";
            }

            var crxPath = Path.Combine(workingDirectory, crxFileName);
            return new Uri(crxPath);
        }

        public static Uri GetUpdateManifestUri(string workingDirectory)
        {
            var path = Path.Combine(workingDirectory, "accs_crx_update_manifest.xml");
            return new Uri(path);
        }
    }
}
