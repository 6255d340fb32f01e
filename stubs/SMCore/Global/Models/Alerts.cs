// Stand-in for the outside library SMCore: a list of alerts, written from this project's callers.

using System.Collections.Generic;

namespace SMCore.Global.Models
{
    /// <summary>
    /// A list of alerts.
    /// </summary>
    public class Alerts
    {
        public List<AlertItem> alerts { get; set; }
    }
}
