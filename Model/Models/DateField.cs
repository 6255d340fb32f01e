using System;

namespace UMUploadFormalizedData.Model.Models
{
    /// <summary>
    /// A field holding a date.
    /// </summary>
    public class DateField : FieldData
    {
        public DateTime Value { get; set; }

        public override bool IsEqualTo(FieldData other)
        {
            return base.IsEqualTo(other) && Value == ((DateField)other).Value;
        }
    }
}
