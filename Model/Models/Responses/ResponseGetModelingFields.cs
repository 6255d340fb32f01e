using System.Collections.Generic;

using UMKBCoreAPI.Models.Api.Requests.Shared;

namespace UMUploadFormalizedData.Model.Models.Responses
{
    /// <summary>
    /// The modelling operations that an upload would send, for each request entry, without sending them.
    /// </summary>
    public class ResponseGetModelingFields
    {
        public UMKBCoreAPI.Models.Api.Responses.Alert Alert { get; set; }

        public Dictionary<ulong, List<FieldsUMKB>> Fields { get; set; }
    }
}
