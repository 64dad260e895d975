using System;
using System.Windows;
using System.Windows.Controls;

namespace IXRIRIO.SdcBaseGUI
{
    /// <summary>
    /// Layout of the small connection dialogs: one labelled control a row, then OK and Cancel.
    /// </summary>
    internal static class CDialogLayout
    {
        /// <summary>
        /// A row of a label and its control.
        /// </summary>
        public static UIElement row(string a_strLabel, FrameworkElement a_control)
        {
            StackPanel l_row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 2, 0, 2) };
            l_row.Children.Add(new Label { Content = a_strLabel, Width = 170 });
            a_control.Width = 200;
            a_control.VerticalAlignment = VerticalAlignment.Center;
            l_row.Children.Add(a_control);
            return l_row;
        }

        /// <summary>
        /// Sets the window's title and content: the rows, then OK (calls a_onOK, which sets the
        /// dialog result) and Cancel (closes the dialog with result false).
        /// </summary>
        public static void setContent(Window a_window, string a_strTitle, string a_strCancel, Action a_onOK, params UIElement[] a_rows)
        {
            a_window.Title = a_strTitle;
            a_window.SizeToContent = SizeToContent.WidthAndHeight;
            a_window.ResizeMode = ResizeMode.NoResize;
            a_window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            StackPanel l_panel = new StackPanel { Margin = new Thickness(10) };
            foreach (UIElement l_row in a_rows)
            {
                l_panel.Children.Add(l_row);
            }
            Button l_ok = new Button { Content = "OK", IsDefault = true, Width = 80, Margin = new Thickness(0, 8, 8, 0) };
            l_ok.Click += (s, e) => a_onOK();
            Button l_cancel = new Button { Content = a_strCancel, IsCancel = true, Width = 80, Margin = new Thickness(0, 8, 0, 0) };
            StackPanel l_buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            l_buttons.Children.Add(l_ok);
            l_buttons.Children.Add(l_cancel);
            l_panel.Children.Add(l_buttons);
            a_window.Content = l_panel;
        }
    }
}
