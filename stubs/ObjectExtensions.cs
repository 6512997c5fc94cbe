// Stand-in for the maker's ICC.MvvmLight library: only the EqualsIgnoreType extension that the
// program calls, doing its real work.
namespace ICC.MvvmLight.Utilities
{
    using System;

    /// <summary>
    /// Provides extension methods for comparing objects.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// Compares two objects, treating the same number as equal whatever its boxed numeric type.
        /// </summary>
        /// <param name="value">The object to compare; may be null.</param>
        /// <param name="other">The object to compare with; may be null.</param>
        /// <returns>Returns whether the two objects are equal.</returns>
        public static bool EqualsIgnoreType(this object value, object other)
        {
            if (IsNumber(value) && IsNumber(other))
            {
                if ((value is float) || (value is double) || (other is float) || (other is double))
                {
                    return Convert.ToDouble(value) == Convert.ToDouble(other);
                }

                return Convert.ToDecimal(value) == Convert.ToDecimal(other);
            }

            return object.Equals(value, other);
        }

        /// <summary>
        /// Gets whether the object is a boxed number.
        /// </summary>
        private static bool IsNumber(object value)
        {
            TypeCode code = Convert.GetTypeCode(value);
            return (code >= TypeCode.SByte) && (code <= TypeCode.Decimal);
        }
    }
}
