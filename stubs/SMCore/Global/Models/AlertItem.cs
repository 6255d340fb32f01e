// Stand-in for the outside library SMCore: one alert with a text code, written from this project's callers.

namespace SMCore.Global.Models
{
    /// <summary>
    /// One alert: text code ("200" on success), level, title and message.
    /// </summary>
    public class AlertItem
    {
        public string code { get; set; }

        public string level { get; set; }

        public string title { get; set; }

        public string message { get; set; }
    }
}
