// Stand-in for the outside library UMKBCoreAPI: the request for the element list of a library, written from this project's callers.

namespace UMKBCoreAPI.Models.Api.Requests.Umkb
{
    /// <summary>
    /// Asks for the element list of one library.
    /// </summary>
    public class RequestGetBelList
    {
        public ushort Lib { get; set; }
    }
}
