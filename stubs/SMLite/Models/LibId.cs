// Stand-in for the outside library SMLite: the combined library/id key, written from this project's callers.

namespace SMLite.Models
{
    /// <summary>
    /// A library number and a local id, also readable and settable as one combined id (id * 1000 + lib).
    /// </summary>
    public class LibId
    {
        public ushort Lib { get; set; }

        public uint Id { get; set; }

        /// <summary>
        /// The combined id; setting it splits the value into <see cref="Lib"/> and <see cref="Id"/>.
        /// </summary>
        public ulong ULongId
        {
            get
            {
                return GetULongId(Lib, Id);
            }
            set
            {
                var (lib, id) = ParseULongId(value);
                Lib = lib;
                Id = id;
            }
        }

        /// <summary>
        /// Packs a library number and a local id: the library is the last three decimal digits.
        /// </summary>
        public static ulong GetULongId(ushort lib, uint id)
        {
            return id * 1000UL + lib;
        }

        /// <summary>
        /// Splits a combined id into its library number and local id.
        /// </summary>
        public static (ushort Lib, uint Id) ParseULongId(ulong uLongId)
        {
            return ((ushort)(uLongId % 1000), (uint)(uLongId / 1000));
        }

        /// <summary>
        /// Returns the library number held in a combined id.
        /// </summary>
        public static ushort ExtractLibFromULongId(ulong uLongId)
        {
            return (ushort)(uLongId % 1000);
        }
    }
}
