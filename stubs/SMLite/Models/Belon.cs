// Stand-in for the outside library SMLite: a knowledge-base element with its level, parent, link ends and values, written from this project's callers.

namespace SMLite.Models
{
    /// <summary>
    /// A knowledge-base element: its combined id, level, parent, the A and B ends of a link and up to four values.
    /// </summary>
    public class Belon : LibId
    {
        public ushort Level { get; set; }

        public Belon Parrent { get; set; }

        public Belon IdA { get; set; }

        public Belon IdB { get; set; }

        public double? Value_A { get; set; }

        public double? Value_B { get; set; }

        public double? Value_C { get; set; }

        public double? Value_D { get; set; }
    }
}
