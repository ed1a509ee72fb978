/*
 * Defines the byte layouts of the order link's frames: a 50-byte header struct, plus body structs
 * for an outgoing order, a reply, an error reply and a fill. Each struct is sequential with Pack =
 * 1, so every field sits at an offset that is simply the running sum of the SizeConst widths
 * before it. SOLNOBEXOrder nests the header and an order body behind one trailing byte, so it can
 * be turned into bytes in a single call. The static methods hold no state; each passes its
 * argument unchanged to a zendavex.trade helper and returns that helper's result.
 */
using System;
using System.Runtime.InteropServices;

namespace com.solnobex.BI
{
    /// <summary>
    /// Frame layout of this part: a 50-byte SOLNOBEXHead, then the body, then one 0x0A byte.
    /// Every field is ASCII text padded with spaces to its width; LENGTH is the body length,
    /// big-endian. Reply and ReplyError bodies start with EXECTYPE, so getExecType reads byte 50.
    /// The header offsets and the bit shift are zendavex.trade's (FFuture, SocketRaw), which
    /// these methods use.
    /// </summary>
    public class SockClientParserFunction
    {
        #region struct
        /// <summary>
        /// Pack = 1 leaves no padding, so the offsets are HEAD 0, MESSAGETIME 1–9, OLDSEQ 10–18,
        /// NEWSEQ 19–27, USERID 28–45, SOURCECODE 46, ORDER_SRC 47 and LENGTH 48–49, 50 bytes in
        /// all. That total is why a body always begins at byte 50.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct SOLNOBEXHead
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] HEAD;//通訊代碼
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public byte[] MESSAGETIME;//傳送時間 HHmmssfff
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public byte[] OLDSEQ;//原始序號
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public byte[] NEWSEQ;//序號
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
            public byte[] USERID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] SOURCECODE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] ORDER_SRC;
            /// <summary>
            /// A 128-byte Order body is written as 0x00, 0x80. Two bytes cap a body at 65535 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] LENGTH;//本文長度 big-endian
        }

        /// <summary>
        /// The widths add up to a 128-byte body. EXECTYPE is at body offset 18 (frame byte 68),
        /// after TRADEDATE 0–7, ORDERTIME 8–16 and PRODUCTKIND 17, and not at offset 0 as in Reply.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct Order
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] TRADEDATE;//交易日期 YYYYMMDD
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public byte[] ORDERTIME;//委託時間 HHmmssfff
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] PRODUCTKIND;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] EXECTYPE;//0=新單 4=取消 5=減量 M=改價
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public byte[] BROKERID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public byte[] ORDERNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public byte[] INVESTORACNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] INVESTORFLAG;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public byte[] SUBACT;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] COMMODITYID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] BS;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public byte[] ORDERPRICE;
            /// <summary>
            /// The quantity is four characters of text, so no value above 9999 fits. The price has
            /// eleven characters.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] ORDERQUANTITY;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] ORDERCONDITION;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] OPENOFFSETFLAG;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] ORDERTYPE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public byte[] NETWORKID;//網路單號
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public byte[] IP;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] ORDERKIND;
        }

        /// <summary>
        /// The whole outgoing order frame, 50 + 128 + 1 = 179 bytes. Head.LENGTH should carry 128
        /// to match the Order body.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct SOLNOBEXOrder
        {
            /// <summary>
            /// A struct field is embedded by value, so the header fields take bytes 0–49 directly,
            /// with no pointer in between.
            /// </summary>
            [MarshalAs(UnmanagedType.Struct)]
            public SOLNOBEXHead Head;
            [MarshalAs(UnmanagedType.Struct)]
            public Order Order;
            /// <summary>
            /// One byte at frame offset 178 that closes the frame. It must be filled like the other
            /// arrays.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] End;
        }

        /// <summary>
        /// A 98-byte body. Compared with Order, EXECTYPE moves to the front, INVESTORFLAG, SUBACT
        /// and IP are dropped, and BEFOREQUANTITY and AFTERQUANTITY are added. Order offsets
        /// therefore cannot be reused to read a reply.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct Reply
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] EXECTYPE;//0=新單 4=取消 5=減量 M=改價
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] TRADEDATE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public byte[] ORDERTIME;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] PRODUCTKIND;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public byte[] BROKERID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public byte[] ORDERNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public byte[] INVESTORACNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] COMMODITYID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] BS;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public byte[] ORDERPRICE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] ORDERQUANTITY;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] BEFOREQUANTITY;//異動前數量
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] AFTERQUANTITY;//異動後數量
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] ORDERCONDITION;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] OPENOFFSETFLAG;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] ORDERTYPE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public byte[] NETWORKID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] ORDERKIND;
        }

        /// <summary>
        /// Repeats Reply's fields in the same order and widths, so the first 98 bytes read the same
        /// as a Reply. STATUSCODE then sits at 98–104 and ORDERSTATUS at 105–204, 205 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct ReplyError
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] EXECTYPE;//0=新單 4=取消 5=減量 M=改價
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] TRADEDATE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public byte[] ORDERTIME;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] PRODUCTKIND;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public byte[] BROKERID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public byte[] ORDERNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public byte[] INVESTORACNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] COMMODITYID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] BS;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public byte[] ORDERPRICE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] ORDERQUANTITY;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] BEFOREQUANTITY;//異動前數量
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] AFTERQUANTITY;//異動後數量
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] ORDERCONDITION;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] OPENOFFSETFLAG;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] ORDERTYPE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public byte[] NETWORKID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] ORDERKIND;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public byte[] STATUSCODE;//錯誤代碼
            /// <summary>
            /// A fixed 100-byte field, so a longer message cannot fit.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
            public byte[] ORDERSTATUS;//錯誤訊息
        }

        /// <summary>
        /// A 138-byte body that has no EXECTYPE and starts with TRADEDATE. Byte 50 of a fill frame
        /// is therefore the first date character, and getExecType gives no exec type for it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct MatchReply
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] TRADEDATE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public byte[] MATCHTIME;//成交時間 HHmmssfff
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] PRODUCTKIND;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public byte[] BROKERID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public byte[] ORDERNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public byte[] INVESTORACNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public byte[] SUBACT;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] COMMODITYID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] BS;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public byte[] MATCHPRICE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] MATCHQUNTITY;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] ORDERCONDITION;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] OPENOFFSETFLAG;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] ORDERTYPE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public byte[] NETWORKID;
            /// <summary>
            /// The two leg groups each repeat the 1 + 11 + 4 side/price/quantity shape of BS,
            /// MATCHPRICE and MATCHQUNTITY, at body offsets 95–110 and 111–126.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] BS1;//第一腳
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public byte[] MATCHPRICE1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] MATCHQUNTITY1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] BS2;//第二腳
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public byte[] MATCHPRICE2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] MATCHQUNTITY2;
            /// <summary>
            /// Ten characters at body offsets 127–136, followed only by ORDERKIND at 137.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] SEQUENCENO;//成交序號
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] ORDERKIND;
        }
        #endregion

        /// <summary>
        /// MESSAGETIME occupies header bytes 1–9, so the buffer must begin at HEAD and not at the
        /// body.
        /// </summary>
        public static string getSOLNOBEXMessageTime(byte[] buffer)
        {
            return zendavex.trade.FFuture.getMessageTime(buffer);
        }
        /// <summary>
        /// The original sequence comes from header bytes 10–18, nine characters of text.
        /// </summary>
        public static string getSOLNOBEXRawDataOldSeq(byte[] buffer)
        {
            return zendavex.trade.FFuture.getOldSeq(buffer);
        }
        /// <summary>
        /// The new sequence comes from header bytes 19–27, directly after OLDSEQ.
        /// </summary>
        public static string getSOLNOBEXRawDataNewSeq(byte[] buffer)
        {
            return zendavex.trade.FFuture.getNewSeq(buffer);
        }
        /// <summary>
        /// Byte 50 holds EXECTYPE only in Reply and ReplyError frames. In an Order frame that byte
        /// is the first TRADEDATE character, and a MatchReply has no EXECTYPE at all.
        /// </summary>
        public static string getExecType(byte[] buffer)
        {
            return zendavex.trade.FFuture.getExecType(buffer);
        }

        /// <summary>
        /// Right Shift 1 bits
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static byte[] DecodeData(byte[] buffer)
        {
            return zendavex.trade.SocketRaw.DecodeData(buffer);
        }
        /// <summary>
        /// The parameter is object, so passing a struct boxes it. Every byte[] field should be
        /// filled to its SizeConst width; by the layouts above, a SOLNOBEXOrder spans 179 bytes.
        /// </summary>
        public static byte[] StructureToByteArray(object structObj)
        {
            return zendavex.trade.SocketRaw.StructureToByteArray(structObj);
        }
    }
}
