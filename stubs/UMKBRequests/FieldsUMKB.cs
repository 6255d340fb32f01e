// Stand-in for the outside library UMKBRequests: one modelling operation as sent in a modelling request, written from this project's callers.

namespace UMKBRequests
{
    /// <summary>
    /// One modelling operation as sent in a modelling request; all its properties are inherited.
    /// </summary>
    public class FieldsUMKB : UMKBCoreAPI.Models.Api.Requests.Shared.FieldsUMKB
    {
    }
}
