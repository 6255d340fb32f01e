using UMUploadFormalizedData.Model.Models.Enums;

namespace UMUploadFormalizedData.Model.Models
{
    /// <summary>
    /// One name of a concept in a given language.
    /// </summary>
    public class NameData
    {
        public string Value { get; set; }

        /// <summary>
        /// When null, the first name gets weight 0 and the others 1.
        /// </summary>
        public int? Weight { get; set; }

        public BelonDataMode Mode { get; set; }

        public Language Language { get; set; }
    }
}
