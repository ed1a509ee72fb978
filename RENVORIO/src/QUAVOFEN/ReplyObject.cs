/*
 * Holds one reply's details as a mutable bag: an execution-type string, old and new sequence
 * strings, and two DataRow references. Each property is a plain get/set pair with no checks, so
 * callers fill it after the empty constructor. ReceivedReturnEventArgs carries it with the action
 * value.
 */
namespace QUAVOFEN
{
    using System.Data;

    public class ReplyObject
    {
        // Fields
        private string m_Exectype;
        private DataRow m_ReplyDr;
        private string m_OldSeq;
        private string m_NewSeq;
        private DataRow m_ReplyMatchDr;

        // Methods

        public ReplyObject(){ }
        // Properties
        public string Exectype
        {
            get
            {
                return this.m_Exectype;
            }
            set
            {
                this.m_Exectype = value;
            }
        }

        public string OldSeq
        {
            get
            {
                return this.m_OldSeq;
            }
            set
            {
                this.m_OldSeq = value;
            }
        }

        public string NewSeq
        {
            get
            {
                return this.m_NewSeq;
            }
            set
            {
                this.m_NewSeq = value;
            }
        }

        /// <summary>
        /// Only the row reference is stored, and nothing checks that ReplyDr and ReplyMatchDr are
        /// both set or share a table.
        /// </summary>
        public DataRow ReplyDr { get { return this.m_ReplyDr; } set { this.m_ReplyDr = value; } }

        public DataRow ReplyMatchDr { get { return this.m_ReplyMatchDr; } set { this.m_ReplyMatchDr = value; } }
    }
}
