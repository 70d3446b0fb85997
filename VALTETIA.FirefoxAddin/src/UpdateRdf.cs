/*
 * Rewrites the version recorded in an add-in's install.rdf. SetVersion loads the file from the
 * given directory and walks from RDF to Description to em:version. It replaces that element's text
 * and saves the document back through SaveRdfFile. ArgumentException and XmlException are logged
 * rather than thrown.
 */
using System;
using System.IO;
using System.Xml;
using log4net;

namespace VALTETIA.FirefoxAddin {
    public class UpdateRdf {
        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Matching uses qualified names, so the elements must be spelled exactly RDF, Description
        /// and em:version, and only the first of each is followed. Other exceptions, such as a
        /// missing file, escape to the caller.
        /// </summary>
        public static void SetVersion(string workingDirectory, string version)
        {
            logger.DebugFormat("Attempting to set the rdf file version {0}", version);
            try
            {
                var updateRdfXmlDoc = LoadRdfFile(workingDirectory);
                var topNodeList = updateRdfXmlDoc.ChildNodes;
                // j, k and l count sibling positions so the target can be reached again by index;
                // each counter advances only past non-matching nodes.
                var j = 0;
                var k = 0;
                var l = 0;
                foreach (XmlNode node in topNodeList)
                {
                    if (node.Name.Equals("RDF"))
                    {
                        var childNodelist = node.ChildNodes;
                        foreach (XmlNode childNode in childNodelist)
                        {
                            if (childNode.Name.Equals("Description"))
                            {
                                var descriptionList = childNode.ChildNodes;
                                foreach (XmlNode childNode1 in descriptionList)
                                {
                                    if (childNode1.Name.Equals("em:version"))
                                    {
                                        // Example: RDF at top index 1, Description as its child 0
                                        // and em:version as child 2 give
                                        // ChildNodes[1].ChildNodes[0].ChildNodes[2], which is the
                                        // same node as childNode1.
                                        updateRdfXmlDoc.ChildNodes[j].ChildNodes[k].ChildNodes[l].
                                            InnerText = version;
                                        break;
                                    }
                                    l++;
                                }
                                // Saving happens once a Description is found, even if it holds no
                                // em:version; with no RDF or Description the file is left
                                // untouched.
                                SaveRdfFile(workingDirectory, updateRdfXmlDoc);
                                break;
                            }
                            k++;
                        }
                        break;
                    }
                    j++;

                }
            }
            catch (ArgumentException aex)
            {
                logger.Error("Error Updating Rdf File.{0}", aex);
            }
            catch (XmlException exc)
            {
                logger.Error("Error Updating Rdf File.{0}", exc);
            }
            logger.DebugFormat("Sucesfully set the version to {0}", version);
        }

        private static XmlDocument LoadRdfFile(string workingDirectory)
        {
            var updateRdfXmlPath = Path.Combine(workingDirectory, "install.rdf");

            logger.DebugFormat("Attempting to load the rdf file {0}", updateRdfXmlPath);
            var updateRdfXmlDoc = new XmlDocument();
            updateRdfXmlDoc.Load(updateRdfXmlPath);
            logger.DebugFormat("Sucessfully loaded the rdf file {0}", updateRdfXmlPath);

            return updateRdfXmlDoc;
        }

        private static void SaveRdfFile(string workingDirectory, XmlDocument updateRdfXmlDoc)
        {
            var updateRdfXmlPath = Path.Combine(workingDirectory, "install.rdf");

            logger.DebugFormat("Attempting to save the rdf file {0}", updateRdfXmlPath);
            updateRdfXmlDoc.Save(updateRdfXmlPath);
            logger.DebugFormat("Sucesfully saved the rdf file {0}", updateRdfXmlPath);
        }
    }
}
