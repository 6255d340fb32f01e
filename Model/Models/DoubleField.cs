namespace UMUploadFormalizedData.Model.Models
{
    /// <summary>
    /// A field holding a number.
    /// </summary>
    public class DoubleField : FieldData
    {
        public double Value { get; set; }

        public override bool IsEqualTo(FieldData other)
        {
            return base.IsEqualTo(other) && Value == ((DoubleField)other).Value;
        }
    }
}
