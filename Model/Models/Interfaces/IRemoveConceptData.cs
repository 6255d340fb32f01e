namespace UMUploadFormalizedData.Model.Models.Interfaces
{
    /// <summary>
    /// A request entry that may be the target of a removal.
    /// </summary>
    public interface IRemoveConceptData : IBelon
    {
    }
}
