// Stand-in for the outside library UMKBCoreAPI: a stored number-value row, written from this project's callers.

namespace UMKBCoreAPI.Models.DataBase
{
    /// <summary>
    /// A stored value row: its field, up to four numbers and two library/id references.
    /// </summary>
    public class FieldsValue
    {
        public string Field { get; set; }

        public double? Value1 { get; set; }

        public double? Value2 { get; set; }

        public double? Value3 { get; set; }

        public double? Value4 { get; set; }

        public ushort? Lib1 { get; set; }

        public uint? Id1 { get; set; }

        public ushort? Lib2 { get; set; }

        public uint? Id2 { get; set; }
    }
}
