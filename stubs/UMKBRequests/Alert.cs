// Stand-in for the outside library UMKBRequests: a status alert with a text code, written from this project's callers.

namespace UMKBRequests
{
    /// <summary>
    /// A status alert: text code ("200" on success), level, title and message.
    /// </summary>
    public class Alert
    {
        public string code { get; set; }

        public string level { get; set; }

        public string title { get; set; }

        public string message { get; set; }
    }
}
