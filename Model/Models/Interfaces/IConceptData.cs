namespace UMUploadFormalizedData.Model.Models.Interfaces
{
    /// <summary>
    /// Identifies a concept by its library and, once known, its id within that library.
    /// </summary>
    public interface IConceptData
    {
        ushort ConceptLib { get; }

        /// <summary>
        /// Null while the concept is not yet created in the knowledge base.
        /// </summary>
        uint? ConceptId { get; }
    }
}
