/*
 * Describes a concept already stored in the knowledge base, identified by a library-and-id pair
 * that supplies its IConceptData members.
 */
namespace UMUploadFormalizedData.Model.Models
{
    /// <summary>
    /// An existing concept to update.
    /// </summary>
    public class UpdateBelonData : ChangeBelonData
    {
        #region Constructors

        public UpdateBelonData()
        {
        }

        public UpdateBelonData(SMLite.Models.LibId libId)
        {
            LibId = libId;
        }

        #endregion
        #region Data

        public SMLite.Models.LibId LibId { get; set; }

        #endregion
        #region IConceptData

        /// <summary>
        /// The parameterless constructor leaves LibId null, so reading ConceptLib or ConceptId
        /// before LibId is set throws NullReferenceException.
        /// </summary>
        public override ushort ConceptLib => LibId.Lib;

        public override uint? ConceptId => LibId.Id;

        #endregion
    }
}
