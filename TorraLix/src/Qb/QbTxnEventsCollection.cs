using System.Collections.Generic;

namespace TorraLix.Qb
{
    /// <summary>
    /// Represents a QuickBooks transaction event collection.
    /// </summary>
    public sealed class QbTxnEventsCollection
    {
        private List<QbTxnEvent> txnEvents = new List<QbTxnEvent>();

        /// <summary>
        /// Gets the transaction events.
        /// </summary>
        public List<QbTxnEvent> TxnEvents
        {
            get { return this.txnEvents; }
        }
    }
}
