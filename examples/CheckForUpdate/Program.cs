using System;

namespace RaltaLia.SoftwareUpdater.Examples
{
    /// <summary>
    /// A RaltaLia program's side of the updater: checks one application for a new version.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Usage: CheckForUpdate.exe APPNAME APPVERSION [FORCENOTIFY (true/false)]
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // The third argument is optional and defaults to false. bool.Parse accepts only "true"
            // or "false", in any letter case.
            bool forceNotify = args.Length > 2 && bool.Parse(args[2]);
            // Needs at least two arguments: the application name first, then its version.
            LVSoftwareUpdater.CheckForUpdate(forceNotify, args[0], args[1]);
        }
    }
}
