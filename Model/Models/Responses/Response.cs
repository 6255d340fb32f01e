using System.Collections.Generic;

using SMCore.Global.Models;

namespace UMUploadFormalizedData.Model.Models.Responses
{
    /// <summary>
    /// Result of an upload: the overall alert and the knowledge-base report for each request entry.
    /// </summary>
    public class Response
    {
        public Alert Alert { get; set; }

        public Dictionary<ulong, ResponseModeling> Reports { get; set; }
    }
}
