using System.Collections.Generic;
using IXRIRIO.CoreObjects;

namespace IXRIRIO.TrovisView4Logic
{
    /// <summary>
    /// The communication protocol of a module: its library, its GUI plug-in and parameters.
    /// </summary>
    public class CSdcProtocolTable : ISdcProtocolTable
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CSdcProtocolTable(string a_strLibrary, string a_strGuiTypeName)
        {
            library = a_strLibrary;
            guiTypeName = a_strGuiTypeName;
            communicationParameters = new Dictionary<string, string>();
        }

        /// <summary>
        /// Name of the protocol library.
        /// </summary>
        public string library { get; private set; }

        /// <summary>
        /// "Namespace.Class, Assembly" of the protocol GUI plug-in.
        /// </summary>
        public string guiTypeName { get; private set; }

        /// <summary>
        /// Communication parameters handed to the plug-in.
        /// </summary>
        public Dictionary<string, string> communicationParameters { get; private set; }
    }
}
