/*
 * Log writes each message to System.Diagnostics.Trace with a "logger::" prefix and ignores the
 * priority. The constructor stores nothing, so no file is written, and Dispose has nothing to
 * release.
 */
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace IXRIRIO.KTSPPSCM2 {
    public class CLogger : System.IDisposable
    {
        /// <summary>
        /// Priorities passed to Log.
        /// </summary>
        public enum KMessageAboveLevel { LevelDebug = 10 }

        private System.IO.StreamWriter w;
        private string m_strFilename;
        public CLogger(string strFilename)
        {
        }

        #region Log
        public void Log(string logMessage, int priority = 10)
        {
            System.Diagnostics.Trace.WriteLine("logger::" + logMessage);

        }
        #endregion


        #region IDisposable Members
        public void Dispose()
        {
        }

        #endregion
    }
}
