// Stand-in for the outside library SMCore: the form in which codes are answered, written from this project's callers.

namespace SMCore.Names.Models
{
    /// <summary>
    /// The form in which codes are answered.
    /// </summary>
    public enum ResponseTypeID
    {
        base36
    }
}
