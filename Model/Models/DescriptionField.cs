namespace UMUploadFormalizedData.Model.Models
{
    /// <summary>
    /// A field holding a description text.
    /// </summary>
    public class DescriptionField : FieldData
    {
        public string Text { get; set; }

        public override bool IsEqualTo(FieldData other)
        {
            return base.IsEqualTo(other) && Text == ((DescriptionField)other).Text;
        }
    }
}
