using System.Collections.Generic;

namespace UMUploadFormalizedData.Model.Models.Responses
{
    /// <summary>
    /// Result of an upload with details: the overall alert and what was done for each request entry.
    /// </summary>
    public class ResponseInfo
    {
        public UMKBRequests.Alert Alert { get; set; }

        public Dictionary<ulong, UploadBelonInfo> Infos { get; set; }
    }
}
