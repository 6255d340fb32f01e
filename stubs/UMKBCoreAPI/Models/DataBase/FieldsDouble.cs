// Stand-in for the outside library UMKBCoreAPI: a stored number row, written from this project's callers.

namespace UMKBCoreAPI.Models.DataBase
{
    /// <summary>
    /// A stored number value of a field.
    /// </summary>
    public class FieldsDouble
    {
        public string Field { get; set; }

        public double Value { get; set; }
    }
}
