namespace UMUploadFormalizedData.Model.Models.Interfaces
{
    /// <summary>
    /// Marks an entry of an upload request: a concept to create, update or remove.
    /// </summary>
    public interface IBelon
    {
    }
}
