using System;
using System.Globalization;
using Xamarin.Forms;

namespace WELVEBEX.Converters
{
    /// <summary>
    /// A torque as the entry shows it: a plain number with up to two decimals in the given culture,
    /// and back; text that is not a number leaves the torque as it was.
    /// </summary>
    public class TorqueValueConverter : IValueConverter
    {
        public static string ParseTorqueValue(double value, CultureInfo culture)
        {
            return Math.Round(value, 2).ToString("0.##", culture);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is double torque ? ParseTorqueValue(torque, culture) : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrWhiteSpace(value as string))
                return null;
            return double.TryParse((string)value, NumberStyles.Number, culture, out double torque) ? torque : Binding.DoNothing;
        }
    }
}
