/*
 * Pairs a field name with a sort direction, and offers an observable collection of such pairs so
 * that a list of sort keys can be bound to and watched for changes.
 */
using System.Collections.ObjectModel;

namespace System.Windows
{
    public class SortBinding
    {
        /// <summary>
        /// Leaves FieldName null and Direction at the enum default. The parameterless form lets
        /// XAML create instances.
        /// </summary>
        public SortBinding()
        {
        }

        public SortBinding(string fieldName, SortDirections direction)
        {
            this.FieldName = fieldName;
            this.Direction = direction;
        }

        public string  FieldName
        {
            get;
            set;
        }

        public SortDirections Direction
        {
            get;
            set;
        }
    }

    public class SortBindings : ObservableCollection<SortBinding>
    {
        public SortBindings()
        {
        }
    }
}
