using System;
using System.Collections.Generic;
using IXRIRIO.CoreObjects;
using IXRIRIO.TV4Interfaces;

namespace IXRIRIO.TrovisView4Logic
{
    /// <summary>
    /// The program's add-ons: created by type name, given the database and their settings, and
    /// started; a new database is handed on to all of them.
    /// </summary>
    public class CAddOnManager
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CAddOnManager()
        {
            addOns = new List<ITV4AddOn>();
        }

        /// <summary>
        /// The started add-ons.
        /// </summary>
        public List<ITV4AddOn> addOns { get; private set; }

        /// <summary>
        /// Creates each add-on ("Namespace.Class, Assembly", internal classes too), hands it the
        /// manager's database and the settings and starts it; once all have started, tells each of
        /// them. Each new database of the manager (new or loaded project) is handed on.
        /// </summary>
        public void startAddOns(IEnumerable<string> a_typeNames, CApplicationControlManager a_manager, Dictionary<string, string> a_otherSettings)
        {
            IBaseDatabase l_handedOn = a_manager.database;
            foreach (string l_strTypeName in a_typeNames)
            {
                ITV4AddOn l_addOn = (ITV4AddOn)Activator.CreateInstance(Type.GetType(l_strTypeName, true), true);
                l_addOn.setDatabase(l_handedOn);
                l_addOn.setOtherSettings(a_otherSettings);
                l_addOn.startAddOn();
                addOns.Add(l_addOn);
            }
            foreach (ITV4AddOn l_addOn in addOns)
            {
                l_addOn.startAddOnsCompleted();
            }
            a_manager.versionChangedEvent += (s, e) =>
            {
                if (a_manager.database != l_handedOn)
                {
                    l_handedOn = a_manager.database;
                    foreach (ITV4AddOn l_addOn in addOns)
                    {
                        l_addOn.setDatabase(l_handedOn);
                    }
                }
            };
        }
    }
}
