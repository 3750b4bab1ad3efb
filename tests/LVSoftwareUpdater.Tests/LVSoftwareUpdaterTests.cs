/*
 * Tests the updater end to end under Mono: a static constructor moves the settings folder,
 * registry and certificate trust into a per-run temporary folder, and each test then drives the
 * real dialog through Answer. Answer starts a Windows Forms timer before calling show, so its tick
 * runs inside the modal dialog's message loop, records what the dialog displays, sets the check
 * box and closes it. Serve launches the Python vendor server on a free port and routes every
 * WebRequest through it as the proxy. Dispose kills that server and deletes the settings file, so
 * no test sees another's saved choices.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace RaltaLia.SoftwareUpdater.Tests
{
    public class LVSoftwareUpdaterTests : IDisposable
    {
        private const string NewVersion = "A new version of this application is available.";
        /// <summary>
        /// A fresh GUID per run keeps runs apart, and all files the tests write stay under this
        /// folder.
        /// </summary>
        private static readonly string Temp = Path.Combine(Path.GetTempPath(), "lvsu-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Five levels up from the test binary's folder, where vendor.pem and vendor_server.py are
        /// kept.
        /// </summary>
        private static readonly string Stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs"));
        private Process server;

        static LVSoftwareUpdaterTests()
        {
            // The settings file, Mono's registry and its trust of the stand-in vendor server live in a temporary folder, never the user's.
            Directory.CreateDirectory(Path.Combine(Temp, "config"));
            // Set in the static constructor so they are in place before any test instance or
            // updater code runs.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Temp, "config"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Temp, "registry"));
            Process.Start(new ProcessStartInfo("cert-sync", "--quiet --user \"" + Path.Combine(Stubs, "vendor.pem") + "\"") { UseShellExecute = false }).WaitForExit();
        }

        public void Dispose()
        {
            if (this.server != null)
            {
                this.server.Kill();
            }
            // xUnit disposes the class after every test, so each test starts without a saved
            // settings file.
            File.Delete(LVSoftwareUpdaterData.GetXmlSettingsFilePath());
        }

        /// <summary>
        /// Runs show; when the updater dialog opens, reads its title, label, check box and link, sets the check box and closes it.
        /// Returns null when no dialog opened.
        /// </summary>
        private static string[] Answer(Action show, bool tick)
        {
            string[] seen = null;
            // A Windows Forms timer ticks on the UI thread, so it only fires while a message loop
            // runs, here the modal loop that ShowDialog starts inside show.
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    // Polls every 100 ms until the dialog is actually visible; if show never opens
                    // one, it returns, the timer is disposed and seen stays null.
                    Form form = Application.OpenForms.OfType<LVSoftwareUpdaterForm>().FirstOrDefault(f => f.Visible);
                    if (form != null)
                    {
                        // Stopped first so no further tick can read or close the dialog again
                        // while it is closing.
                        timer.Stop();
                        CheckBox box = (CheckBox)form.Controls["checkBoxNotify"];
                        // Order of the returned array: title, label text, check box text, check
                        // box state, link visibility as "True"/"False".
                        seen = new[] { form.Text, form.Controls["labelUpdater"].Text, box.Text, box.Checked.ToString(), form.Controls["linkLabelUpdater"].Visible.ToString() };
                        // Set before Close, so whatever the form does on closing sees this value;
                        // the tests that save or remove an application rely on it.
                        box.Checked = tick;
                        form.Close();
                    }
                };
                timer.Start();
                show();
            }
            return seen;
        }

        /// <summary>
        /// Starts stubs/vendor_server.py serving the given versions file, and makes it the proxy of this process.
        /// </summary>
        private void Serve(string versions)
        {
            string script = Path.Combine(Stubs, "vendor_server.py");
            string folder = Path.Combine(Temp, "vendor", "downloads", "download");
            Directory.CreateDirectory(folder);
            // The server serves Temp/vendor as its root, so this file is reachable under
            // downloads/download.
            File.WriteAllText(Path.Combine(folder, "LVQSoftwareCurrentVersions.xml"), "<app>" + versions + "</app>");
            // Port 0 makes the OS pick an unused port, which is released again for the server to
            // bind.
            int port = FreePort();
            this.server = Process.Start(new ProcessStartInfo("python3", "\"" + script + "\" " + port + " \"" + Path.Combine(Temp, "vendor") + "\"") { UseShellExecute = false });
            // Every request the updater makes goes through this proxy, so it reaches the local
            // server whatever host it names.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
            // Waits up to 100 × 100 ms, about ten seconds, for the server to accept a connection;
            // if it never does, Serve returns anyway.
            for (int i = 0; i < 100; ++i)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string Listed(string name, string version, string path)
        {
            return "<application><name>" + name + "</name><version>" + version + "</version><path>" + path + "</path></application>";
        }

        [Fact]
        public void DialogShowsItsResourcesAndAfterNoUpdateTheNoUpdateTexts()
        {
            // Main is private, so it is called through reflection with no arguments; the first
            // dialog must show the plain new-version texts, the box unticked and the link visible.
            MethodInfo main = typeof(LVSoftwareUpdater).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            string[] seen = Answer(() => main.Invoke(null, null), false);
            Assert.Equal(new[] { "RaltaLia Software Updater", NewVersion, "Do not notify me of new versions of this application", "False", "True" }, seen);

            LVSoftwareUpdaterForm form = new LVSoftwareUpdaterForm();
            form.Controls["labelUpdater"].Text = "stale";
            // The label was changed before showing; the assertion expects loading the dialog to
            // reapply the resource text.
            Assert.Equal(NewVersion, Answer(() => form.ShowDialog(), false)[1]);

            form = new LVSoftwareUpdaterForm();
            // NoUpdate switches title, label and check box to the up-to-date texts and hides the
            // link.
            form.NoUpdate();
            seen = Answer(() => form.ShowDialog(), false);
            Assert.Equal(new[] { "RaltaLia Software Updater: no update", "This application is up to date.", "Do not check this application for new versions", "False", "False" }, seen);
        }

        [Fact]
        public void NewerVersionOpensDialogAndTickedApplicationIsNotNotifiedAgain()
        {
            this.Serve(Listed("Notes", "2.1", "http://www.vendor.example/notes.zip"));

            // 2.0.9 is older than the listed 2.1, so the dialog opens; ticking the box stores
            // Notes in the settings file.
            string[] seen = Answer(() => LVSoftwareUpdater.CheckForUpdate(false, "Notes", "2.0.9"), true);
            Assert.Equal(NewVersion, seen[1]);
            Assert.Contains("<string>Notes</string>", File.ReadAllText(LVSoftwareUpdaterData.GetXmlSettingsFilePath()));

            // Same older version, but Notes is now saved, so an unforced check shows nothing.
            Assert.Null(Answer(() => LVSoftwareUpdater.CheckForUpdate(false, "Notes", "2.0.9"), false));
        }

        [Fact]
        public void ForcedCheckOfCurrentVersionShowsNoUpdateAndUntickedBoxRemovesTheApplication()
        {
            this.Serve(Listed("Notes", "2.1", "http://www.vendor.example/notes.zip"));
            LVSoftwareUpdaterData data = new LVSoftwareUpdaterData();
            data.Add("Notes");
            LVSoftwareUpdaterData.SaveXml(LVSoftwareUpdaterData.GetXmlSettingsFilePath(), data);

            // Notes is saved and the check is not forced, so even a newer listed version shows
            // nothing.
            Assert.Null(Answer(() => LVSoftwareUpdater.CheckForUpdate(false, "Notes", "2.0"), false));
            // Forcing with the listed version 2.1 shows the up-to-date dialog, its box ticked
            // because Notes is saved; closing it unticked removes Notes.
            string[] seen = Answer(() => LVSoftwareUpdater.CheckForUpdate(true, "Notes", "2.1"), false);
            Assert.Equal("This application is up to date.", seen[1]);
            Assert.Equal("True", seen[3]);
            Assert.Empty(LVSoftwareUpdaterData.LoadXml(LVSoftwareUpdaterData.GetXmlSettingsFilePath(), typeof(LVSoftwareUpdaterData)).Data);
        }

        [Fact]
        public void ServerThatDoesNotAnswerOrDoesNotListTheApplicationShowsNothing()
        {
            // Nothing listens on this port, so the request fails and no dialog opens even when
            // forced.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + FreePort());
            Assert.Null(Answer(() => LVSoftwareUpdater.CheckForUpdate(true, "Notes", "1.0"), false));

            this.Serve(Listed("Agenda", "9.0", "http://www.vendor.example/agenda.zip"));
            Assert.Null(Answer(() => LVSoftwareUpdater.CheckForUpdate(true, "Notes", "1.0"), false));
        }

        [Fact]
        public void VersionsCompareComponentByComponent()
        {
            // Components compare as numbers, not text: 2 < 10 in the second place, so 1.2.3 <
            // 1.10.
            Assert.True(new LVVersion("1.2.3") < new LVVersion("1.10"));
            Assert.True(new LVVersion("2.0") > new LVVersion("1.9.9.9"));
            Assert.False(new LVVersion("1.9.9.9") > new LVVersion("2.0"));
            Assert.False(new LVVersion("2.0") < new LVVersion("1.9.9.9"));
            // Missing trailing components count as zero, and the assertions expect a non-numeric
            // component to compare equal to its absence.
            Assert.True(new LVVersion("1.2") == new LVVersion("1.2.0.0"));
            Assert.True(new LVVersion("1.2") <= new LVVersion("1.2.0") && new LVVersion("1.2") >= new LVVersion("1.2.0"));
            Assert.False(new LVVersion("1.3") <= new LVVersion("1.2.9") || new LVVersion("1.2.9") >= new LVVersion("1.3"));
            Assert.True(new LVVersion("1.2.beta") == new LVVersion("1.2"));
            Assert.True(new LVVersion("1.2.1") != new LVVersion("1.2"));
        }

        [Fact]
        public void SettingsKeepNoDuplicatesAndLoadWhatWasSaved()
        {
            LVSoftwareUpdaterData data = new LVSoftwareUpdaterData();
            data.Add("Notes");
            data.Add("Agenda");
            data.Add("Notes");
            // Adding a name already present changes nothing, and the first-added order is kept.
            Assert.Equal(new[] { "Notes", "Agenda" }, data.Data);

            string path = Path.Combine(Temp, "settings.xml");
            LVSoftwareUpdaterData.SaveXml(path, data);
            Assert.Equal(data.Data, LVSoftwareUpdaterData.LoadXml(path, typeof(LVSoftwareUpdaterData)).Data);
            // Loading a file that does not exist yields null rather than throwing.
            Assert.Null(LVSoftwareUpdaterData.LoadXml(Path.Combine(Temp, "missing.xml"), typeof(LVSoftwareUpdaterData)));
        }

        [Fact]
        public void LinkStartsTheRegisteredBrowserWithTheDownloadPathOnlyForHttp()
        {
            string opened = Path.Combine(Temp, "opened.txt");
            string browser = Path.Combine(Temp, "browser.sh");
            // The script appends its first argument to opened.txt, one line per launch.
            File.WriteAllText(browser, "#!/bin/sh\necho \"$1\" >> " + opened + "\n");
            Process.Start("chmod", "+x " + browser).WaitForExit();
            string command = Path.Combine(Temp, "registry", "ClassesRoot", "http", "shell", "open", "command");
            Directory.CreateDirectory(command);
            // Registers the script as the open command for http in Mono's registry, with %1
            // replaced by the link target.
            File.WriteAllText(Path.Combine(command, "values.xml"), "<values><value name=\"\" type=\"string\">" + browser + " %1</value></values>");

            // OnLinkClicked is protected, so it is raised through reflection to simulate a click.
            MethodInfo click = typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (string path in new[] { "ftp://www.vendor.example/notes.zip", "http://www.vendor.example/notes.zip" })
            {
                LinkLabel link = (LinkLabel)new LVSoftwareUpdaterForm(path, false).Controls["linkLabelUpdater"];
                click.Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
            }
            for (int i = 0; i < 100 && !File.Exists(opened); ++i)
            {
                Thread.Sleep(100);
            }
            // After the first line appears, waits a further half second so a late second launch
            // would also be written before the check.
            Thread.Sleep(500);
            // Only the http link may have started the browser; the ftp one must not.
            Assert.Equal(new[] { "http://www.vendor.example/notes.zip" }, File.ReadAllLines(opened));
        }
    }
}
