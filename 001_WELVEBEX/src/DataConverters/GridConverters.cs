using System;
using System.Collections;
using System.Globalization;
using WELVEBEX.Converters;
using Xamarin.Forms;

namespace WELVEBEX.DataConverters
{
    /// <summary>
    /// The converters of the crimp grid's cell templates. They only convert towards the view.
    /// </summary>
    public abstract class OneWayConverter : IValueConverter
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// True when a note, a comment or the picture list holds something.
    /// </summary>
    public class ImageCountToTextConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is ICollection list ? list.Count > 0 : !string.IsNullOrWhiteSpace(value as string);
        }
    }

    /// <summary>
    /// A date as short date over short time.
    /// </summary>
    public class DateToTextConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DateTime date ? date.ToString("d", culture) + Environment.NewLine + date.ToString("t", culture) : string.Empty;
        }
    }

    public class CrimpResultTextConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool good && good ? "PASS" : "FAIL";
        }
    }

    public class CrimpResultConverter : CrimpResultTextConverter
    {
    }

    public class TorqueConversionConverter : TorqueValueConverter
    {
    }

    public class StringToImageConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string file ? ImageSource.FromFile(file) : null;
        }
    }

    /// <summary>
    /// A zero-based index as a one-based position.
    /// </summary>
    public class IndexUpdateConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is int index ? index + 1 : value;
        }
    }

    /// <summary>
    /// CheckColor for true, UnCheckColor for false; by default the ticked row's colour.
    /// </summary>
    public class BooleanToGridBackgroundColorConverter : OneWayConverter
    {
        public Color CheckColor { get; set; } = Color.FromHex("DDEDFD");
        public Color UnCheckColor { get; set; } = Color.White;

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool check && check ? CheckColor : UnCheckColor;
        }
    }

    public class BooleanToSelectGridBackgroundColorConverter : BooleanToGridBackgroundColorConverter
    {
    }

    public class BooleanToGridFontColorConverter : BooleanToGridBackgroundColorConverter
    {
        public BooleanToGridFontColorConverter()
        {
            CheckColor = Color.Black;
            UnCheckColor = Color.FromHex("323232");
        }
    }

    public class CheckBoxToColorConverter : BooleanToGridBackgroundColorConverter
    {
        public Color UnselectedColor
        {
            get { return UnCheckColor; }
            set { UnCheckColor = value; }
        }
    }

    public class BooleanToCheckboxColorConverter : CheckBoxToColorConverter
    {
        public BooleanToCheckboxColorConverter()
        {
            CheckColor = Color.Black;
        }
    }

    /// <summary>
    /// The text colour of a crimp's result: orange for a failed crimp.
    /// </summary>
    public class CrimpResultTextToColorConverter : BooleanToGridBackgroundColorConverter
    {
        public CrimpResultTextToColorConverter()
        {
            CheckColor = Color.FromHex("323232");
            UnCheckColor = Color.FromHex("#FF6600");
        }
    }
}
