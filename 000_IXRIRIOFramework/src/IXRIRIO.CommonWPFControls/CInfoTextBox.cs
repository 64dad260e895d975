using System.Windows.Controls;

namespace IXRIRIO.CommonWPFControls
{
    /// <summary>
    /// Text box of the company controls (search boxes of tool bars).
    /// </summary>
    public class CInfoTextBox : TextBox
    {
    }
}
