using UMUploadFormalizedData.Model.Models.Enums;

namespace UMUploadFormalizedData.Model.Models
{
    /// <summary>
    /// Base of a removal of a stored object (a concept or a binding).
    /// </summary>
    public abstract class RemoveData
    {
        #region Data

        public SMLite.Models.LibId LibId { get; set; }

        public BelonDataMode Mode { get; set; }

        #endregion
        #region Methods

        /// <summary>
        /// True when <paramref name="other"/> is the same kind of removal of the same stored object
        /// (same Lib and Id) with the same Mode.
        /// </summary>
        public bool IsEqualTo(RemoveData other)
        {
            if (other == null || other.GetType() != GetType())
            {
                return false;
            }
            if (LibId == null || other.LibId == null)
            {
                if (LibId != null || other.LibId != null)
                {
                    return false;
                }
            }
            else if (LibId.Lib != other.LibId.Lib || LibId.Id != other.LibId.Id)
            {
                return false;
            }
            return Mode == other.Mode;
        }

        #endregion
    }
}
