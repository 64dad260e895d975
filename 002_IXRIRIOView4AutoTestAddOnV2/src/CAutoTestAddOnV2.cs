/*
 * Exposes one window to the host; the database and settings the host passes in are handed to that
 * window, and once all add-ons have started the window's completion handler runs without being
 * awaited. The menu, toolbar and list-view column lists are null.
 */
using IXRIRIO.CoreObjects;
using System.Collections.Generic;
using IXRIRIO.TV4Interfaces;
using IXRIRIO.TrovisView4Logic;
using IXRIRIO.View4.AutoTestAddOnV2Lib;

namespace IXRIRIO.View4.AutoTestAddOnV2
{
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    internal class CAutoTestAddOnV2 : ITV4AddOn
    {
        public string[] args { get; private set; }
        AutoTestAddOnV2Window m_window = new AutoTestAddOnV2Window();
        Dictionary<string, string> m_otherSettings;

        /// <summary>
        /// Each read builds a new array, but it always holds the same window instance.
        /// </summary>
        public IList<IAddOnWindow> addOnWindows => new IAddOnWindow[] { m_window };

        public IList<IAddOnMenuItem> addOnMenuItems => null;

        public IList<IAddOnToolBarItem> addOnToolBarItems => null;

        public IList<IAddOnListViewColumn> addOnListViewColumns => null;

        public void setDatabase(IBaseDatabase a_database)
        {
            m_window.setDatabase(a_database);

        }

        public void setOtherSettings(Dictionary<string, string> a_otherSettings)
        {
            m_otherSettings = a_otherSettings;
            m_window.SetOtherSetting(m_otherSettings);
        }

        public void startAddOn()
        {
        }

        public void startAddOnsCompleted()
        {
            // The returned value is discarded, so this method can return before the handler
            // finishes.
            _ = m_window.HandleStartAddOnsCompleted(null);
        }
    }
}
