// Stand-in for the outside library SMCore: the answer to a modelling request, written from this project's callers.

using System.Collections.Generic;

namespace SMCore.Global.Models
{
    /// <summary>
    /// The answer to a modelling request: its alert(s) and one log entry per operation sent, in order.
    /// </summary>
    public class ResponseModeling
    {
        public UMKBRequests.Models.API.Semantic.Alert Alert { get; set; }

        public List<UMKBRequests.Models.API.Semantic.Alert> Alerts { get; set; }

        public List<SMCore.Modeling.Models.Logsrept> log { get; set; }
    }
}
