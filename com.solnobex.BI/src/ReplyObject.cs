/*
 * Carries a reply to event handlers: ReceivedReturnEventArgs pairs a ReceivedAcion value with a
 * ReplyObject. ReplyObject holds an exec-type string, an old and a new sequence string, and two
 * DataRows. Neither class checks its values. The event args only expose getters after
 * construction, while every ReplyObject property can be set at any time.
 */
using System;
using System.Data;

namespace com.solnobex.BI
{
    public class ReceivedReturnEventArgs : EventArgs
    {
        private ReplyObject m_ReplyObject = null;
        private ReceivedAcion m_ReceiveAcion;

        /// <summary>
        /// Both arguments are stored exactly as passed, null included.
        /// </summary>
        public ReceivedReturnEventArgs(ReceivedAcion ReceiveAcion, ReplyObject ReplyObject)
        {
            this.m_ReplyObject = ReplyObject;
            this.m_ReceiveAcion = ReceiveAcion;
        }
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

    /// <summary>
    /// Every field stays null until its setter is called. The DataRows are held by reference, so
    /// edits made through ReplyDr or ReplyMatchDr change the rows in their owning tables.
    /// </summary>
    public class ReplyObject
    {
        public ReplyObject() { }
        private string m_Exectype;
        private DataRow m_ReplyDr;
        private string m_OldSeq;
        private string m_NewSeq;
        private DataRow m_ReplyMatchDr;

        public string Exectype
        {
            get
            {
                return m_Exectype;
            }
            set
            {
                m_Exectype = value;
            }
        }

        public string OldSeq
        {
            get
            {
                return m_OldSeq;
            }
            set
            {
                m_OldSeq = value;
            }
        }

        public string NewSeq
        {
            get
            {
                return m_NewSeq;
            }
            set
            {
                m_NewSeq = value;
            }

        }

        public DataRow ReplyDr
        {
            get
            {
                return m_ReplyDr;
            }
            set
            {
                m_ReplyDr = value;
            }
        }

        public DataRow ReplyMatchDr
        {
            get
            {
                return m_ReplyMatchDr;
            }
            set
            {
                m_ReplyMatchDr = value;
            }
        }

    }
}
