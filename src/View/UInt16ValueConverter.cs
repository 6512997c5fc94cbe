namespace Network_Parameter_Utility.View
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Converts typed digits to a 16-bit unsigned number; any other text is passed on unchanged.
    /// </summary>
    public class UInt16ValueConverter : IValueConverter
    {
        /// <summary>
        /// Converts the setting value to the text shown.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToString(value, culture);
        }

        /// <summary>
        /// Converts the text typed to the setting value.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ushort number;

            if (ushort.TryParse(value as string, NumberStyles.None, culture, out number))
            {
                return number;
            }

            return value;
        }
    }
}
