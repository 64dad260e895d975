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
        /// database and the settings and starts it; once all have started, tells each of them.
        /// </summary>
        public void startAddOns(IEnumerable<string> a_typeNames, IBaseDatabase a_database, Dictionary<string, string> a_otherSettings)
        {
            foreach (string l_strTypeName in a_typeNames)
            {
                ITV4AddOn l_addOn = (ITV4AddOn)Activator.CreateInstance(Type.GetType(l_strTypeName, true), true);
                l_addOn.setDatabase(a_database);
                l_addOn.setOtherSettings(a_otherSettings);
                l_addOn.startAddOn();
                addOns.Add(l_addOn);
            }
            foreach (ITV4AddOn l_addOn in addOns)
            {
                l_addOn.startAddOnsCompleted();
            }
        }

        /// <summary>
        /// Hands a new database to every add-on.
        /// </summary>
        public void setDatabase(IBaseDatabase a_database)
        {
            foreach (ITV4AddOn l_addOn in addOns)
            {
                l_addOn.setDatabase(a_database);
            }
        }
    }
}
