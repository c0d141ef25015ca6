/*
 * Gives the folder holding the executing assembly and a Settings folder inside it.
 */
using System.IO;
using System.Reflection;

namespace WELVOBEX
{
    internal static class cDirectoryInformation
    {
        #region Properties

        /// <summary>
        /// Directory location of the installed executable DirectoryInformation
        /// </summary>
        public static string InstalledDirectory
        {
            get
            {
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
        }

        public static string SettingsDirectory
        {
            get
            {
                // The backslash separators and trailing backslash let callers append a file name
                // directly.
                return InstalledDirectory + "\\Settings\\";
            }
        }

        #endregion Properties
    }
}
