/*
 * Checks a remote XML list of current versions against the caller's application name and version,
 * and shows an update dialog when a newer version exists or when the caller forces a notice. A
 * per-user list of ignored application names is loaded first and decides whether the check runs at
 * all. The dialog's result then adds the name to that list or removes it, and the list is saved
 * again. LVVersion supplies the comparison, parsing dotted strings into four integers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.IO;

namespace RaltaLia.SoftwareUpdater
{
    public class LVSoftwareUpdater
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Run this way, the form has no link path, so a link click reaches OpenBrowser with
            // null, which fails Uri.TryCreate and returns without starting anything.
            Application.Run(new LVSoftwareUpdaterForm());
        }

        /// <summary>
        /// Every failure in download, parsing or saving falls into the empty catch at the end, so
        /// the method returns with no dialog and no error.
        /// </summary>
        public static void CheckForUpdate(bool ForceNotify, string appName, string appVersion)
        {
            LVSoftwareUpdaterData checkboxlist = LVSoftwareUpdaterData.LoadXml(LVSoftwareUpdaterData.GetXmlSettingsFilePath(), typeof(LVSoftwareUpdaterData));
            // LoadXml returns null when the settings file is missing or unreadable, so an empty
            // ignore list is used instead.
            if (checkboxlist == null)
            {
                checkboxlist = new LVSoftwareUpdaterData();
            }
            // A name already in the ignore list is skipped unless ForceNotify is true, so an
            // ignored application makes no network request.
            if (ForceNotify == true || checkboxlist.Data.Contains(appName) == false)
            {
                LVVersion appver = new LVVersion(appVersion);
                try
                {
                    //Instantiate an XPathDocument that contains the XML document.
                    XmlReaderSettings readerSettings = new XmlReaderSettings();
                    // A document containing a DTD makes the reader throw, which ends the check
                    // through the catch below.
                    readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                    XPathDocument doc;
                    using (XmlReader reader = XmlReader.Create("https://www.vendor.example/downloads/download/LVQSoftwareCurrentVersions.xml", readerSettings))
                    {
                        doc = new XPathDocument(reader);
                    }

                    //Instantiate an XPathNavigator to select nodes.
                    XPathNavigator nav = doc.CreateNavigator();
                    //Select app/application nodes.
                    XPathNodeIterator it = nav.Select("app/application");

                    //Iterate through the results.
                    while (it.MoveNext())
                    {
                        // Only the first application node whose name matches exactly is handled,
                        // because of the break below.
                        if (appName == it.Current.SelectSingleNode("name").Value)
                        {
                            Application.EnableVisualStyles();
                            // The checkbox starts checked when this application is already being
                            // ignored, so closing unchanged keeps it ignored.
                            LVSoftwareUpdaterForm updater = new LVSoftwareUpdaterForm(it.Current.SelectSingleNode("path").Value, checkboxlist.Data.Contains(appName));

                            // This must be strictly newer: remote "2.1" parses to [2,1,0,0] and
                            // local "2.0.5" to [2,0,5,0], so the dialog shows, while equal
                            // versions show it only when forced.
                            if (new LVVersion(it.Current.SelectSingleNode("version").Value) > appver)
                            {
                                updater.ShowDialog();
                            }
                            else if (ForceNotify == true)
                            {
                                updater.NoUpdate();
                                updater.ShowDialog();
                            }
                            // When no dialog was shown, DialogResult keeps its default value of
                            // None, so the name is removed from the ignore list.
                            if (updater.DialogResult == DialogResult.Ignore)
                            {
                                checkboxlist.Add(it.Current.SelectSingleNode("name").Value);
                            }
                            else
                            {
                                checkboxlist.Data.Remove(it.Current.SelectSingleNode("name").Value);
                            }
                            // SaveXml throws on failure, and that exception lands in the empty
                            // catch below.
                            LVSoftwareUpdaterData.SaveXml(LVSoftwareUpdaterData.GetXmlSettingsFilePath(), checkboxlist);
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
    /// <summary>
    /// Class that compares version strings 
    /// </summary>
    public class LVVersion
    {
        private int[] versionList;

        /// <summary>
        /// Up to four dot-separated parts are kept, and missing parts stay 0, so "1.2" gives
        /// [1,2,0,0] and "1.2.3.4.5" gives [1,2,3,4]. A part before a dot must be numeric, or
        /// Convert.ToInt32 throws.
        /// </summary>
        public LVVersion(string version)
        {
            this.versionList = new int[4];

            for (int i = 0; i < 4; ++i)
            {
                if (version.Contains("."))
                {
                    this.versionList[i] = Convert.ToInt32(version.Substring(0, version.IndexOf(".")));
                    version = version.Remove(0, version.IndexOf(".") + 1);
                }
                else
                {
                    try
                    {
                        this.versionList[i] = Convert.ToInt32(version);
                    }
                    catch
                    {
                        // Only the last part falls back to 0 when it is not a number, so "3.beta"
                        // gives [3,0,0,0].
                        this.versionList[i] = 0;
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// The four parts are compared from left to right, and the first part that differs decides
        /// the result. Equal versions return false here and in &gt;, and true in &lt;= and &gt;=.
        /// </summary>
        public static bool operator <(LVVersion a, LVVersion b)
        {
            for (int i = 0; i < 4; ++i)
            {
                if (a.versionList[i] > b.versionList[i])
                {
                    return false;
                }
                if (a.versionList[i] < b.versionList[i])
                {
                    return true;
                }
            }
            return false;
        }
        public static bool operator >(LVVersion a, LVVersion b)
        {
            for (int i = 0; i < 4; ++i)
            {
                if (a.versionList[i] < b.versionList[i])
                {
                    return false;
                }
                if (a.versionList[i] > b.versionList[i])
                {
                    return true;
                }
            }
            return false;
        }
        public static bool operator ==(LVVersion a, LVVersion b)
        {
            for (int i = 0; i < 4; ++i)
            {
                if (a.versionList[i] != b.versionList[i])
                {
                    return false;
                }
            }
            return true;
        }
        public static bool operator !=(LVVersion a, LVVersion b)
        {
            for (int i = 0; i < 4; ++i)
            {
                if (a.versionList[i] != b.versionList[i])
                {
                    return true;
                }
            }
            return false;
        }
        public static bool operator <=(LVVersion a, LVVersion b)
        {
            for (int i = 0; i < 4; ++i)
            {
                if (a.versionList[i] > b.versionList[i])
                {
                    return false;
                }
                if (a.versionList[i] < b.versionList[i])
                {
                    return true;
                }
            }
            return true;
        }
        public static bool operator >=(LVVersion a, LVVersion b)
        {
            for (int i = 0; i < 4; ++i)
            {
                if (a.versionList[i] < b.versionList[i])
                {
                    return false;
                }
                if (a.versionList[i] > b.versionList[i])
                {
                    return true;
                }
            }
            return true;
        }
    }
}
