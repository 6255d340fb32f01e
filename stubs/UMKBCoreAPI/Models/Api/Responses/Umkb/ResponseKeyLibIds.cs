// Stand-in for the outside library UMKBCoreAPI: the stored values of combined ids, written from this project's callers.

using System.Collections.Generic;

namespace UMKBCoreAPI.Models.Api.Responses.Umkb
{
    /// <summary>
    /// The stored rows of each requested combined id, one row list per id in request order, with the alert.
    /// </summary>
    public class ResponseKeyLibIds<T>
    {
        public UMKBCoreAPI.Models.Api.Responses.Alert Alert { get; set; }

        public List<List<T>> Result { get; set; }
    }
}
