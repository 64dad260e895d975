using System.Windows;
using System.Windows.Controls;

namespace IXRIRIO.CommonWPFControls
{
    /// <summary>
    /// The "OK" button of a window: the default button, closes its window.
    /// </summary>
    public class COKButton : Button
    {
        /// <summary>
        /// constructor
        /// </summary>
        public COKButton()
        {
            Content = "OK";
            IsDefault = true;
            MinWidth = 75;
        }

        /// <summary>
        /// Closes the window the button is in.
        /// </summary>
        protected override void OnClick()
        {
            base.OnClick();
            Window.GetWindow(this)?.Close();
        }
    }
}
