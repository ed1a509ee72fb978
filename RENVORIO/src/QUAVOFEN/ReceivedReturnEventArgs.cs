/*
 * Bundles a received action value with its ReplyObject as event data; both are set once in the
 * constructor and then only read through getter properties.
 */
namespace QUAVOFEN
{
    using System;

    public class ReceivedReturnEventArgs : EventArgs
    {
        // Fields
        private ReplyObject m_ReplyObject;
        private ReceivedAcion m_ReceiveAcion;

        // Methods
        public ReceivedReturnEventArgs(ReceivedAcion ReceiveAcion, ReplyObject ReplyObject)
        {
            this.m_ReplyObject = ReplyObject;
            this.m_ReceiveAcion = ReceiveAcion;
        }

        // Properties
        public ReceivedAcion ReceiveAcion
        {
            get
            {
                return this.m_ReceiveAcion;
            }
        }

        public ReplyObject ReplyObject
        {
            get
            {
                return this.m_ReplyObject;
            }
        }
    }

}
