/*
 * WPF value converter that maps an EMediumUnit to its unit text by indexing
 * CTrovis5007Constants.UNITS with the enum's integer value; any other value, null included, passes
 * through unchanged, and ConvertBack is not supported.
 */
using IXRIRIO.StandardTrovis5007_TV4.Media;
using System;
using System.Windows.Data;
using IXRIRIO.StandardTrovis5007_TV4;

namespace IXRIRIO.Trovis5007_TV4.Views.Converters
{
    public class EnumToUnitConverter : IValueConverter
    {
        public Object Convert(Object a_value, Type a_targetType, Object a_parameter, System.Globalization.CultureInfo a_culture)
        {
            if (a_value is EMediumUnit mediumUnit)
            {
                return CTrovis5007Constants.UNITS[(int)mediumUnit];
            }

            return a_value;
        }

        public Object ConvertBack(Object a_value, Type a_targetType, Object a_parameter, System.Globalization.CultureInfo a_culture)
        {
            throw new NotSupportedException();
        }
    }
}
