// Stand-in for the outside library UMKBCoreAPI: the element list of a library, written from this project's callers.

using System.Collections.Generic;

namespace UMKBCoreAPI.Models.Api.Responses.Umkb
{
    /// <summary>
    /// The element list of a library, with its alert.
    /// </summary>
    public class ResponseGetBelList
    {
        public UMKBCoreAPI.Models.Api.Responses.Alert Alert { get; set; }

        public List<UMKBCoreAPI.Models.DataBase.FieldsBel> Result { get; set; }
    }
}
