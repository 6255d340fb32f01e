// Stand-in for the outside library SMCore: the answer holding codes and their alerts, written from this project's callers.

using System.Collections.Generic;

namespace SMCore.Global.Models
{
    /// <summary>
    /// The alerts of a code request and the codes, one per requested pair in request order.
    /// </summary>
    public class AlertsCodes
    {
        public Alerts alerts { get; set; }

        public List<string> codes { get; set; }
    }
}
