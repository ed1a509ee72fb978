/*
 * Defines three plain property bags, Order, Reply and Fill, whose fields are all strings, plus one
 * static helper that pulls a single character out of a raw byte buffer at a fixed position. The
 * nested classes have no logic, validation or conversion, so callers fill and read them directly
 * and any parsing of prices, quantities or dates happens elsewhere. Many field names repeat across
 * the three types, while each type also has fields the others lack.
 */
using System.Text;

namespace RENVORIO.Common
{
    /// <summary>
    /// Holds no instance state, so the nested types and the static method are used without creating
    /// an FFuture.
    /// </summary>
    public class FFuture
    {
        

        /// <summary>
        /// Unlike Reply and Fill, carries INFOR_SRC, DEVICE, IP, ID, ORIDATA, SIGNDATA and
        /// SOURCECODE, and has none of TRADESEQ, NETWORKID, ORDERTIME or the
        /// BEFSQTY/LEAVESQTY/CUMQTY fields; every property is null until set.
        /// </summary>
        public class Order
        {
            public string EXECTYPE { get; set; }
            public string ORDERNO { get; set; }
            public string PRODUCTKIND { get; set; }
            public string BROKERID { get; set; }
            public string INVESTORACNO { get; set; }
            public string SUBACT { get; set; }
            public string EXCHANGE { get; set; }
            /// <summary>
            /// Fields ending in 1 and in 2 form two parallel groups of SYMBOL, MATURITYMONTHYEAR,
            /// PUTORCALL, STRIKEPRICE and SIDE; nothing here requires the second group to be
            /// filled, so it may stay null.
            /// </summary>
            public string SYMBOL1 { get; set; }
            public string MATURITYMONTHYEAR1 { get; set; }
            public string PUTORCALL1 { get; set; }
            public string STRIKEPRICE1 { get; set; }
            public string SIDE1 { get; set; }
            public string SYMBOL2 { get; set; }
            public string MATURITYMONTHYEAR2 { get; set; }
            public string PUTORCALL2 { get; set; }
            public string STRIKEPRICE2 { get; set; }
            public string SIDE2 { get; set; }
            public string BS { get; set; }
            public string ORDERTYPE { get; set; }
            /// <summary>
            /// Numeric-looking values such as PRICE, STOPPRICE and ORDERQTY are kept as text, so no
            /// range or format check runs on assignment and an empty or malformed value is stored
            /// as given.
            /// </summary>
            public string PRICE { get; set; }
            public string STOPPRICE { get; set; }
            public string ORDERQTY { get; set; }
            public string TIMEINFORCE { get; set; }
            public string OPENCLOSE { get; set; }
            public string AE { get; set; }
            public string ODRSRC { get; set; }
            public string ODRMEDIA { get; set; }
            public string ORDER_SRC { get; set; }
            public string INFOR_SRC { get; set; }
            public string DEVICE { get; set; }
            public string PRICEBASE { get; set; }
            public string TRADEDATE { get; set; }
            public string IP { get; set; }
            public string ID { get; set; }
            public string ORIDATA { get; set; }
            public string SIGNDATA { get; set; }
            public string SOURCECODE { get; set; }
            public string NOTE { get; set; }
            public string OP { get; set; }
            public string AEFLAG { get; set; }
            public string LOGINID { get; set; }
        }

        /// <summary>
        /// Repeats most Order fields and adds TRADESEQ, NETWORKID, ORDERTIME, the three quantity
        /// fields and STATUSCODE/ORDERSTATUS, but drops INFOR_SRC, DEVICE, IP, ID, ORIDATA,
        /// SIGNDATA and SOURCECODE.
        /// </summary>
        public class Reply
        {
            public string TRADESEQ { get; set; }
            public string NETWORKID { get; set; }
            public string EXECTYPE { get; set; }
            public string ORDERTIME { get; set; }
            public string ORDERNO { get; set; }
            public string PRODUCTKIND { get; set; }
            public string BROKERID { get; set; }
            public string INVESTORACNO { get; set; }
            public string SUBACT { get; set; }
            public string EXCHANGE { get; set; }
            public string SYMBOL1 { get; set; }
            public string MATURITYMONTHYEAR1 { get; set; }
            public string PUTORCALL1 { get; set; }
            public string STRIKEPRICE1 { get; set; }
            public string SIDE1 { get; set; }
            public string SYMBOL2 { get; set; }
            public string MATURITYMONTHYEAR2 { get; set; }
            public string PUTORCALL2 { get; set; }
            public string STRIKEPRICE2 { get; set; }
            public string SIDE2 { get; set; }
            public string BS { get; set; }
            public string ORDERTYPE { get; set; }
            public string PRICE { get; set; }
            public string STOPPRICE { get; set; }
            public string ORDERQTY { get; set; }
            public string TIMEINFORCE { get; set; }
            public string OPENCLOSE { get; set; }
            /// <summary>
            /// BEFSQTY, LEAVESQTY and CUMQTY are independent strings; the class keeps no sum or
            /// difference between them consistent.
            /// </summary>
            public string BEFSQTY { get; set; }
            public string LEAVESQTY { get; set; }
            public string CUMQTY { get; set; }
            public string STATUSCODE { get; set; }
            public string ORDERSTATUS { get; set; }
            public string AE { get; set; }
            public string ODRSRC { get; set; }
            public string ODRMEDIA { get; set; }
            public string ORDER_SRC { get; set; }
            public string TRADEDATE { get; set; }
            public string PRICEBASE { get; set; }
            public string NOTE { get; set; }
            public string OP { get; set; }
            public string AEFLAG { get; set; }
            public string LOGINID { get; set; }
        }

        /// <summary>
        /// Shares the identifying and leg fields with Reply but has no ORDERTYPE, PRICE, STOPPRICE,
        /// ORDERQTY, TIMEINFORCE or status fields; instead it adds MATCHPRICE, MATCHQTY,
        /// EXECTRANSTYPE, EXECID and ORDEXECID.
        /// </summary>
        public class Fill
        {
            public string TRADESEQ { get; set; }
            public string NETWORKID { get; set; }
            public string EXECTYPE { get; set; }
            public string ORDERTIME { get; set; }
            public string ORDERNO { get; set; }
            public string PRODUCTKIND { get; set; }
            public string BROKERID { get; set; }
            public string INVESTORACNO { get; set; }
            public string SUBACT { get; set; }
            public string EXCHANGE { get; set; }
            public string SYMBOL1 { get; set; }
            public string MATURITYMONTHYEAR1 { get; set; }
            public string PUTORCALL1 { get; set; }
            public string STRIKEPRICE1 { get; set; }
            public string SIDE1 { get; set; }
            public string SYMBOL2 { get; set; }
            public string MATURITYMONTHYEAR2 { get; set; }
            public string PUTORCALL2 { get; set; }
            public string STRIKEPRICE2 { get; set; }
            public string SIDE2 { get; set; }
            public string BS { get; set; }
            public string OPENCLOSE { get; set; }
            public string MATCHPRICE { get; set; }
            public string MATCHQTY { get; set; }
            public string BEFSQTY { get; set; }
            public string LEAVESQTY { get; set; }
            public string CUMQTY { get; set; }
            public string AE { get; set; }
            public string EXECTRANSTYPE { get; set; }
            public string EXECID { get; set; }
            public string ORDEXECID { get; set; }
            public string TRADEDATE { get; set; }
            public string PRICEBASE { get; set; }
        }


        /// <summary>
        /// Returns a one-character string decoded as ASCII from the byte at index 52, the 53rd
        /// byte, ignoring the rest of the buffer. A null buffer throws ArgumentNullException, a
        /// buffer of 52 bytes or fewer throws ArgumentOutOfRangeException, and a byte above 0x7F
        /// decodes to '?'.
        /// </summary>
        public static string getExecType(byte[] buffer)
        {
            // For example, a 60-byte buffer whose byte at index 52 is 0x30 yields "0".
            return Encoding.ASCII.GetString(buffer, 52, 1);
        }
    }
}
