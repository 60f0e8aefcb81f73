using System.Collections.ObjectModel;

namespace System.Windows
{
    /// <summary>
    /// Holds a field to be sorted and direction to be sorted.
    /// </summary>
    public class SortBinding
    {
        /// <summary>
        /// Leaves FieldName null and Direction at the enum's default value.
        /// </summary>
        public SortBinding() { }

        /// <summary>
        /// No validation is done; a null or empty field name is accepted.
        /// </summary>
        public SortBinding(string fieldName, SortDirections direction)
        {
            FieldName = fieldName;
            Direction = direction;
        }
        string fieldName;
        ///<summary>
        /// The field name being sorted.
        ///</summary>
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }
        SortDirections direction;
        ///<summary>
        /// The direction of sort being applied to the field.
        ///</summary>
        public SortDirections Direction
        {
            get { return direction; }
            set { direction = value; }
        }
    }

    /// <summary>
    /// Indicates the collection of SortBindings that are being used to provide a sort order definition.
    /// </summary>
    public class SortBindings : ObservableCollection<SortBinding>
    {
        /// <summary>
        /// Adding, removing or replacing bindings raises CollectionChanged. Changing a binding's
        /// FieldName or Direction does not, since SortBinding raises no change notifications.
        /// </summary>
        public SortBindings()
            : base()
        { }
    }
}
