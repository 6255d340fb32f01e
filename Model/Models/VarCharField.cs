namespace UMUploadFormalizedData.Model.Models
{
    /// <summary>
    /// A field holding a short text.
    /// </summary>
    public class VarCharField : FieldData
    {
        public string Value { get; set; }

        public override bool IsEqualTo(FieldData other)
        {
            return base.IsEqualTo(other) && Value == ((VarCharField)other).Value;
        }
    }
}
