using System;
using System.Collections.Generic;
using IXRIRIO.CoreObjects;
using IXRIRIO.StandardTrovis5007_TV4.Characteristics;
using IXRIRIO.StandardTrovis5007_TV4.Containers;
using IXRIRIO.StandardTrovis5007_TV4.Media;

namespace IXRIRIO.StandardTrovis5007_TV4
{
    /// <summary>
    /// Builds the model objects from the device parameters. Each method reads its fields from
    /// consecutive items starting at a_index and moves a_index past them; the order is the one of
    /// the module description (Modules/Trovis5007.xml).
    /// </summary>
    public static class CMediaFactory
    {
        /// <summary>
        /// Container: type, end shape, diameter (m), shell length (m), crown radius (m), cone
        /// angle (°), permissible height (m), permissible filling limit (% of volume).
        /// </summary>
        public static CContainer createContainerFromData(IList<ITreeItem> a_data, ref int a_index)
        {
            CContainer l_container = new CContainer((EContainerType)a_data[a_index].intValue, (EBottomShape)a_data[a_index + 1].intValue,
                a_data[a_index + 2].doubleValue, a_data[a_index + 3].doubleValue, a_data[a_index + 4].doubleValue,
                a_data[a_index + 5].doubleValue, a_data[a_index + 6].doubleValue, a_data[a_index + 7].doubleValue);
            a_index += 8;
            return l_container;
        }

        /// <summary>
        /// Characteristic: the number of grid points, then MAX_GRID_POINTS level slots (per mille
        /// of the container's height) of which the first ones are used.
        /// </summary>
        public static CCharacteristic createCharacteristicFromData(IList<ITreeItem> a_data, ref int a_index)
        {
            int l_count = Math.Min(Math.Max(a_data[a_index].intValue, 0), CTrovis5007Constants.MAX_GRID_POINTS);
            List<double> l_levels = new List<double>();
            for (int i = 1; i <= l_count; i++)
            {
                l_levels.Add(a_data[a_index + i].doubleValue);
            }
            a_index += 1 + CTrovis5007Constants.MAX_GRID_POINTS;
            return new CCharacteristic(l_levels);
        }

        /// <summary>
        /// Medium: name, unit, liquid density, gas density, norm density (kg/m³), shrink factor,
        /// differential pressure at 0 % and at 100 % (mbar).
        /// </summary>
        public static CMedium createMediumFromData(IList<ITreeItem> a_data, ref int a_index, EMediumFlags a_flags)
        {
            CMedium l_medium = new CMedium(a_data[a_index].Value, (EMediumUnit)a_data[a_index + 1].intValue, a_data[a_index + 2].doubleValue,
                a_data[a_index + 3].doubleValue, a_data[a_index + 4].doubleValue, a_data[a_index + 5].doubleValue,
                a_data[a_index + 6].doubleValue, a_data[a_index + 7].doubleValue, a_flags);
            a_index += 8;
            return l_medium;
        }

        /// <summary>
        /// Container system: nominal capacity mode, plus tap level (m), reference height (m).
        /// </summary>
        public static CContainerSystem createContainerSystemFromData(IList<ITreeItem> a_data, ref int a_index)
        {
            CContainerSystem l_system = new CContainerSystem((ENominalCapacity)a_data[a_index].intValue, a_data[a_index + 1].doubleValue,
                a_data[a_index + 2].doubleValue);
            a_index += 3;
            return l_system;
        }
    }
}
