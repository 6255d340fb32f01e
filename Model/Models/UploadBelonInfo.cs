namespace UMUploadFormalizedData.Model.Models
{
    /// <summary>
    /// Outcome of uploading one concept entry: what was done and what the knowledge base answered.
    /// </summary>
    public class UploadBelonInfo
    {
        public SMCore.Global.Models.ResponseModeling ResponseModeling { get; set; }

        public string Name { get; set; }

        public SMCore.Modeling.Models.Logsrept Logsrept { get; set; }

        public SMLite.Models.LibId LibId { get; set; }

        /// <summary>
        /// "Create", "Update" or "Remove".
        /// </summary>
        public string Action { get; set; }
    }
}
