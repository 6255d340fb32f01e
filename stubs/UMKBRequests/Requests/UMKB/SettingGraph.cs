// Stand-in for the outside library UMKBRequests: the graph query, written from this project's callers.

using System.Collections.Generic;

namespace UMKBRequests.Requests.UMKB
{
    /// <summary>
    /// A graph query: start ids, library and level filters, allowed B-side ids, depth and route.
    /// </summary>
    public class SettingGraph
    {
        public List<ushort> lib { get; set; }

        public List<ushort> level { get; set; }

        public List<string> libid { get; set; }

        public HashSet<ulong> SelectLongIDB { get; set; }

        public int deep { get; set; }

        public int route { get; set; }
    }
}
