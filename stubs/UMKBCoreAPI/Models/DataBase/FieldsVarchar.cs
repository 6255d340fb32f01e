// Stand-in for the outside library UMKBCoreAPI: a stored text row, written from this project's callers.

namespace UMKBCoreAPI.Models.DataBase
{
    /// <summary>
    /// A stored text value of a field.
    /// </summary>
    public class FieldsVarchar
    {
        public string Field { get; set; }

        public string Value { get; set; }
    }
}
