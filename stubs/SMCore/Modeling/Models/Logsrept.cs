// Stand-in for the outside library SMCore: the log entry of one modelling operation, written from this project's callers.

namespace SMCore.Modeling.Models
{
    /// <summary>
    /// The log entry of one modelling operation: library and local id of the object it touched.
    /// </summary>
    public class Logsrept
    {
        public ushort lib { get; set; }

        public ulong id { get; set; }
    }
}
