using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Diagnostics;

namespace RaltaLia.SoftwareUpdater
{
    /// <summary>
    ///     This class represents the contents of a setting file.
    /// </summary>
    public class LVSoftwareUpdaterData
    {
        /// <summary>
        /// Each constant starts with a backslash because the path is built by plain concatenation
        /// onto the application data folder.
        /// </summary>
        public const string LVAPPDATAPATH = "\\RaltaLia";
        public const string SUDATAPATH = "\\Raltalia Software Updater";
        public const string SUDATAFILENAME = "\\SoftwareUpdaterData.xml";
        // Store the setting contents in a list
        private List<string> data;

        /// <summary>
        ///     Class LVSoftwareUpdaterData constructor.
        /// </summary>
        public LVSoftwareUpdaterData()
        {
            // Instanciate the list
            this.data = new List<string>();
        }

        /// <summary>
        ///     Add a new string in the list.
        /// </summary>
        /// <param name="aData">The string to add in the list.</param>
        public void Add( string aData )
        {
            // Only add if it doesn't already exist
            if( this.data.Contains( aData ) == false )
            {
                this.data.Add( aData );
            }
        }

        /// <summary>
        ///     Gets or sets the content of the setting file, represented by a list of string.
        /// </summary>
        public List<string> Data
        {
            // The list is exposed read/write so XmlSerializer can round-trip it. Callers can also
            // change it directly, where Add's duplicate check does not apply.
            get
            {
                return this.data;
            }
            set
            {
                this.data = value;
            }
        }

        /// <summary>
        ///     Opens a setting file and loads its content in a LVSoftwareUpdaterData.
        /// </summary>
        /// <param name="path">The path of the setting file.</param>
        /// <param name="type">The type of the object which will contain the setting file.</param>
        /// <returns>Returns the  settingfile as an object.</returns>
        public static LVSoftwareUpdaterData LoadXml(string path, Type type)
        {
            // Any failure, including the file not existing yet, returns null instead of throwing.
            // type must be this class or derived from it for the cast to succeed.
            try
            {
                TextReader reader = new StreamReader(path);

                XmlSerializer serializer = new XmlSerializer(type);
                LVSoftwareUpdaterData setting = (LVSoftwareUpdaterData)serializer.Deserialize(reader);
                reader.Close();
                return setting;
            }
            catch (Exception ex)
            {
                Trace.Write("Exception loading setting file : \"" + path + "\" ->\r\n" + ex.ToString() + "\r\n");
                return null;
            }
        }

        /// <summary>
        ///     Saves a setting file.
        /// </summary>
        /// <param name="path">The path of the setting file.</param>
        /// <param name="setting">The setting object which contains the data to save.</param>
        public static void SaveXml(string path, LVSoftwareUpdaterData setting )
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // Mapping the empty prefix to an empty namespace keeps the xsi and xsd declarations
            // off the root element.
            ns.Add("", "");

            try
            {
                TextWriter writer = new StreamWriter(path);

                XmlSerializer serializer = new XmlSerializer(setting.GetType() );
                serializer.Serialize(writer, setting, ns);
                writer.Close();
            }
            catch (Exception ex)
            {
                Trace.Write("Exception saving setting file : \"" + path + "\" ->\r\n" + ex.ToString() + "\r\n");
                // Unlike LoadXml, a failed save is reported to the caller.
                throw new Exception("File not saved", ex);
            }
        }

        public static string GetXmlSettingsFilePath()
        {
            // Both folder levels are created on every call so the StreamWriter in SaveXml can
            // create the file. The result is ApplicationData\RaltaLia\Raltalia Software
            // Updater\SoftwareUpdaterData.xml.
            string settingsPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + LVSoftwareUpdaterData.LVAPPDATAPATH;

            if (!Directory.Exists(settingsPath))
            {
                Directory.CreateDirectory(settingsPath);
            }
 
            settingsPath += LVSoftwareUpdaterData.SUDATAPATH;
            if (!Directory.Exists(settingsPath))
            {
                Directory.CreateDirectory(settingsPath);
            }
            settingsPath += LVSoftwareUpdaterData.SUDATAFILENAME;
            return settingsPath;
        }
    }
}
