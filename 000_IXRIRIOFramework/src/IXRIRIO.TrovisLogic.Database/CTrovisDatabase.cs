using System;
using IXRIRIO.TrovisView4Logic;
using IXRIRIO.TV4Interfaces;

namespace IXRIRIO.TrovisLogic.Database
{
    /// <summary>
    /// The program's database: a module database with the program's services.
    /// </summary>
    public class CTrovisDatabase : CTV4BaseDatabase
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CTrovisDatabase(string a_strModuleFile) : base(a_strModuleFile)
        {
        }

        /// <summary>
        /// The message box provider modules ask questions through.
        /// </summary>
        public IMessageBoxProvider messageBoxProvider { get; set; }

        /// <summary>
        /// Makes a new adapter over the program's device connection.
        /// </summary>
        public Func<IEasyCommunicationAdapter> createEasyCommunicationAdapter { get; set; }

        /// <summary>
        /// "MessageBoxProvider": the message box provider; "EasyCommunicationAdapter": a new
        /// adapter, disposed by the caller.
        /// </summary>
        public override object getAdditionalValue(string a_strKey)
        {
            if (a_strKey == "MessageBoxProvider")
            {
                return messageBoxProvider;
            }
            if (a_strKey == "EasyCommunicationAdapter" && createEasyCommunicationAdapter != null)
            {
                return createEasyCommunicationAdapter();
            }
            return base.getAdditionalValue(a_strKey);
        }
    }
}
