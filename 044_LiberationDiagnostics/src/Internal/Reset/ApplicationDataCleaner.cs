using System;
using System.IO;

namespace Liberation.Diagnostics.Internal.Reset
{
    /// <summary>
    /// Deletes the app's settings folder: the user's local one or the machine-wide one. A missing
    /// folder is fine; any other failure is thrown.
    /// </summary>
    internal class ApplicationDataCleaner
    {
        public void DeleteLocal(string appName) =>
            Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), appName));

        public void DeleteCommon(string appName) =>
            Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), appName));

        private static void Delete(string folder)
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
