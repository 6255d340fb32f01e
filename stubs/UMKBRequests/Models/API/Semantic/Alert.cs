// Stand-in for the outside library UMKBRequests: the alert of a modelling answer, written from this project's callers.

namespace UMKBRequests.Models.API.Semantic
{
    /// <summary>
    /// The alert of a modelling answer: numeric code (200 on success) and message.
    /// </summary>
    public class Alert
    {
        public int code { get; set; }

        public string message { get; set; }
    }
}
