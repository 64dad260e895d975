using System;

namespace IXRIRIO.CoreObjects
{
    /// <summary>
    /// State flags of a tree item.
    /// </summary>
    [Flags]
    public enum TTreeItemFlags
    {
        TI_NONE = 0,
        TI_READ_ONLY = 1
    }
}
