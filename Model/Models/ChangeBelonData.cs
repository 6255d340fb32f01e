using System.Collections.Generic;

using UMUploadFormalizedData.Model.Models.Interfaces;

namespace UMUploadFormalizedData.Model.Models
{
    /// <summary>
    /// A concept to create or update, with its names and an optional parent.
    /// </summary>
    public abstract class ChangeBelonData : BelonData, IBelonConceptData, IRemoveConceptData
    {
        #region Data

        public List<NameData> Names { get; set; } = new List<NameData>();

        /// <summary>
        /// Link to the parent concept, or null when the concept has none.
        /// </summary>
        public IBinding<IBelonConceptData> Parrent { get; set; }

        #endregion
        #region IConceptData

        public abstract ushort ConceptLib { get; }

        public abstract uint? ConceptId { get; }

        #endregion
    }
}
