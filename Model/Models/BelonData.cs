using System.Collections.Generic;

using UMUploadFormalizedData.Model.Models.Interfaces;

namespace UMUploadFormalizedData.Model.Models
{
    /// <summary>
    /// Base of a concept entry: the fields to add to the concept and the concepts bound to it.
    /// </summary>
    public abstract class BelonData : IBelon
    {
        public List<FieldData> FieldDatas { get; set; } = new List<FieldData>();

        /// <summary>
        /// Holds both <see cref="BindingBelonData"/> and <see cref="RemoveBindingBelonData"/> items.
        /// </summary>
        public List<IBinding> BindingBelonDatas { get; set; } = new List<IBinding>();
    }
}
