namespace UMUploadFormalizedData.Model.Models
{
    /// <summary>
    /// A binding that already exists in the knowledge base and is to be updated.
    /// </summary>
    public class UpdateBindingBelonData : BindingBelonData
    {
        /// <summary>
        /// Identifies the stored link.
        /// </summary>
        public SMLite.Models.LibId LibId { get; set; }
    }
}
