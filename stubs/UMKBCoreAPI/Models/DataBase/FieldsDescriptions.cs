// Stand-in for the outside library UMKBCoreAPI: a stored description row, written from this project's callers.

namespace UMKBCoreAPI.Models.DataBase
{
    /// <summary>
    /// A stored description text of a field.
    /// </summary>
    public class FieldsDescriptions
    {
        public string Field { get; set; }

        public string Text { get; set; }
    }
}
