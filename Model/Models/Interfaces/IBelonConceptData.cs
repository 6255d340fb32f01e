namespace UMUploadFormalizedData.Model.Models.Interfaces
{
    /// <summary>
    /// A request entry that stands for a concept, new or existing, which can be bound or filled with fields.
    /// </summary>
    public interface IBelonConceptData : IBelon, IConceptData
    {
    }
}
