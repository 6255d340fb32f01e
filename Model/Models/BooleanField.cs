namespace UMUploadFormalizedData.Model.Models
{
    /// <summary>
    /// A field holding a yes/no value.
    /// </summary>
    public class BooleanField : FieldData
    {
        public bool Value { get; set; }

        public override bool IsEqualTo(FieldData other)
        {
            return base.IsEqualTo(other) && Value == ((BooleanField)other).Value;
        }
    }
}
