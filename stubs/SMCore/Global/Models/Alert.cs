// Stand-in for the outside library SMCore: the status alert of an upload response, written from this project's callers.

namespace SMCore.Global.Models
{
    /// <summary>
    /// A status alert: numeric code, level, title and message.
    /// </summary>
    public class Alert
    {
        public ushort code { get; set; }

        public string level { get; set; }

        public string title { get; set; }

        public string message { get; set; }
    }
}
