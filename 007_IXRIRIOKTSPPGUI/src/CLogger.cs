/*
 * Writes each message to the System.Diagnostics trace listeners, prefixed with "logger::"; the
 * constructor and Dispose do nothing, so no file is opened or written.
 */
using System.IO;
using System.Diagnostics;

namespace IXRIRIO.KTSPPGUI
{
    public class CLogger
    {
        private StreamWriter w = null;

        private string m_strFilename = null;

        public CLogger(string strFilename)
        {
        }

        public void Log(string logMessage)
        {
            Trace.WriteLine("logger::" + logMessage);
        }

        public void Dispose()
        {
        }
    }
}
