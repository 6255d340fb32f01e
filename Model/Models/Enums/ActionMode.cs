namespace UMUploadFormalizedData.Model.Models.Enums
{
    /// <summary>
    /// Action performed on a binding: add a new one or update an existing one.
    /// </summary>
    public enum ActionMode
    {
        Add,
        Update
    }
}
