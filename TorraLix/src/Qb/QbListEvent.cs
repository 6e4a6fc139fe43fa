using QBFC8Lib;

namespace TorraLix.Qb
{
    /// <summary>
    /// Represents a QuickBooks list event. 
    /// </summary>
    public sealed class QbListEvent
    {
        private ENListEventType eventType;

        private string subscriberId;

        private bool add;

        private bool mod;

        private bool delete;

        private bool merge;

        /// <summary>
        /// Initializes a new instance of the <see cref="QbListEvent"/> class. 
        /// </summary>
        /// <param name="eventType">Event type.</param>
        /// <param name="subscriberId">The QuickBooks session manager ID associated with the 
        /// connection that registered the subscription.</param>
        /// <param name="add">Indicates whether or not the subscription wants to receive add notifications.</param>
        /// <param name="mod">Indicates whether or not the subscription wants to receive modify notifications.</param>
        public QbListEvent(ENListEventType eventType, string subscriberId, bool add, bool mod, bool delete, bool merge)
        {
            // Values are stored as given. The SubscriberId getter later turns null into empty and
            // trims, so the raw value is never returned.
            this.eventType = eventType;
            this.subscriberId = subscriberId;
            this.add = add;
            this.mod = mod;
            this.delete = delete;
            this.merge = merge;
        }

        /// <summary>
        /// Gets the event type.
        /// </summary>
        public ENListEventType EventType { get { return this.eventType; } }

        /// <summary>
        /// Gets the QuickBooks session manager ID associated with the connection that 
        /// registered the subscription.
        /// </summary>
        public string SubscriberId { get { return subscriberId == null ? "" : subscriberId.Trim(); } }

        /// <summary>
        /// Indicates whether or not the subscription wants to receive add notifications.
        /// </summary>
        public bool Add { get { return this.add; } }

        /// <summary>
        /// Indicates whether or not the subscription wants to receive modify notifications.
        /// </summary>
        public bool Mod { get { return this.mod; } }

        /// <summary>
        /// Whether the subscription wants delete notifications, taken unchanged from the
        /// constructor's delete argument.
        /// </summary>
        public bool Delete { get { return this.delete; } }

        /// <summary>
        /// Whether the subscription wants merge notifications, taken unchanged from the
        /// constructor's merge argument.
        /// </summary>
        public bool Merge { get { return this.merge; } }
    }
}
