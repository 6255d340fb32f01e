// Stand-in for the outside library UMKBRequests: one graph link, written from this project's callers.

namespace UMKBRequests.Models
{
    /// <summary>
    /// One graph link: its id and level, the A and B ends, the parent, up to four values and the link type (0 = direct).
    /// </summary>
    public class PlexLongId
    {
        public ulong id { get; set; }

        public ushort level { get; set; }

        public ulong ida { get; set; }

        public ushort levela { get; set; }

        public ulong idb { get; set; }

        public ushort levelb { get; set; }

        public ulong? parent_id { get; set; }

        public double? value_a { get; set; }

        public double? value_b { get; set; }

        public double? value_c { get; set; }

        public double? value_d { get; set; }

        public int type { get; set; }
    }
}
