// Stand-in for the outside library UMKBCoreAPI: the knowledge-base API entry point, written from this project's callers.

namespace UMKBCoreAPI.Interfaces
{
    /// <summary>
    /// The knowledge-base API entry point.
    /// </summary>
    public interface IUmkbApiInterface
    {
        IUmkb Umkb { get; }
    }
}
