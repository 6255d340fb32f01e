/*
 * Base type for caches that take in uploaded belon items one at a time.
 */
using SMLite.Models;
using UMUploadFormalizedData.Model.Models;
using UMUploadFormalizedData.Model.Models.Interfaces;

namespace UMUploadFormalizedData.Core.Models
{
    public abstract class AElementCache
    {
        public abstract void FillCache(IBelon ibelon);
    }
}
