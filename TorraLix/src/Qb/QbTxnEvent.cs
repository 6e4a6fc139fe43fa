/*
 * Holds one transaction event subscription request, unchanged after construction: the transaction
 * type to watch, the subscriber ID, and flags for the add, modify and delete operations.
 * RegisterTxnDataEvent turns each set flag into an operation of the subscription. It uses the
 * subscriber ID both to remove an older subscription and to add the new one.
 */
using System;
using QBFC8Lib;

namespace TorraLix.Qb
{
    public sealed class QbTxnEvent
    {
        private ENTxnEventType eventType;
        private string subscriberId;
        private bool add;
        private bool mod;
        private bool delete;

        public QbTxnEvent(ENTxnEventType eventType, string subscriberId, bool add, bool mod, bool delete)
        {
            this.eventType = eventType;
            this.subscriberId = subscriberId;
            this.add = add;
            this.mod = mod;
            this.delete = delete;
        }

        public ENTxnEventType EventType
        {
            get
            {
                return this.eventType;
            }
        }

        /// <summary>
        /// Returns "" for a null ID and trims any other value before it is sent to QuickBooks.
        /// </summary>
        public string SubscriberId
        {
            get
            {
                if (this.subscriberId == null)
                return "";
                else
                return this.subscriberId.Trim();
            }
        }

        public bool Add
        {
            get
            {
                return this.add;
            }
        }

        public bool Mod
        {
            get
            {
                return this.mod;
            }
        }

        public bool Delete
        {
            get
            {
                return this.delete;
            }
        }
    }
}
