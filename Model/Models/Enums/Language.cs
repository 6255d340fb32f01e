namespace UMUploadFormalizedData.Model.Models.Enums
{
    /// <summary>
    /// Language of a concept name.
    /// </summary>
    public enum Language
    {
        Russian,
        English,
        Latin
    }
}
