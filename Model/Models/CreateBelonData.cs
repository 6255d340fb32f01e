using UMUploadFormalizedData.Model.Models.Enums;

namespace UMUploadFormalizedData.Model.Models
{
    /// <summary>
    /// A new concept to create in the knowledge base.
    /// </summary>
    public class CreateBelonData : ChangeBelonData
    {
        #region Data

        public ushort Lib { get; set; }

        /// <summary>
        /// Requested id, or null to let the knowledge base choose one.
        /// </summary>
        public uint? Id { get; set; }

        public ushort? Level { get; set; }

        public BelonDataMode Mode { get; set; }

        public string Code { get; set; }

        #endregion
        #region IConceptData

        public override ushort ConceptLib => Lib;

        public override uint? ConceptId => Id;

        #endregion
        #region Methods

        /// <summary>
        /// True when <paramref name="other"/> describes the same new concept: same Lib, Id, Level,
        /// Code and Mode and the same names in the same order. Fields and bindings are not compared.
        /// </summary>
        public bool IsEqualTo(CreateBelonData other)
        {
            if (other == null)
            {
                return false;
            }
            if (Lib != other.Lib || Id != other.Id || Level != other.Level
                || Code != other.Code || Mode != other.Mode)
            {
                return false;
            }
            return NamesAreEqual(other);
        }

        private bool NamesAreEqual(CreateBelonData other)
        {
            if (Names == null || other.Names == null)
            {
                return Names == null && other.Names == null;
            }
            if (Names.Count != other.Names.Count)
            {
                return false;
            }
            for (int i = 0; i < Names.Count; i++)
            {
                NameData name = Names[i];
                NameData otherName = other.Names[i];
                if (name == null || otherName == null)
                {
                    if (name != otherName)
                    {
                        return false;
                    }
                    continue;
                }
                if (name.Value != otherName.Value || name.Language != otherName.Language
                    || name.Weight != otherName.Weight || name.Mode != otherName.Mode)
                {
                    return false;
                }
            }
            return true;
        }

        #endregion
    }
}
