// Stand-in for the outside library SMCore: the request for the codes of a list of library/id pairs, written from this project's callers.

using System.Collections.Generic;

namespace SMCore.Global.Models
{
    /// <summary>
    /// Asks for the codes of the listed library/id pairs, in the given locale and response form.
    /// </summary>
    public class KeyLibIds
    {
        public List<Pair> libids { get; set; }

        public string locale { get; set; }

        public SMCore.Names.Models.ResponseTypeID responseTypeID { get; set; }
    }
}
