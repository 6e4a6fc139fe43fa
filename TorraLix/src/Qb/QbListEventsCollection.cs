using System.Collections.Generic;
using QBFC8Lib;

namespace TorraLix.Qb
{
    /// <summary>
    /// Represents a QuickBooks list event collection. 
    /// </summary>
    public sealed class QbListEventsCollection
    {
        /// <summary>
        /// Created once and exposed directly, so ListEvents is never null and callers change this
        /// same list.
        /// </summary>
        private List<QbListEvent> listEvents = new List<QbListEvent>();

        /// <summary>
        /// Gets the list events.
        /// </summary>
        public List<QbListEvent> ListEvents 
        {
            get { return this.listEvents; }
        }
    }
}
