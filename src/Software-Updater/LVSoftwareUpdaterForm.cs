/*
 * Dialog that tells the user about an available update, or that none exists, with a link to the
 * download path and a checkbox that stops later notices. CheckForUpdate creates it with the path
 * and the current ignore state and shows it modally. On closing, the checkbox sets DialogResult to
 * Ignore or OK, which the caller reads to update its ignore list.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using RaltaLia.App;

namespace RaltaLia.SoftwareUpdater
{
    public partial class LVSoftwareUpdaterForm : LocalizableForm
    {
        private string linkPath;
        private bool doNotTranslate;
        public LVSoftwareUpdaterForm()
        {
            InitializeComponent();
        }
        public LVSoftwareUpdaterForm( string path, bool checkboxValue)
        {
            InitializeComponent();
            this.linkPath = path;
            this.checkBoxNotify.Checked = checkboxValue;
        }
        private void linkLabelUpdater_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenBrowser(this.linkPath);
        }
        public void NoUpdate()
        {
            this.Text = RaltaLia.SoftwareUpdater.Ressources.Translation.Strings.TitleNoUpdate;
            this.labelUpdater.Text = RaltaLia.SoftwareUpdater.Ressources.Translation.Strings.labelUpdaterNoUpdate;
            this.linkLabelUpdater.Hide();
            this.checkBoxNotify.Text = RaltaLia.SoftwareUpdater.Ressources.Translation.Strings.checkBoxNotifyNoUpdate;
            // When this flag is set, Translate skips base.Translate, which leaves the no-update
            // texts as they were set here.
            this.doNotTranslate = true;
        }
        public override void Translate()
        {
            if (this.doNotTranslate == false)
            {
                base.Translate();
            }
        }

        /// <summary>
        /// Open new window in the default browser
        /// </summary>
        /// <param name="url">New windows URL</param>
        public static void OpenBrowser(string url)
        {
            try
            {
                Uri uri;
                // Only absolute http or https addresses are opened, and anything else returns
                // silently.
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri) ||
                    (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                {
                    return;
                }
                Microsoft.Win32.RegistryKey key =
                      Microsoft.Win32.Registry.ClassesRoot;
                key = key.OpenSubKey("HTTP\\shell\\open\\command");
                string browser = key.GetValue("").ToString();
                if (browser.Length > 1)
                {
                    if (browser[0] == '\"')
                    {
                        // When the registry command begins with a quote, the executable path is
                        // the text between the first pair of quotes. For example, "\"C:\\b.exe\"
                        // \"%1\"" gives C:\b.exe; otherwise the path is the text up to the first
                        // space.
                        browser = browser.Split('\"')[1];
                    }
                    else
                    {
                        browser = browser.Split(' ')[0];
                    }
                }
                // The URI is passed in quotes as a single argument. A missing registry key or a
                // failed launch throws, and the empty catch swallows it.
                System.Diagnostics.Process.Start(browser, "\"" + uri.AbsoluteUri + "\"");
            }
            catch { }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// This handler runs for the OK button and for any other close, so the checkbox always
        /// decides the result.
        /// </summary>
        private void LVSoftwareUpdaterForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.checkBoxNotify.Checked == true)
            {
                this.DialogResult = DialogResult.Ignore;
            }
            else
            {
                this.DialogResult = DialogResult.OK;
            }
        }
    }
}
