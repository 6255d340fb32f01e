using UMUploadFormalizedData.Model.Models.Interfaces;

namespace UMUploadFormalizedData.Model.Models.Extension
{
    /// <summary>
    /// A bare reference to a concept that already exists in the knowledge base.
    /// </summary>
    public class LibId : SMLite.Models.LibId, IBelonConceptData
    {
        public ushort ConceptLib
        {
            get { return Lib; }
        }

        public uint? ConceptId
        {
            get { return Id; }
        }
    }
}
