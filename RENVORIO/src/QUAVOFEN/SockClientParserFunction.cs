/*
 * Defines fixed-width binary record layouts for a socket client, and converts between those
 * records and raw byte arrays. The wrapped message types start with a 50-byte SOLNOBEXHead and a
 * 200-byte SOLNOBEXHead2, so their 256-byte record body begins at offset 250. The raw getters read
 * header fields at fixed offsets without marshaling. The ByteArrayTo methods and
 * StructureToByteArray move whole records through temporary unmanaged memory. EncodeData and
 * DecodeData rotate the bits after the 50-byte head by one place in opposite directions, so
 * decoding undoes encoding. getBRANEREXHandShake builds the 256-byte handshake record byte by
 * byte; every method is static and no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections;

namespace QUAVOFEN
{
    /// <summary>
    /// Holds the nested record layouts and the static helpers that read, build and bit-rotate them.
    /// No field keeps state, so the helpers can be called in any order.
    /// </summary>
    class SockClientParserFunction
    {
        /// <summary>
        /// Named one-byte codes. Each fits the one-byte HEAD field that opens SOLNOBEXHead. End
        /// shares its value, 0x0A, with the terminal byte that getBRANEREXHandShake writes at index
        /// 255.
        /// </summary>
        public static class SOLNOBEXSocketHead
        {
            public const byte Connecting = 0x01;
            public const byte Connected = 0x02;
            public const byte RegTradeAct = 0x04;
            public const byte End = 0x0A;
            public const byte Alive = 0x13;
            public const byte GeneralTrade = 0x20;
            public const byte CATrade = 0x21;
            public const byte Other = 0x22;
            public const byte AccountSign = 0x50;
            public const byte AccountUnSign = 0x60;
        }

        #region struct
        /// <summary>
        /// The 50-byte message head: 1+17+20+7+1+1+1+2 bytes, packed with no padding. The raw
        /// getters below read the same offsets straight from a byte array, and the bit rotation
        /// uses Marshal.SizeOf of this struct (50) as the start of the rotated area. Changing a
        /// width here moves the rotation start automatically, but not the literal offsets in the
        /// getters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct SOLNOBEXHead
        {
            /// <summary>
            /// Offset 0, one byte; the SOLNOBEXSocketHead codes are sized for this slot.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] HEAD;
            /// <summary>
            /// Offsets 1 to 17, read as ASCII text by getSOLNOBEXMessageTime.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
            public byte[] MESSAGETIME;
            /// <summary>
            /// Offsets 18 to 37, read by getSOLNOBEXRawDataUserId.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] USERID;
            /// <summary>
            /// Offsets 38 to 44, read by getSOLNOBEXRawDataCompany.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public byte[] COMPANY;
            /// <summary>
            /// Offset 45, read by getSOLNOBEXRawDataSourceCode.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] SOURCECODE;
            /// <summary>
            /// Offset 46. getSOLNOBEXRawDataFKey reads this byte under a different name.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] FLAG;
            /// <summary>
            /// Offset 47; no helper in this class reads it.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] TMP;
            /// <summary>
            /// Offsets 48 and 49, the last bytes of the head. No helper in this class reads or
            /// writes them, so their byte order is not set here.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] LENGTH;
        }

        /// <summary>
        /// A 200-byte second head (25+25+50+50+50). Placed after SOLNOBEXHead, it covers message
        /// offsets 50 to 249, which is why record bodies start at 250.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct SOLNOBEXHead2
        {
            /// <summary>
            /// Message offsets 50 to 74, read by getSOLNOBEXRawDataOldSeq.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 25)]
            public byte[] oldseq;//原始序號
            /// <summary>
            /// Message offsets 75 to 99, read by getSOLNOBEXRawDataNewSeq.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 25)]
            public byte[] newseq;//序號
            /// <summary>
            /// Message offsets 100 to 149, read by getSOLNOBEXRawDataNote_AP.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
            public byte[] Note1;//備註欄1
            /// <summary>
            /// Message offsets 150 to 199, read by getSOLNOBEXRawDataNote_API.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
            public byte[] Note2;//備註欄2
            /// <summary>
            /// Message offsets 200 to 249, read by getSOLNOBEXRawDataNote_AE. The record body
            /// follows right after it.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
            public byte[] Note3;//備註欄3
        }
        /// <summary>
        /// A 506-byte record (1+2+17+25+25+7+20+408+1) that does not use SOLNOBEXHead. Its length
        /// sits at offsets 1 and 2, right after head, and the sequences come before company and
        /// user. The SOLNOBEX raw getters' offsets therefore do not apply to it. With CharSet.Ansi
        /// each char element takes one byte. No ByteArrayTo method exists for it, but
        /// StructureToByteArray can serialize it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct DDSCPSGAckConnecting
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] head;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] length;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
            public char[] MessageTime;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 25)]
            public char[] oldseq;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 25)]
            public char[] newseq;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] company;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] userid;
            /// <summary>
            /// 408 filler bytes bring the total to 506, the same size as DDSCCAOrder (50 + 200 +
            /// 256).
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 408)]
            public char[] FILLER;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TERMINALCODE;

        }

        /// <summary>
        /// A 506-byte message: the 250 header bytes followed by a 256-byte body kept as raw bytes
        /// rather than a typed record. Unlike the DDSCPSG wrappers, it has no trailing terminal
        /// byte, so it is one byte shorter than they are.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct DDSCCAOrder
        {
            [MarshalAs(UnmanagedType.Struct)]
            public SOLNOBEXHead HEAD;
            [MarshalAs(UnmanagedType.Struct)]
            public SOLNOBEXHead2 HEAD2;
            /// <summary>
            /// Message offsets 250 to 505, the same range that getSOLNOBEXRawDataPSGRAW and
            /// getBRANEREXRaw copy out.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public byte[] Data;
        }

        /// <summary>
        /// A 507-byte message: the 250 header bytes, a 256-byte BRANEREXOrderAllDelete at offsets
        /// 250 to 505, and one more terminal char at 506. The inner record also ends in its own
        /// TERMINALCODE at message offset 505.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct DDSCPSGDeleteAll
        {
            [MarshalAs(UnmanagedType.Struct)]
            public SOLNOBEXHead HEAD;
            [MarshalAs(UnmanagedType.Struct)]
            public SOLNOBEXHead2 HEAD2;
            [MarshalAs(UnmanagedType.Struct)]
            public BRANEREXOrderAllDelete BRANEREXOrderAllDelete;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TERMINALCODE;
        }
        /// <summary>
        /// A 507-byte message carrying a BRANEREXOrder body at offsets 250 to 505.
        /// ByteArrayToDDSCPSGOrderStructure needs all 507 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct DDSCPSGOrder
        {
            [MarshalAs(UnmanagedType.Struct)]
            public SOLNOBEXHead HEAD;
            [MarshalAs(UnmanagedType.Struct)]
            public SOLNOBEXHead2 HEAD2;
            [MarshalAs(UnmanagedType.Struct)]
            public BRANEREXOrder BRANEREXOrder;
            /// <summary>
            /// Offset 506, outside the 256-byte body. getBRANEREXRaw therefore returns the body
            /// without this byte.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] TERMINALCODE;
        }
        /// <summary>
        /// A 507-byte message carrying a BRANEREXOrderCover body, followed by its own terminal char
        /// at offset 506.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct DDSCPSGOrderCover
        {
            [MarshalAs(UnmanagedType.Struct)]
            public SOLNOBEXHead HEAD;
            [MarshalAs(UnmanagedType.Struct)]
            public SOLNOBEXHead2 HEAD2;
            [MarshalAs(UnmanagedType.Struct)]
            public BRANEREXOrderCover BRANEREXOrderCover;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TERMINALCODE;
        }

        /// <summary>
        /// A 256-byte record that matches BRANEREXOrder field for field through OPENOFFSETFLAG
        /// (offsets 0 to 103). It then carries ORDID, SEQUENCENO and the other trailing fields. As
        /// in the other BRANEREX layouts, NetWorkID is at 12 to 21 and OrgNetWorkID at 22 to 31.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct BRANEREXErrorReply
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ESCCODE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Systemtype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] MessageType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] MessageTime;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] NetWorkID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] OrgNetWorkID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] HFUHF;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] StatusCode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ProductType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TradeType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Exectype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] FCMNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] ORDERNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] INVESTORACNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] SUBACT;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] COMMODITYID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] BUYSELLCODE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ORDERTYPE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] SIGN;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public char[] ORDERPRICE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] ORDERQUANTITY;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ORDERCONDITION;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] OPENOFFSETFLAG;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] ORDID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] SEQUENCENO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] AE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] ODRSRC;
            /// <summary>
            /// 100 chars at record offsets 129 to 228, the widest field in this layout.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
            public char[] SNDQMSGTXT;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public char[] MSGCODE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ODRMEDIA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] R6NetWorkID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] VIPFLAG;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] SRCID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ORDER_SRC;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] INFOR_SRC;
            /// <summary>
            /// 8 filler chars at 247 to 254, so TERMINALCODE lands at 255 and the record totals 256
            /// bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] FILLER;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TERMINALCODE;
        }

        /// <summary>
        /// The 256-byte handshake layout (1+3+5+246+1) that getBRANEREXHandShake fills in by hand.
        /// It has ESCCODE at 0, ACK at 1 to 3, PORT at 4 to 8, Empty at 9 to 254 and TERMINALCODE
        /// at 255.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct BRANEREXHandShake
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ESCCODE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] ACK;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] PORT;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 246)]
            public char[] Empty;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TERMINALCODE;
        }

        /// <summary>
        /// A 256-byte record that shares BRANEREXOrder's fields through ProductType (offset 36).
        /// From offset 37 it diverges: RECORDTYPE at 37, BROKERID at 38 to 44, MATCHPRICE at 87 to
        /// 95 and MATCHQUNTITY at 96 to 100. Field offsets from the other layouts cannot be reused
        /// here past 36.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct BRANEREXMatchReply
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ESCCODE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Systemtype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] MessageType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] MessageTime;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] NetWorkID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] OrgNetWorkID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] HFUHF;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] StatusCode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ProductType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] RECORDTYPE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] BROKERID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] ORDERNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] INVESTORACNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] INVESTORFLAG;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] SUBACT;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] PRODID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] BUYSELLCODE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ORDERTYPE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public char[] MATCHPRICE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] MATCHQUNTITY;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] OC_CODE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] MATCHTIME;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] SEQUENCENO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] AE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] ODRSRC;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] R6NetWorkID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] offset_mark;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] VIPFLAG;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] SRCID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public char[] MATCH_TIME9;
            /// <summary>
            /// 108 filler chars at 147 to 254, keeping TERMINALCODE at offset 255.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 108)]
            public char[] FILLER;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TERMINALCODE;


        }

        /// <summary>
        /// A 256-byte record with the same prefix as BRANEREXMatchReply through PRODID (0 to 84).
        /// It then adds two legs: PRODID1, BUYSELLCODE1, MATCHPRICE1 and MATCHQUNTITY1 at 85 to
        /// 109, and PRODID2 and its fields at 110 to 134. Because of the legs, its filler shrinks
        /// to 58 chars.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct BRANEREXMutiMatchReply
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ESCCODE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Systemtype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] MessageType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] MessageTime;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] NetWorkID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] OrgNetWorkID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] HFUHF;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] StatusCode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ProductType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] RECORDTYPE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] BROKERID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] ORDERNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] INVESTORACNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] INVESTORFLAG;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] SUBACT;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] PRODID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] PRODID1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] BUYSELLCODE1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public char[] MATCHPRICE1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] MATCHQUNTITY1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] PRODID2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] BUYSELLCODE2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public char[] MATCHPRICE2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] MATCHQUNTITY2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] BUYSELLCODE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ORDERTYPE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] SIGN;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public char[] PRICE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] MATCHQUNTITY;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] OC_CODE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] MATCHTIME;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] SEQUENCENO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] AE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] ODRSRC;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] R6NetWorkID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] VIPFLAG;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] SRCID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public char[] MATCH_TIME9;
            /// <summary>
            /// 58 filler chars at 197 to 254; the two legs use up the room that the single-match
            /// layout leaves as filler.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 58)]
            public char[] FILLER;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TERMINALCODE;


        }

        /// <summary>
        /// The 256-byte order body (its field widths sum to 255 plus the terminal char). NetWorkID
        /// is at 12 to 21 and OrgNetWorkID at 22 to 31. Inside a wrapped message those land at 262
        /// and 272, the offset getSOLNOBEXRawDataPSGRAWOldNetworkid reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct BRANEREXOrder
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ESCCODE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Systemtype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] MessageType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] MessageTime;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] NetWorkID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] OrgNetWorkID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] HFUHF;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] StatusCode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ProductType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TradeType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Exectype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] FCMNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] ORDERNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] INVESTORACNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] SUBACT;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] COMMODITYID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] BUYSELLCODE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ORDERTYPE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] SIGN;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public char[] ORDERPRICE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] ORDERQUANTITY;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ORDERCONDITION;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] OPENOFFSETFLAG;
            /// <summary>
            /// 15 chars at offsets 104 to 118. The reply layouts use the same region for fields
            /// such as ORDID, BEFOREQUANTITY or SEQUENCENO.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
            public char[] MachineID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] AE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] ODRSRC;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ODRMEDIA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] SRCID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ORDER_SRC;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] INFOR_SRC;
            /// <summary>
            /// 121 filler chars at 134 to 254, so TERMINALCODE sits at offset 255.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 121)]
            public char[] FILLER;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TERMINALCODE;
        }

        /// <summary>
        /// A 256-byte record with the common prefix through StatusCode (0 to 35). It has no product
        /// type, price or quantity. It follows with FCMNO at 36 to 42, ACTNO at 43 to 49, SUBACT at
        /// 50 to 56, COMMODITYID at 57 to 76 and MachineID at 77 to 91.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct BRANEREXOrderAllDelete
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ESCCODE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Systemtype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] MessageType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] MessageTime;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] NetWorkID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] OrgNetWorkID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] HFUHF;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] StatusCode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] FCMNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] ACTNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] SUBACT;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] COMMODITYID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
            public char[] MachineID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] AE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] ODRSRC;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] SRCID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ORDER_SRC;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] INFOR_SRC;
            /// <summary>
            /// 149 filler chars at 106 to 254; the shorter field list leaves more padding than in
            /// BRANEREXOrder.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 149)]
            public char[] FILLER;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TERMINALCODE;
        }

        /// <summary>
        /// A 256-byte record holding a sequence range: Datatype at 1, STRSEQUENCENO at 2 to 11 and
        /// ENDSEQUENCENO at 12 to 21. Offsets 22 to 31 are filler here, so
        /// getSOLNOBEXRawDataPSGRAWOldNetworkid on a message with this body returns filler bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct BRANEREXOrderCover
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ESCCODE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Datatype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] STRSEQUENCENO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] ENDSEQUENCENO;
            /// <summary>
            /// 233 filler chars at 22 to 254, keeping the terminal char at 255.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 233)]
            public char[] FILLER;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TERMINALCODE;
        }

        /// <summary>
        /// A 256-byte record matching BRANEREXOrder through OPENOFFSETFLAG (0 to 103). It then adds
        /// BEFOREQUANTITY at 104 to 108, AFTERQUANTITY at 109 to 113, ORDID at 114 to 120,
        /// RECEIVETIME at 121 to 128 and SEQUENCENO at 129 to 138.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct BRANEREXReply
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ESCCODE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Systemtype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] MessageType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] MessageTime;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] NetWorkID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] OrgNetWorkID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] HFUHF;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] StatusCode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ProductType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TradeType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Exectype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] FCMNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] ORDERNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] INVESTORACNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] SUBACT;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] COMMODITYID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] BUYSELLCODE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ORDERTYPE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] SIGN;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public char[] ORDERPRICE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] ORDERQUANTITY;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ORDERCONDITION;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] OPENOFFSETFLAG;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] BEFOREQUANTITY;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] AFTERQUANTITY;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] ORDID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] RECEIVETIME;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] SEQUENCENO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] AE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] ODRSRC;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ODRMEDIA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] R6NetWorkID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] VIPFLAG;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] SRCID;
            /// <summary>
            /// 9 chars at 157 to 165, beside the 8-char RECEIVETIME at 121 to 128.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public char[] RECEIVETIME9;
            /// <summary>
            /// 89 filler chars at 166 to 254, so the record still ends with TERMINALCODE at 255.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 89)]
            public char[] FILLER;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TERMINALCODE;
        }

        /// <summary>
        /// A 256-byte record sharing the prefix through ProductType (0 to 36). It then carries
        /// RECORDTYPE at 37 and TRANSCODE at 38, so BROKERID sits at 39 to 45, one byte later than
        /// in BRANEREXMatchReply.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct BRANEREXReplyDelete
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ESCCODE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Systemtype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] MessageType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] MessageTime;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] NetWorkID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] OrgNetWorkID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] HFUHF;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] StatusCode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] ProductType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] RECORDTYPE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TRANSCODE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] BROKERID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] ORDERNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] INVESTORACNO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] SUBACT;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] PRODID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] BUYSELLCODE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] BEFOREQUANTITY;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] AFTERQUANTITY;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] RECEIVETIME;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] ORDID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] SEQUENCENO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] AE;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] ODRSRC;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public char[] R6NetWorkID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] VIPFLAG;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] SRCID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public char[] RECEIVE_TIME9;
            /// <summary>
            /// 108 filler chars at 147 to 254 close the record at 256 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 108)]
            public char[] FILLER;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] TERMINALCODE;
        }
        #endregion

        /// <summary>
        /// Builds the 256-byte BRANEREXHandShake record directly in a byte array rather than
        /// through marshaling. A null Port throws, and non-ASCII characters become '?' under
        /// Encoding.ASCII.
        /// </summary>
        public static byte[] getBRANEREXHandShake(string Port)
        {
            // Spaces fill every byte first, so Empty (9 to 254) and any unused port positions read
            // as blanks.
            byte[] buffer = new byte[256];
            for (int i = 0; i < 256; i++)
                buffer[i] = 0x20;//space
            // ESCCODE at offset 0, followed by the three ACK letters at 1 to 3.
            buffer[0] = 0x1B;
            buffer[1] = (byte)'A';
            buffer[2] = (byte)'C';
            buffer[3] = (byte)'K';
            // The port is left-padded with '0' to five digits at offsets 4 to 8. For example,
            // "8080" becomes "08080". A string longer than five characters is not cut and spills
            // past offset 8 into the Empty area.
            Array.Copy(Encoding.ASCII.GetBytes(Port.PadLeft(5, '0')), 0, buffer, 4, Port.PadLeft(5, '0').Length);
            // The terminal byte at 255 matches TERMINALCODE's position in the handshake layout.
            buffer[255] = 0x0A;
            return buffer;
        }
        /// <summary>
        /// Decodes a 256-byte order body, such as the result of getBRANEREXRaw, into a
        /// BRANEREXOrder. The array must start at the body's first byte, not at the message head.
        /// The value passed in is only used to learn the size, and is replaced.
        /// </summary>
        public static void ByteArrayToBRANEREXOrderStructure(byte[] bytearray, ref BRANEREXOrder obj)
        {
            // Marshal.SizeOf boxes obj and measures its layout, here 256 bytes. The array contents
            // of the incoming value do not matter.
            int rawsize = Marshal.SizeOf(obj);
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            try
            {
                // Throws if bytearray holds fewer than rawsize bytes; any bytes past rawsize are
                // ignored.
                Marshal.Copy(bytearray, 0, buffer, rawsize);
                // PtrToStructure creates fresh arrays for every ByValArray field, so the result
                // shares no storage with bytearray.
                obj = (BRANEREXOrder)Marshal.PtrToStructure(buffer, typeof(BRANEREXOrder));
            }
            finally
            {
                // Runs even when the copy throws, so the unmanaged block is released on every
                // path.
                Marshal.FreeHGlobal(buffer);
            }
        }
        /// <summary>
        /// Same steps as the order decoder, for a 256-byte match reply body. Its fields differ from
        /// BRANEREXOrder after offset 36.
        /// </summary>
        public static void ByteArrayToBRANEREXMatchReplyStructure(byte[] bytearray, ref BRANEREXMatchReply obj)
        {
            int rawsize = Marshal.SizeOf(obj);
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            try
            {
                Marshal.Copy(bytearray, 0, buffer, rawsize);
                obj = (BRANEREXMatchReply)Marshal.PtrToStructure(buffer, typeof(BRANEREXMatchReply));
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
        /// <summary>
        /// Decodes a 256-byte two-leg match reply body; the leg fields start at offset 85.
        /// </summary>
        public static void ByteArrayToBRANEREXMutiMatchReplyStructure(byte[] bytearray, ref BRANEREXMutiMatchReply obj)
        {
            int rawsize = Marshal.SizeOf(obj);
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            try
            {
                Marshal.Copy(bytearray, 0, buffer, rawsize);
                obj = (BRANEREXMutiMatchReply)Marshal.PtrToStructure(buffer, typeof(BRANEREXMutiMatchReply));
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Decodes a 256-byte reply body whose first 104 bytes line up with BRANEREXOrder.
        /// </summary>
        public static void ByteArrayToBRANEREXReplyStructure(byte[] bytearray, ref BRANEREXReply obj)
        {
            int rawsize = Marshal.SizeOf(obj);
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            try
            {
                Marshal.Copy(bytearray, 0, buffer, rawsize);
                obj = (BRANEREXReply)Marshal.PtrToStructure(buffer, typeof(BRANEREXReply));
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
        /// <summary>
        /// Decodes a 256-byte error reply body; SNDQMSGTXT comes out as 100 chars with any padding
        /// kept.
        /// </summary>
        public static void ByteArrayToBRANEREXErrorReplyStructure(byte[] bytearray, ref BRANEREXErrorReply obj)
        {
            int rawsize = Marshal.SizeOf(obj);
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            try
            {
                Marshal.Copy(bytearray, 0, buffer, rawsize);
                obj = (BRANEREXErrorReply)Marshal.PtrToStructure(buffer, typeof(BRANEREXErrorReply));
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
        /// <summary>
        /// Decodes a 256-byte delete reply body, which has the extra TRANSCODE byte at 38.
        /// </summary>
        public static void ByteArrayToBRANEREXReplyDeleteStructure(byte[] bytearray, ref BRANEREXReplyDelete obj)
        {
            int rawsize = Marshal.SizeOf(obj);
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            try
            {
                Marshal.Copy(bytearray, 0, buffer, rawsize);
                obj = (BRANEREXReplyDelete)Marshal.PtrToStructure(buffer, typeof(BRANEREXReplyDelete));
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
        /// <summary>
        /// Decodes a whole 507-byte message, head included, so the caller passes the full buffer
        /// rather than the body. The nested BRANEREXOrder comes out the same as decoding
        /// getBRANEREXRaw's result separately. Bytes that went through EncodeData must pass through
        /// DecodeData first, or every field after offset 50 comes out rotated.
        /// </summary>
        public static void ByteArrayToDDSCPSGOrderStructure(byte[] bytearray, ref DDSCPSGOrder obj)
        {
            int rawsize = Marshal.SizeOf(obj);
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            try
            {
                Marshal.Copy(bytearray, 0, buffer, rawsize);
                // Nested structs are laid out inline, so HEAD, HEAD2 and BRANEREXOrder fill 0 to
                // 49, 50 to 249 and 250 to 505.
                obj = (DDSCPSGOrder)Marshal.PtrToStructure(buffer, typeof(DDSCPSGOrder));
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
        /// <summary>
        /// Decodes a whole 506-byte message; the body stays as raw bytes in Data, with no field
        /// parsing.
        /// </summary>
        public static void ByteArrayToDDSCCAOrderStructure(byte[] bytearray, ref DDSCCAOrder obj)
        {
            int rawsize = Marshal.SizeOf(obj);
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            try
            {
                Marshal.Copy(bytearray, 0, buffer, rawsize);
                obj = (DDSCCAOrder)Marshal.PtrToStructure(buffer, typeof(DDSCCAOrder));
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Reads USERID (offsets 18 to 37) as ASCII without trimming its padding. Throws if the
        /// buffer is shorter than 38 bytes.
        /// </summary>
        public static string getSOLNOBEXRawDataUserId(byte[] buffer)
        {
            return System.Text.Encoding.ASCII.GetString(buffer, 18, 20);
        }
        /// <summary>
        /// Reads COMPANY (38 to 44); the buffer needs at least 45 bytes.
        /// </summary>
        public static string getSOLNOBEXRawDataCompany(byte[] buffer)
        {
            return System.Text.Encoding.ASCII.GetString(buffer, 38, 7);
        }
        /// <summary>
        /// Reads the single SOURCECODE byte at 45 as a one-character string.
        /// </summary>
        public static string getSOLNOBEXRawDataSourceCode(byte[] buffer)
        {
            return System.Text.Encoding.ASCII.GetString(buffer, 45, 1);
        }
        /// <summary>
        /// Reads Note1 from SOLNOBEXHead2 (offsets 100 to 149).
        /// </summary>
        public static string getSOLNOBEXRawDataNote_AP(byte[] buffer)
        {
            return System.Text.Encoding.ASCII.GetString(buffer, 100, 50);
        }
        /// <summary>
        /// Reads Note2 (offsets 150 to 199).
        /// </summary>
        public static string getSOLNOBEXRawDataNote_API(byte[] buffer)
        {
            return System.Text.Encoding.ASCII.GetString(buffer, 150, 50);
        }
        /// <summary>
        /// Reads Note3 (offsets 200 to 249), the last header bytes before the body.
        /// </summary>
        public static string getSOLNOBEXRawDataNote_AE(byte[] buffer)
        {
            return System.Text.Encoding.ASCII.GetString(buffer, 200, 50);
        }
        /// <summary>
        /// Reads offset 46, the byte SOLNOBEXHead names FLAG.
        /// </summary>
        public static string getSOLNOBEXRawDataFKey(byte[] buffer)
        {
            return System.Text.Encoding.ASCII.GetString(buffer, 46, 1);
        }
        /// <summary>
        /// Copies the 256-byte body at 250 to 505 into a new array, so the buffer needs at least
        /// 506 bytes. For a 507-byte DDSCPSG message, the trailing byte at 506 is left out.
        /// </summary>
        public static byte[] getSOLNOBEXRawDataPSGRAW(byte[] buffer)
        {
            byte[] result = new byte[256];
            Array.Copy(buffer, 250, result, 0, 256);
            return result;
        }
        /// <summary>
        /// Copies 10 bytes from 272 to 281, which is 250 + 22, the OrgNetWorkID slot in BRANEREX
        /// bodies that start with the common prefix. Returns raw bytes, not text.
        /// </summary>
        public static byte[] getSOLNOBEXRawDataPSGRAWOldNetworkid(byte[] buffer)
        {
            byte[] result = new byte[10];
            Array.Copy(buffer, 272, result, 0, 10);
            return result;
        }
        /// <summary>
        /// Copies the same 250 to 505 range as getSOLNOBEXRawDataPSGRAW. The result is a new array,
        /// so changing it leaves the source buffer untouched.
        /// </summary>
        public static byte[] getBRANEREXRaw(byte[] buffer)
        {
            byte[] result = new byte[256];
            Array.Copy(buffer, 250, result, 0, 256);
            return result;
        }
        /// <summary>
        /// Reads oldseq (offsets 50 to 74) as ASCII.
        /// </summary>
        public static string getSOLNOBEXRawDataOldSeq(byte[] buffer)
        {
            return System.Text.Encoding.ASCII.GetString(buffer, 50, 25);
        }
        /// <summary>
        /// Reads newseq (offsets 75 to 99) as ASCII.
        /// </summary>
        public static string getSOLNOBEXRawDataNewSeq(byte[] buffer)
        {
            return System.Text.Encoding.ASCII.GetString(buffer, 75, 25);
        }
        /// <summary>
        /// Reads MESSAGETIME (offsets 1 to 17), skipping the HEAD byte at 0.
        /// </summary>
        public static string getSOLNOBEXMessageTime(byte[] buffer)
        {
            return System.Text.Encoding.ASCII.GetString(buffer, 1, 17);
        }

        /// <summary>
        /// Left Shift 1 bits
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static byte[] EncodeData(byte[] buffer)
        {
            // The BitArray copies the buffer, indexing bits least-significant first, so the
            // caller's array is not changed. Count > 8 means at least two bytes; empty or one-byte
            // input comes back as the same array. Buffers of 2 to 50 bytes hit an out-of-range
            // index at bit 400. At 51 bytes the rotation is a no-op.
            BitArray Ori = new BitArray(buffer);
            if (Ori.Count > 8)
                return SockClientParserFunction.BitArrayToByteArray(SockClientParserFunction.BitArrayToShiftLeft(Ori));
            else
                return buffer;
        }
        /// <summary>
        /// Right Shift 1 bits
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static byte[] DecodeData(byte[] buffer)
        {
            // Reverses EncodeData over the same bit range, so DecodeData(EncodeData(x)) gives back
            // x's bytes. It keeps the same size limits: input of one byte or less is returned
            // unchanged.
            BitArray Ori = new BitArray(buffer);
            if (Ori.Count > 8)
                return SockClientParserFunction.BitArrayToByteArray(SockClientParserFunction.BitArrayToShiftRight(Ori));
            else
                return buffer;
        }

        /// <summary>
        /// Packs bits back into bytes. Length is a multiple of 8 for BitArrays built from byte
        /// arrays, as here, so dividing by 8 loses nothing.
        /// </summary>
        public static byte[] BitArrayToByteArray(BitArray bits)
        {
            byte[] ret = new byte[bits.Length / 8];
            // CopyTo packs the bits least-significant first, the reverse of how the BitArray
            // constructor unpacked them.
            bits.CopyTo(ret, 0);
            return ret;
        }

        public static BitArray BitArrayToShiftLeft(BitArray bits)
        {
            // Marshal.SizeOf(SOLNOBEXHead) is 50, so bit 400 is the first bit moved and the whole
            // 50-byte head is kept as is.
            int startIndex = Marshal.SizeOf(typeof(SOLNOBEXHead));
            // Bit 400 is saved before the loop overwrites it, so it can wrap to the other end.
            bool wrappedBit = bits[startIndex * 8];
            
            //移動指定開始位置到最後
            for (int i = 1 + (startIndex * 8); i <= bits.Count - 8; i++)
            {
                // Each bit moves to the next lower index. Within a byte, the value shifts right by
                // one and takes the next byte's low bit as its high bit. For example, bytes 0x02,
                // 0x01 at offsets 50 and 51 make byte 50 become 0x81. For a 506-byte buffer the
                // range is 400 to 4040.
                bits[i - 1] = bits[i];
            }
            // The saved bit lands at index Count - 8, the low bit of the last byte. The last
            // byte's other seven bits are outside the rotation.
            bits[bits.Count - 8] = wrappedBit;
            // The same BitArray is returned, changed in place.
            return bits;
        }
        public static BitArray BitArrayToShiftRight(BitArray bits)
        {
            // Same start, bit 400, as the forward rotation, so the two undo each other.
            int startIndex = Marshal.SizeOf(typeof(SOLNOBEXHead));
            // Saves the bit at Count - 8, where the forward rotation put the wrapped bit.
            bool wrappedBit = bits[bits.Count - 8];

            for (int i = bits.Count - 8 - 1; i >= startIndex * 8; i--)
            {
                // The loop walks downward so each bit is read before a lower step overwrites its
                // destination. Every bit from 400 to Count - 9 moves up one index.
                bits[i + 1] = bits[i];
            }
            // Puts the saved bit back at index 400, the first bit of byte 50, restoring the order
            // before encoding.
            bits[startIndex * 8] = wrappedBit;
            return bits;
        }
        /// <summary>
        /// Serializes any layout struct into a new byte array sized by Marshal.SizeOf of its
        /// runtime type. For example, a DDSCPSGOrder gives 507 bytes and a BRANEREXOrder 256. The
        /// boxed argument means the size follows the actual struct passed, not a declared type.
        /// </summary>
        public static byte[] StructureToByteArray(object structObj)
        {
            int size = Marshal.SizeOf(structObj);
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            try
            {
                // fDeleteOld is false because the block was just allocated and holds no earlier
                // structure to release.
                Marshal.StructureToPtr(structObj, structPtr, false);
                byte[] byteArray = new byte[size];
                // The bytes are copied out into managed memory before the finally block frees the
                // unmanaged buffer.
                Marshal.Copy(structPtr, byteArray, 0, size);
                return byteArray;
            }
            finally
            {
                Marshal.FreeHGlobal(structPtr);
            }
        }
    }
}
