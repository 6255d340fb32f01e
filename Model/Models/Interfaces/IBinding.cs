namespace UMUploadFormalizedData.Model.Models.Interfaces
{
    /// <summary>
    /// Marks a binding of a concept to another one: the element type of every binding list.
    /// </summary>
    public interface IBinding
    {
    }
}
