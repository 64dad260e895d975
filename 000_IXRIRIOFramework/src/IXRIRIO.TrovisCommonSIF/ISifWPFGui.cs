using System.Windows;
using IXRIRIO.CoreObjects;

namespace IXRIRIO.TrovisCommonSIF
{
    /// <summary>
    /// What the program calls on the GUI object of a SIF directory, whatever its data core.
    /// </summary>
    public interface ISifWPFGui
    {
        /// <summary>
        /// True while the program has a device connection open.
        /// </summary>
        bool isOnlineModeActive { get; set; }

        /// <summary>
        /// The page to show for the program's application info (its database); created once.
        /// </summary>
        FrameworkElement getGuiObject(IApplicationInfo a_applicationInfo);
    }
}
