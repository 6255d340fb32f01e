namespace UMUploadFormalizedData.Model.Models.Interfaces
{
    /// <summary>
    /// A binding that points at a concept of type <typeparamref name="T"/>.
    /// </summary>
    public interface IBinding<T> : IBinding
    {
        /// <summary>
        /// The bound concept.
        /// </summary>
        T Belon { get; }
    }
}
