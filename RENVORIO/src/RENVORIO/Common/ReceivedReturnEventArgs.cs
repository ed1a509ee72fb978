/*
 * Packages data for event handlers: ReceivedReturnEventArgs pairs a ReceivedAcion value with a
 * ReplyObject, and ReplyObject gathers raw text, type strings, sequence values and DataRow
 * references in freely settable properties. Neither class validates or copies what it is given.
 */
using System;
using System.Data;

namespace RENVORIO.Common
{
    public class ReceivedReturnEventArgs : EventArgs
    {

        /// <summary>
        /// Both fields are assigned only in the constructor and exposed through getters alone, so
        /// the pairing never changes after creation, though the ReplyObject itself stays mutable.
        /// </summary>
        private ReplyObject m_ReplyObject;
        private ReceivedAcion m_ReceiveAcion;

        public ReceivedAcion ReceiveAcion
        {
            get
            {
                return m_ReceiveAcion;
            }
        }

        public ReplyObject ReplyObject
        {
            get
            {
                return m_ReplyObject;
            }
        }

        /// <summary>
        /// Accepts null for either argument; a null simply comes back out through the matching
        /// getter.
        /// </summary>
        public ReceivedReturnEventArgs(ReceivedAcion ReceiveAcion, ReplyObject ReplyObject)
        {

            m_ReplyObject = ReplyObject;
            m_ReceiveAcion = ReceiveAcion;

        }

    }

    /// <summary>
    /// Every member is a get/set pair over a backing field with no checks, so each starts as null
    /// and returns whatever was last assigned.
    /// </summary>
    public class ReplyObject
    {

        private string m_Data;
        private string m_Exectype;
        private string m_ExecTransType;
        /// <summary>
        /// ReplyDr and ReplyMatchDr hold references to DataRow objects, so edits made through them
        /// change those rows in their owning DataTable.
        /// </summary>
        private DataRow m_ReplyDr;
        private string m_OldSeq;
        private string m_NewSeq;
        private DataRow m_ReplyMatchDr;

        public string Data
        {
            get
            {
                return m_Data;
            }
            set
            {
                m_Data = value;
            }
        }


        public string ExecTransType
        {
            get
            {
                return m_ExecTransType;
            }
            set
            {
                m_ExecTransType = value;
            }
        }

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
