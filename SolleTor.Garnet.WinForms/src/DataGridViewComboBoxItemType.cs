namespace SolleTor.Garnet.WinForms
{
    /// <summary>
    /// Defines the types of items that can be in a ComboBox
    /// </summary>
    public enum DataGridViewComboBoxItemType
    {
        /// <summary>
        /// ComboBox Item is a String
        /// </summary>
        System_String,
        /// <summary>
        /// ComboBox Item is a Integer
        /// </summary>
        System_Int32,
        /// <summary>
        /// ComboBox Item is a Nullable Integer
        /// </summary>
        System_Nullable_System_Int32
    }
}
