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

        /// <summary>
        /// Smallest size (a Size) the page needs in a printout; a zero size adds nothing to it.
        /// </summary>
        object getMinPrintSize();

        /// <summary>
        /// Draws the page for a printout into a_graphics (a DrawingContext) within a_rect (a Rect).
        /// </summary>
        void print(object a_graphics, object a_rect);
    }
}
