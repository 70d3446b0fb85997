using System.IO;  // ‘Exception’, ‘File’

using System.Xml.Serialization;  // ‘XmlSerializer’

using Microsoft.Win32; // 'OpenFileDialog'
using System.Windows;
using System;

namespace sydelor.Config
{
    /// <summary>
    /// Connects the file dialogs to XmlSerializer. Load and Save return without doing anything when
    /// the user cancels a dialog.
    /// </summary>
    public class ConfigDoc : IConfigDoc
    {
        #region Methods

        /// <summary>
        /// Opens the config file and deserializes it
        /// </summary>
        /// <param name="type">The type of data being desirialized</param>
        /// <param name="fileName">The filename being opened (without the extension)</param>
        /// <param name="owner">The owner window</param>
        /// <returns>The desiriialized content if successful, otherwise returns null</returns>
        public object Load(Type type, string fileName, Window owner)
        {
            // An empty path means the dialog was cancelled. In that case null is returned and
            // nothing is read.
            string newFile = OpenFile(fileName, owner);

            // Check if the file was opened
            if (!string.IsNullOrEmpty(newFile))
                return Deserialize(newFile, type);

            return null;
        }

        /// <summary>
        /// Asks the user for the location to save the file to, then serializes it
        /// </summary>
        /// <param name="type">The type of data being serialized</param>
        /// <param name="fileName">The name of the file being saved</param>
        /// <param name="owner">The owner window which is used for the save dialog (null if not used)</param>
        public void Save(object data, Type type, string fileName, Window owner)
        {
            // Get the file name for the serialization
            string newFile = SaveFile(fileName, owner);

            // Nothing is serialized when the save dialog was cancelled.
            if (!string.IsNullOrEmpty(newFile))
                Serialize(newFile, data, type);
        }

        /// <summary>
        /// Opens a file
        /// </summary>
        /// <param name="fileName">The name of the file being opened</param>
        /// <returns>A string of the file path to open. 
        /// Returns an empty string of nothing was selected</returns>
        public string OpenFile(string fileName, Window owner)
        {
            OpenFileDialog dlg = new OpenFileDialog();

            // The name has no extension, so the filter decides which files are shown.
            dlg.FileName = fileName; // Default file name
            dlg.Filter = "XML Document (*.xml)|*.xml"; // Filter files by extension

            // Display OpenFileDialog by calling ShowDialog method with owner set
            bool? result = dlg.ShowDialog(owner);

            // Return the selected file name
            if (result.HasValue == true && result.Value == true)
            {
                // FileName now holds the full path the user picked, not the default name set
                // above.
                return dlg.FileName;
            }

            return string.Empty;
        }

        /// <summary>
        /// Asks the user for the location to save the file to
        /// </summary>
        /// <returns>A string of the file path to save to. 
        /// Returns an empty string of nothing was selected</returns>
        public string SaveFile(string fileName, Window owner)
        {
            // Configure save file dialog box
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.FileName = fileName; // Default file name
            // Adds .xml when the user types a name without an extension.
            dlg.DefaultExt = ".xml"; // Default file extension
            dlg.Filter = "XML Document (*.xml)|*.xml"; // Filter files by extension

            // Show save file dialog box
            bool? result = dlg.ShowDialog(owner);

            // Process save file dialog box results
            if (result.HasValue == true && result.Value == true)
            {
                return dlg.FileName;
            }

            return string.Empty;
        }

        /// <summary>
        /// Performms the actual deserialization
        /// </summary>
        /// <param name="file">The path and filename of the file to deserialize</param>
        /// <param name="type">The type to desiriailze to</param>
        /// <returns>An object of the kind of data that was deserialized</returns>
        public object Deserialize(string file, System.Type type)
        {
            // Stays null on any failure: a missing path, a missing file, or XML that does not
            // match the type. Every exception is caught, so callers see only null.
            object objConfig = null;

            try
            {
                // These exceptions are caught just below. Their only effect is to return null.
                if(string.IsNullOrEmpty(file))
                    throw new Exception("The file was not specified.");

                // Checked before the serializer is built, so a missing file never opens a reader.
                if (!File.Exists(file))
                    throw new Exception("The file could not be found");

                // Create a new XML serializer for our data type
                XmlSerializer serializer = new XmlSerializer(type);

                // Create a stream, because the XML serializer can only read from streams
                TextReader reader = new StreamReader(file);

                // Deserialize using the XML serializer
                objConfig = serializer.Deserialize(reader);

                // Close the stream
                reader.Close();
            }
            catch (Exception)
            {

            }

            return objConfig;
        }

        /// <summary>
        /// Performms the actual serialization
        /// </summary>
        /// <param name="file">The path and filename of the file to serialize</param>
        /// <param name="data">The data to save</param>
        /// <param name="type">The type to serializer to</param>
        public void Serialize(string file, object data, System.Type type)
        {
            // Every exception is caught and reported to the user in a message box.
            try
            {
                // Create a new XML serializer for our data type
                XmlSerializer serializer = new XmlSerializer(type);

                // Create a stream, because the XML serializer can only write to streams
                TextWriter writer = new StreamWriter(file);

                // Serialize using the XML serializer
                serializer.Serialize(writer, data);

                // Close the stream
                writer.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("The file could not be saved: " + ex.Message);
            }
        }

        #endregion
    }
}
