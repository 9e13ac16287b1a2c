using System;
using System.IO;

namespace FMSuite.Installer
{
    /// <summary>
    /// What the setup does, the progress it reports, and the lock test it makes before starting.
    /// </summary>
    internal static class Common
    {
        internal enum Actions
        {
            Install,
            Upgrade,
            Uninstall
        }

        internal class UpdateProgressEventArgs : EventArgs
        {
            public UpdateProgressEventArgs(string stage)
            {
                Stage = stage;
            }

            public string Stage { get; }
        }

        /// <summary>
        /// A file is locked when it can't be opened for writing with no sharing.
        /// </summary>
        internal static bool IsFileLocked(FileInfo file)
        {
            try
            {
                using (file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }
            }
            catch (IOException)
            {
                return true;
            }
            return false;
        }
    }
}
