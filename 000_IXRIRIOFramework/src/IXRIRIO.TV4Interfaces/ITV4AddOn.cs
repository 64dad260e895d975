using System.Collections.Generic;
using IXRIRIO.CoreObjects;

namespace IXRIRIO.TV4Interfaces
{
    /// <summary>
    /// An add-on of the program: it gets the database and the settings, is started, and offers
    /// windows, menu items, toolbar items and list columns (null for none).
    /// </summary>
    public interface ITV4AddOn
    {
        string[] args { get; }

        IList<IAddOnWindow> addOnWindows { get; }

        IList<IAddOnMenuItem> addOnMenuItems { get; }

        IList<IAddOnToolBarItem> addOnToolBarItems { get; }

        IList<IAddOnListViewColumn> addOnListViewColumns { get; }

        /// <summary>
        /// Hands the current database to the add-on, at start and after each new or loaded file.
        /// </summary>
        void setDatabase(IBaseDatabase a_database);

        /// <summary>
        /// Hands the add-on's settings to it.
        /// </summary>
        void setOtherSettings(Dictionary<string, string> a_otherSettings);

        /// <summary>
        /// Starts the add-on.
        /// </summary>
        void startAddOn();

        /// <summary>
        /// Called once every add-on has started.
        /// </summary>
        void startAddOnsCompleted();
    }
}
