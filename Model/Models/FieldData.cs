using UMUploadFormalizedData.Model.Models.Enums;

namespace UMUploadFormalizedData.Model.Models
{
    /// <summary>
    /// Base of a field value to add to a concept; the field is named by its id or code.
    /// </summary>
    public abstract class FieldData
    {
        #region Data

        public ulong? ULongId { get; set; }

        public string Code { get; set; }

        public BelonDataMode Mode { get; set; }

        #endregion
        #region Methods

        /// <summary>
        /// True when <paramref name="other"/> is a field of the same type, id, code and mode;
        /// subclasses also compare the value.
        /// </summary>
        public virtual bool IsEqualTo(FieldData other)
        {
            return other != null
                && other.GetType() == GetType()
                && ULongId == other.ULongId
                && Code == other.Code
                && Mode == other.Mode;
        }

        #endregion
    }
}
