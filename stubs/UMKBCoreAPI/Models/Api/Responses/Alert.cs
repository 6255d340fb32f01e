// Stand-in for the outside library UMKBCoreAPI: the alert of an answer, written from this project's callers.

namespace UMKBCoreAPI.Models.Api.Responses
{
    /// <summary>
    /// The alert of an answer: text code ("200" on success) and message.
    /// </summary>
    public class Alert
    {
        public string Code { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Returns the success alert (code "200").
        /// </summary>
        public static Alert GetOk()
        {
            return new Alert { Code = "200" };
        }

        /// <summary>
        /// Returns the internal-error alert (code "500") with the given message.
        /// </summary>
        public static Alert GetInternalError(string message)
        {
            return new Alert { Code = "500", Message = message };
        }
    }
}
