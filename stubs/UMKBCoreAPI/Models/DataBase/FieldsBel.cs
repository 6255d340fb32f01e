// Stand-in for the outside library UMKBCoreAPI: a stored element row, written from this project's callers.

namespace UMKBCoreAPI.Models.DataBase
{
    /// <summary>
    /// A stored element: its id, its parent (none when null) and its level.
    /// </summary>
    public class FieldsBel
    {
        public uint Id { get; set; }

        public uint? ParentId { get; set; }

        public ushort Level { get; set; }
    }
}
