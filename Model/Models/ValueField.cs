/*
 * Compares structured value fields member by member: the base check runs first, then the ValueData
 * contents, including both concept references.
 */
using UMUploadFormalizedData.Model.Models.Interfaces;
using UMUploadFormalizedData.Model.Models.ValueDataContainer;

namespace UMUploadFormalizedData.Model.Models
{
    /// <summary>
    /// A field holding a structured value: numbers, units and the kind of value.
    /// </summary>
    public class ValueField : FieldData
    {
        public ValueData Value { get; set; }

        public override bool IsEqualTo(FieldData other)
        {
            // The cast runs only after base.IsEqualTo has returned true, and that requires the
            // same runtime type, so it cannot fail.
            return base.IsEqualTo(other) && AreEqual(Value, ((ValueField)other).Value);
        }

        private static bool AreEqual(ValueData a, ValueData b)
        {
            if (a == null || b == null)
            {
                return a == null && b == null;
            }
            // Cell position counts, so the same value read from two different cells is not equal.
            return a.Value_1 == b.Value_1
                && a.Value_2 == b.Value_2
                && a.Value_3 == b.Value_3
                && a.Value_4 == b.Value_4
                && a.DataType == b.DataType
                && a.Column == b.Column
                && a.Row == b.Row
                && AreEqual(a.Lib_1, b.Lib_1)
                && AreEqual(a.Lib_2, b.Lib_2);
        }

        /// <summary>
        /// Concept references match on library and id alone, whatever their concrete types; two
        /// nulls match, and one null does not.
        /// </summary>
        private static bool AreEqual(IConceptData a, IConceptData b)
        {
            if (a == null || b == null)
            {
                return a == null && b == null;
            }
            return a.ConceptLib == b.ConceptLib && a.ConceptId == b.ConceptId;
        }
    }
}
