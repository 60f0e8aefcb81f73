using System.Reflection;
using System.Windows.Controls;

namespace System.Windows.Reflection
{
    /// <summary>
    /// This class is used to support the sorting of child items in the cloud
    /// </summary>
    public class ArrangeSorter
    {

        string m_SortField;

        /// <summary>
        /// Gets or sets the sort field.
        /// </summary>
        /// <value>The sort field.</value>
        public string SortField
        {
            get { return m_SortField; }
            set { m_SortField = value; }
        }

        SortDirections m_SortDirection;

        /// <summary>
        /// Gets or sets the sort direction.
        /// </summary>
        /// <value>The sort direction.</value>
        public SortDirections SortDirection
        {
            get { return m_SortDirection; }
            set { m_SortDirection = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrangeSorter"/> class.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="direction">The direction.</param>
        public ArrangeSorter(string field, SortDirections direction)
        {
            SortField = field;
            SortDirection = direction;
        }

        /// <summary>
        /// Any value that is not a double becomes 0. This includes int fields, null and a missing
        /// member, so an int property of 5 reads as 0.
        /// </summary>
        public static double GetDoubleSortValue(string fieldName, object context)
        {
            object val = GetSortValue(fieldName, context);
            if (val is double)
                return (double)val;
            else
                return 0d;
        }

        /// <summary>
        /// Looks for a public instance property first and then a public field, matching the name
        /// case-sensitively. Returns null when neither exists. The context must be non-null because
        /// GetType is called on it.
        /// </summary>
        public static object GetSortValue(string fieldName, object context)
        {
            object val = null;
            PropertyInfo pi = context.GetType().GetProperty(fieldName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
            if (pi != null)
            {
                val = pi.GetValue(context, null);
            }
            else
            {
                FieldInfo fi = context.GetType().GetField(fieldName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetField);
                if (fi != null)
                {
                    val = fi.GetValue(context);
                }
            }
            return val;
        }

        /// <summary>
        /// Gets a value representing the proportional location of the input value, relative
        /// to the minimum and maximum input values.
        /// -1 means the value falls below the range (if the sort direction is negative)
        /// 0 means the value is equal to the minimum, or falls below the range (if the sort direction is positive)
        /// 0.5 means the value falls exactly in the middle of the range
        /// 1 means the value is equal to the maximum, or falls above the range (if the sort direction is positive)
        /// 2 means the value falls above the range (if the sort direction is negative)
        /// This can be used to provide a vertical (or horizontal) position coordinate based on data constraints.
        /// </summary>
        /// <param name="val"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public static double GetProportionalValue(object val, object min, object max)
        {
            // Returns 0 when the three values are not all of one supported type, for example an
            // int value with long bounds.
            double result = 0;
            if (val is DateTime && min is DateTime && max is DateTime)
            {
                result = GetProportionalDateTimeValue((DateTime)val, (DateTime)min, (DateTime)max);
            }
            else if (val is double && min is double && max is double)
            {
                result = GetProportionalDoubleValue((double)val, (double)min, (double)max);
            }
            else if ((val is int && min is int && max is int) ||
                (val is uint && min is uint && max is uint))
            {
                result = GetProportionalDoubleValue(Convert.ToDouble(val), Convert.ToDouble(min), Convert.ToDouble(max));
            }
            else if ((val is long && min is long && max is long) ||
                (val is ulong && min is ulong && max is ulong))
            {
                result = GetProportionalDoubleValue(Convert.ToDouble(val), Convert.ToDouble(min), Convert.ToDouble(max));
            }
            return result;
        }

        private static double GetProportionalDateTimeValue(DateTime val, DateTime min, DateTime max)
        {
            // The bounds may be given in either order, and the earlier one is used as the base.
            // Because of Abs, a value before the base measures its distance from it. With a range
            // of 10 days, a value 5 days before the base gives 0.5.
            double range = Math.Abs((max - min).Ticks);
            double v = Math.Abs((val - (min > max ? max : min)).Ticks);
            // A zero range, where min equals max, gives 0 rather than dividing by zero.
            double result = range > 0 ? v / range : 0;
            return result;
        }

        private static double GetProportionalDoubleValue(double val, double min, double max)
        {
            double range = Math.Abs(max - min);
            // The result is not clamped. With min 10 and max 20, a value of 15 gives 0.5, 25 gives
            // 1.5 and 5 gives -0.5. Reversed bounds give the same results, and a zero range gives
            // 0.
            double result = range > 0 ? (val - Math.Min(min, max)) / range : 0;
            return result;
        }

        private static double GetProportionalIntValue(int val, int min, int max)
        {
            double range = Math.Abs(max - min);
            double result = range > 0 ? (val - Math.Min(min, max)) / range : 0;
            return result;
        }

        private static double GetProportionalLongValue(long val, long min, long max)
        {
            double range = Math.Abs(max - min);
            double result = range > 0 ? (val - Math.Min(min, max)) / range : 0;
            return result;
        }
    }
}
