/*
 * Reads a named public instance property or field from any object through reflection, and maps
 * values of matching types onto a proportion between a minimum and a maximum. Instances carry a
 * sort field and direction for subclasses such as BandCloudSorter to compare with.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace System.Windows.Reflection
{
    public class ArrangeSorter
    {
        public ArrangeSorter(string field, SortDirections direction)
        {
            this.SortField = field;
            this.SortDirection = direction;
        }

        public string SortField
        {
            get;
            set;
        }

        public SortDirections SortDirection
        {
            get;
            set;
        }

        /// <summary>
        /// Only a boxed double is returned as is. Integers, floats and missing values all become
        /// 0.0, with no conversion.
        /// </summary>
        public static double GetDoubleSortValue(string fieldName, object context)
        {
            object value = GetSortValue(fieldName, context);
            if (value is double)
            {
                return (double)value;
            }
            return 0.0;
        }

        /// <summary>
        /// Looks for a property first and then for a field, and returns null when neither exists. A
        /// null context throws, because GetType is called on it.
        /// </summary>
        public static object GetSortValue(string fieldName, object context)
        {
            object value = null;

            PropertyInfo pi = context.GetType().GetProperty(fieldName,
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty);
            if (pi != null)
            {
                value = pi.GetValue(context, null);
            }
            else
            {
                FieldInfo fi = context.GetType().GetField(fieldName,
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetField);
                if (fi != null)
                {
                    value = fi.GetValue(context);
                }
            }
            return value;
        }

        /// <summary>
        /// Chooses the math by the runtime type of all three arguments. Mixed or unsupported types
        /// give 0.0. For example, the ints 30, 10 and 50 give (30 - 10) / 40 = 0.5.
        /// </summary>
        public static double GetProportionalValue(object val, object min, object max)
        {
            double proportionValue = 0.0;
            if (val is DateTime && min is DateTime && max is DateTime)
            {
                proportionValue = GetProportionalDateTimeValue((DateTime)val, (DateTime)min, (DateTime)max);
            }
            else if (val is double && min is double && max is double)
            {
                proportionValue = GetProportionalDoubleValue((double)val, (double)min, (double)max);
            }
            else if (
                (val is int && min is int && max is int) ||
                (val is uint && min is uint && max is uint))
            {
                // int and uint values are widened to long, so the subtraction cannot overflow.
                proportionValue = GetProportionalLongValue(Convert.ToInt64(val), Convert.ToInt64(min), Convert.ToInt64(max));
            }
            else if (
                (val is long && min is long && max is long) ||
                (val is ulong && min is ulong && max is ulong))
            {
                proportionValue = GetProportionalDoubleValue(Convert.ToDouble(val), Convert.ToDouble(min), Convert.ToDouble(max));
            }
            return proportionValue;
        }

        private static double GetProportionalDateTimeValue(DateTime val, DateTime min, DateTime max)
        {
            // Works in ticks and accepts min and max in either order, measuring the offset from
            // the earlier of the two. The Math.Abs on the offset means a value before that start
            // still gives a positive fraction.
            double maxRange  = Math.Abs((max - min).Ticks);
            double minRange  = Math.Abs((val - (min > max ? max : min)).Ticks);
            double proportionValue = maxRange > 0 ? minRange / maxRange : 0.0;
            return proportionValue;
        }

        private static double GetProportionalDoubleValue(double val, double min, double max)
        {
            double maxRange = Math.Abs((max - min));
            // Values outside the range fall outside 0 to 1. For example, 60 between 10 and 50
            // gives 1.25.
            double proportionValue = maxRange > 0 ? (val - Math.Min(min, max)) / maxRange : 0.0;
            return proportionValue;
        }

        private static double GetProportionalIntValue(int val, int min, int max)
        {
            double maxRange = Math.Abs(max - min);
            double proportionValue = maxRange > 0 ? (val - Math.Min(min, max)) / maxRange : 0.0;
            return proportionValue;
        }

        private static double GetProportionalLongValue(long val, long min, long max)
        {
            // Dividing the long difference by a double range keeps the fraction, so no integer
            // truncation occurs.
            double maxRange = Math.Abs(max - min);
            double proportionValue = maxRange > 0 ? (val - Math.Min(min, max)) / maxRange : 0.0;
            return proportionValue;
        }
    }
}
