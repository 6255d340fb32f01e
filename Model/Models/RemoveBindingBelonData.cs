using UMUploadFormalizedData.Model.Models.Interfaces;

namespace UMUploadFormalizedData.Model.Models
{
    /// <summary>
    /// Removal of a stored binding to a concept.
    /// </summary>
    public class RemoveBindingBelonData : RemoveData, IBinding<IRemoveConceptData>
    {
        public IRemoveConceptData Belon { get; set; }
    }
}
