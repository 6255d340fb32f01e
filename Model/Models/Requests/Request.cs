using System.Collections.Generic;

using UMUploadFormalizedData.Model.Models.Interfaces;

namespace UMUploadFormalizedData.Model.Models.Requests
{
    /// <summary>
    /// An upload request: the concept entries to create, update or remove, keyed by caller-chosen ids.
    /// </summary>
    public class Request
    {
        /// <summary>
        /// When false, field values already stored in the knowledge base are dropped before upload.
        /// </summary>
        public bool HardAddSatelliteDatas { get; set; }

        /// <summary>
        /// The keys identify the entries in every result dictionary.
        /// </summary>
        public Dictionary<ulong, IBelon> BelonDatas { get; set; } = new Dictionary<ulong, IBelon>();
    }
}
