using System;

namespace IXRIRIO.StandardTrovis5007_TV4.Media
{
    /// <summary>
    /// Options of a medium read from the device parameters.
    /// </summary>
    [Flags]
    public enum EMediumFlags
    {
        NONE = 0
    }
}
