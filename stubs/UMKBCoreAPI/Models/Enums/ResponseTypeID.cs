// Stand-in for the outside library UMKBCoreAPI: the form in which stored values are answered, written from this project's callers.

namespace UMKBCoreAPI.Models.Enums
{
    /// <summary>
    /// The form in which stored values are answered.
    /// </summary>
    public enum ResponseTypeID
    {
        /// <summary>
        /// Return only the values that are stored.
        /// </summary>
        OnlyExsist
    }
}
