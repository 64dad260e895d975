using System.Collections.Generic;
using System.Windows;
using IXRIRIO.CoreObjects;

namespace IXRIRIO.TrovisE71Functions
{
    /// <summary>
    /// Module functions of the Trovis E71 that the module's menu entries call.
    /// </summary>
    public static class CE71Functions
    {
        /// <summary>
        /// Shows the manual level dialog for the item given first.
        /// </summary>
        public static CSimpleActionResult showManualLevelDialog(IList<ITreeItem> a_data, IApplicationInfo a_info, IList<IDelayedOperation> a_delayedOperations)
        {
            CDistrictHeatingManualLevelDialog l_dialog = new CDistrictHeatingManualLevelDialog();
            l_dialog.Title = a_info.applicationTitle;
            l_dialog.m_ctrlManualLevelDialogAssetLabel.Content = a_data[0].name + ": " + a_data[0].Value;
            l_dialog.Owner = Application.Current.MainWindow;
            l_dialog.SizeToContent = SizeToContent.WidthAndHeight;
            l_dialog.ShowDialog();
            return true;
        }
    }
}
