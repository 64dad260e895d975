using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using IXRIRIO.StandardTrovis5007_TV4.Containers;
using IXRIRIO.StandardTrovis5007_TV4.Media;

namespace IXRIRIO.Trovis5007_TV4
{
	/// <summary>
	/// Converts content of table, taking into account the unit of the tank and the default
	/// filling level behavior to remove/add digits.
	/// </summary>
	internal class CFormatFillingLevelNumberConverter : IValueConverter
	{
		/// <summary>
		/// Converts the value using volumeMediumRef to calculate the number of
		/// digits to print.
		/// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
			if (value == null) return Binding.DoNothing;
            // Commas are turned into dots before parsing with the invariant culture, so "1,5"
            // becomes 1.5. Any non-numeric string throws a FormatException.
            if (value is string) { value = double.Parse(value.ToString().Replace(",", "."),CultureInfo.InvariantCulture); }

			// The thresholds on the shared static volumeMediumRef set the number of decimals for
			// every open table. Example: 150 gives "0.0", so 12.345 shows as "12.3".
			if (CFillLevelTableWindow.volumeMediumRef >= 1000.0)
				return ((double)value).ToString("0.",CultureInfo.InvariantCulture);
			else if (CFillLevelTableWindow.volumeMediumRef >= 100.0)
				return ((double)value).ToString("0.0",CultureInfo.InvariantCulture);
			else if (CFillLevelTableWindow.volumeMediumRef >= 10.0)
				return ((double)value).ToString("0.00",CultureInfo.InvariantCulture);
			return ((double)value).ToString("0.000",CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString().Replace(',', '.');
        }
    }
}
