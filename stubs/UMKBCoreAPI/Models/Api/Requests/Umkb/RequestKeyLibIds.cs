// Stand-in for the outside library UMKBCoreAPI: the request for the stored values of combined ids, written from this project's callers.

using System.Collections.Generic;

namespace UMKBCoreAPI.Models.Api.Requests.Umkb
{
    /// <summary>
    /// Asks for the stored values of the listed combined ids.
    /// </summary>
    public class RequestKeyLibIds
    {
        public List<ulong> LongIds { get; set; }

        public UMKBCoreAPI.Models.Enums.ResponseTypeID ResponseTypeID { get; set; }
    }
}
