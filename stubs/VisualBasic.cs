// Stand-in: the members of the Visual Basic runtime that the page calls and that the NuGet
// package Microsoft.VisualBasic 10.3.0 (netstandard2.0) lacks. Debian's Mono has no VB runtime.
using System;
using System.Globalization;

namespace Microsoft.VisualBasic
{
    public sealed class Information
    {
        /// <summary>True when the value is a number, or a string that reads as one (signs, thousands
        /// separators, decimals, exponents, currency symbols, &amp;H and &amp;O numbers).</summary>
        public static bool IsNumeric(object Expression)
        {
            if (Expression == null || Expression is char || Expression is DateTime)
            {
                return false;
            }
            if (Expression is IConvertible && !(Expression is string))
            {
                return Type.GetTypeCode(Expression.GetType()) >= TypeCode.Boolean;
            }
            string value = Expression as string;
            if (value == null)
            {
                return false;
            }
            value = value.Trim();
            if (value.Length > 2 && value[0] == '&')
            {
                try
                {
                    Convert.ToInt64(value.Substring(2), char.ToUpperInvariant(value[1]) == 'H' ? 16 : 8);
                    return char.ToUpperInvariant(value[1]) == 'H' || char.ToUpperInvariant(value[1]) == 'O';
                }
                catch (Exception)
                {
                    return false;
                }
            }
            double result;
            return double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out result);
        }
    }

    public sealed class DateAndTime
    {
        public static DateTime Now
        {
            get { return DateTime.Now; }
        }
    }
}

namespace Microsoft.VisualBasic.CompilerServices
{
    public sealed class Versioned
    {
        public static bool IsNumeric(object Expression)
        {
            return Information.IsNumeric(Expression);
        }
    }
}
