// Stand-in for the outside library SMCore: a library/id pair, written from this project's callers.

namespace SMCore.Global.Models
{
    /// <summary>
    /// A library number and a local id.
    /// </summary>
    public class Pair
    {
        public ushort lib { get; set; }

        public uint id { get; set; }
    }
}
