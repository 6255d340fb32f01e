using System.Collections.Generic;

using UMUploadFormalizedData.Model.Models.Interfaces;

namespace UMUploadFormalizedData.Model.Models
{
    /// <summary>
    /// Removal of a stored concept, together with the removals of its bindings.
    /// </summary>
    public class RemoveBelonData : RemoveData, IRemoveConceptData
    {
        /// <summary>
        /// Holds <see cref="RemoveBindingBelonData"/> items.
        /// </summary>
        public List<IBinding> BindingBelonDatas { get; set; } = new List<IBinding>();
    }
}
