using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IXRIRIO.CommonWPFControls
{
    /// <summary>
    /// The files opened last, newest first, kept in the user's application data.
    /// </summary>
    public static class CRecentFileList
    {
        /// <summary>
        /// Number of files kept.
        /// </summary>
        private const int MAX_FILES = 8;

        /// <summary>
        /// the list file
        /// </summary>
        private static readonly string m_strListFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IXRIRIO", "RecentFiles.txt");

        /// <summary>
        /// The files, newest first.
        /// </summary>
        public static List<string> files
        {
            get { return File.Exists(m_strListFile) ? File.ReadAllLines(m_strListFile).Where(f => f.Length > 0).ToList() : new List<string>(); }
        }

        /// <summary>
        /// Puts an opened file at the top of the list and saves the list.
        /// </summary>
        public static void openFile(string a_strFileName)
        {
            string l_strFullName = Path.GetFullPath(a_strFileName);
            List<string> l_files = files;
            l_files.RemoveAll(f => string.Equals(f, l_strFullName, StringComparison.OrdinalIgnoreCase));
            l_files.Insert(0, l_strFullName);
            Directory.CreateDirectory(Path.GetDirectoryName(m_strListFile));
            File.WriteAllLines(m_strListFile, l_files.Take(MAX_FILES));
        }
    }
}
