// Stand-in for the outside library UMKBCoreAPI: a stored yes/no row, written from this project's callers.

namespace UMKBCoreAPI.Models.DataBase
{
    /// <summary>
    /// A stored yes/no value of a field.
    /// </summary>
    public class FieldsBoolean
    {
        public string Field { get; set; }

        public bool Value { get; set; }
    }
}
