/*
 * Builds the WPF view for the user tank database and links it to the host data core.
 * createGuiObject gets the user database service from the application info and combines it with
 * dataCore in a tanks view model. That model is set as the view's DataContext, and the view is
 * translated into the current language now and on every LanguageChanged event of dataCore. A
 * handler on the service's PropertyChanged forwards IsUserDatabaseModified to dataCore's modified
 * flag, so database edits mark the host data as changed. Printing is empty: the minimum print size
 * is zero and print draws nothing.
 */
using IXRIRIO.StandardTrovis5007_TV4;
using IXRIRIO.StandardTrovis5007_TV4.UserDatabase;
using IXRIRIO.StandardTrovisCommonSIF;
using IXRIRIO.TrovisCommonSIF;
using IXRIRIO.Trovis5007_TV4.UserDatabase.Services;
using IXRIRIO.Trovis5007_TV4.UserDatabase.ViewModels;
using IXRIRIO.Trovis5007_TV4.UserDatabase.Views;
using System.ComponentModel;
using System.Windows;

namespace IXRIRIO.Trovis5007_TV4.UserDatabase
{
    /// <summary>
    /// Summary description for CUserDatabaseTanksSIF_WPFGUI.
    /// </summary>
    public class CUserDatabaseTanksSIF_WPFGUI : CBaseSifWPFGui<CUserDatabaseTanksSIF>
	{

        /********************************************************************
        function members
        ********************************************************************/

        #region private methods
        private void UserDatabaseService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The service is the only source this handler is attached to in createGuiObject. Every
            // other property change is ignored.
            CUserDatabaseService l_userDatabaseService = (CUserDatabaseService)sender;

            if (e.PropertyName == nameof(l_userDatabaseService.IsUserDatabaseModified))
            {
                dataCore.setModifiedFlag(l_userDatabaseService.IsUserDatabaseModified);
            }
        }
        #endregion private methods

        #region public methods
        public override object getMinPrintSize()
        {
            return new Size(0, 0);
        }

        public override void print(object a_graphics, object a_Rect)
        {
        }
        #endregion public methods

        #region protected methods
        protected override FrameworkElement createGuiObject()
        {
            var l_userDatabaseService = CUserDatabaseService.GetInstance(dataCore.applicationInfo, true);
            var l_userDatabaseTanksViewModel = new CUserDatabaseTanksViewModel(l_userDatabaseService, dataCore);

            CUserDatabaseTanksView l_userDatabaseView = new CUserDatabaseTanksView
            {
                DataContext = l_userDatabaseTanksViewModel
            };

            l_userDatabaseView.Loaded += (sender, e) =>
            {
                // NaN is the automatic size in WPF, so after loading the view's height follows its
                // content.
                l_userDatabaseView.Height = double.NaN;
            };

            CMediaResources.languageResourceManager.setLanguage(dataCore.language);
            CMediaResources.languageResourceManager.translateObject(l_userDatabaseView);
            // The view is captured here and retranslated on each language change of the data core.
            dataCore.LanguageChanged += (sender, e) =>
            {
                CMediaResources.languageResourceManager.setLanguage(dataCore.language);
                CMediaResources.languageResourceManager.translateObject(l_userDatabaseView);
            };

            l_userDatabaseService.PropertyChanged += UserDatabaseService_PropertyChanged;

            // now return the GUI object
            return l_userDatabaseView;
        }
        #endregion protected methods
    }
}
