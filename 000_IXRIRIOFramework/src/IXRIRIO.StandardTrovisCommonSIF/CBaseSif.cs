using System;
using IXRIRIO.CoreObjects;

namespace IXRIRIO.StandardTrovisCommonSIF
{
    /// <summary>
    /// Base of the data cores of SIF directories. (Declaration only; issue 9 fills it.)
    /// </summary>
    public abstract class CBaseSif
    {
        public event EventHandler LanguageChanged;

        public IApplicationInfo applicationInfo { get; set; }

        public string language { get; set; }

        public void setModifiedFlag(bool a_bModified)
        {
            throw new NotImplementedException();
        }
    }
}
