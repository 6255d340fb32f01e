/*
 * Owns the create, add-field and remove caches and fills all three from one set of uploaded items.
 */
using System.Collections.Generic;

using UMUploadFormalizedData.Model.Models;
using UMUploadFormalizedData.Model.Models.Interfaces;

namespace UMUploadFormalizedData.Core.Models
{
    public class ElementCacheManager
    {
        private List<AElementCache> Caches { get; set; }

        public CreateBelonCache CreateBelonCache { get; set; } = new CreateBelonCache();

        public AddFieldCache AddFieldCache { get; set; } = new AddFieldCache();

        public RemoveBelonDataCache RemoveBelonCache { get; set; } = new RemoveBelonDataCache();

        public ElementCacheManager()
        {
            Caches = new List<AElementCache>
            {
                CreateBelonCache,
                AddFieldCache,
                RemoveBelonCache
            };
        }

        /// <summary>
        /// Passes every item to each cache in turn, create cache first; the keys serve only to look
        /// items up, and each cache picks out the item kinds it handles.
        /// </summary>
        public void FillCaches(Dictionary<ulong, IBelon> ibelons)
        {
            foreach (var key in ibelons.Keys)
            {
                foreach (var cache in Caches)
                {
                    cache.FillCache(ibelons[key]);
                }
            }
        }
    }
}
