// Stand-in for the outside library UMKBRequests: the answer to a graph query, written from this project's callers.

using System.Collections.Generic;

namespace UMKBRequests.Responses.UMKB
{
    /// <summary>
    /// The answer to a graph query: its alert and the links found.
    /// </summary>
    public class PlexusLongId
    {
        public UMKBRequests.Alert alerts { get; set; }

        public List<UMKBRequests.Models.PlexLongId> graph { get; set; }
    }
}
