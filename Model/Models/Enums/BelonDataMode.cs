namespace UMUploadFormalizedData.Model.Models.Enums
{
    /// <summary>
    /// Mode of a request entry; sent to the knowledge base as its numeric value.
    /// </summary>
    public enum BelonDataMode
    {
        NotChange = 0
    }
}
