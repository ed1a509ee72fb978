/*
 * Holds message byte codes and two packed 50-byte header layouts, plus static helpers that move
 * structs to and from raw bytes through unmanaged memory. StructureToByteArray serialises a
 * struct, and ParserStruct<T> reads one back from a byte array. EncodeData and DecodeData
 * transform only the bytes after the header by moving bits one place inside a BitArray. Buffers of
 * 50 bytes or fewer are returned unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace zendavex.trade
{
    public class SocketRaw
    {
        /// <summary>
        /// Both Header (1+9+9+9+20+2) and FAccountHeader (1+9+10+3+3+7+15+2) total 50 bytes, so
        /// bits 0 to 399 are the header that EncodeData and DecodeData leave in place.
        /// </summary>
        public const int HEADER_LENGTH = 50;

        public const byte Connecting = 1;
        public const byte Connected = 2;
        public const byte RegTradeAct = 4;
        public const byte Cover = 3;
        public const byte End = 10;
        public const byte Alive = 19;
        public const byte FAcount = 17;
        public const byte GeneralTrade = 32;
        public const byte GeneralTradeForAE = (byte)'/';
        public const byte Other = 34;
        public const byte ProgramTrade = 160;
        public const byte ProgramTradeReply = 161;
        public const byte Reply = 64;
        public const byte ReplyError = 65;
        public const byte ReplyFill = 66;
        public const byte Subscribe = 80;
        public const byte unSubscribe = 81;
        public const byte ReplyFMarket = 82;
        public const byte QueryFMarket = 83;

        #region [StructureToByteArray]
        /// <summary>
        /// Marshals the struct into unmanaged memory of its marshalled size and copies that block
        /// into a new array; finally frees the memory even if marshalling throws.
        /// </summary>
        public static byte[] StructureToByteArray(object structObj)
        {
            int length = Marshal.SizeOf(structObj);
            IntPtr ptr = Marshal.AllocHGlobal(length);
            try
            {
                Marshal.StructureToPtr(structObj, ptr, false);
                byte[] bytes = new byte[length];
                Marshal.Copy(ptr, bytes, 0, length);
                return bytes;
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }
        #endregion
        #region [BitArrayToByteArray]
        /// <summary>
        /// Packs eight bits per byte; Length / 8 drops any partial byte, which cannot arise for a
        /// BitArray built from a byte[].
        /// </summary>
        public static byte[] BitArrayToByteArray(BitArray bits)
        {
            

            byte[] ret = new byte[bits.Length / 8];

            bits.CopyTo(ret, 0);

            return ret;
        }
        #endregion
        #region [EncodeData]
        /// <summary>
        /// The length guard ensures that the shift methods have a bit at index 400. The bits are
        /// copied into a new BitArray, so the input array is not modified; short buffers come back
        /// as the same instance.
        /// </summary>
        public static byte[] EncodeData(byte[] buffer)
        {
            BitArray bits = new BitArray(buffer);

            if (bits.Count > HEADER_LENGTH * 8)
                return BitArrayToByteArray(BitArrayToShiftLeft(bits));
            else
                return buffer;
        }
        #endregion
        #region [DecodeData]
        /// <summary>
        /// Same guard as EncodeData, applying BitArrayToShiftRight instead.
        /// </summary>
        public static byte[] DecodeData(byte[] buffer)
        {
            BitArray bits = new BitArray(buffer);

            if (bits.Count > HEADER_LENGTH * 8)
                return BitArrayToByteArray(BitArrayToShiftRight(bits));
            else
                return buffer;
        }
        #endregion
        #region [BitArrayToShiftLeft]
        /// <summary>
        /// Works in place. Saves bit 400 (lowest bit of the first byte after the header), moves
        /// bits 401 to Count-9 each down one place, then writes the saved bit into the final bit.
        /// For 60 bytes, Count is 480, i runs 401..471 filling 400..470, and the saved bit lands at
        /// 479.
        /// </summary>
        public static BitArray BitArrayToShiftLeft(BitArray bits)
        {
            bool bit = bits[HEADER_LENGTH * 8];

            for (int i = (1 + (HEADER_LENGTH * 8)); i < bits.Count - 8; i++)
            {
                bits[i - 1] = bits[i];
            }

            bits[bits.Count - 1] = bit;

            return bits;
        }
        #endregion
        #region [BitArrayToShiftRight]
        /// <summary>
        /// Saves the final bit and walks downward from Count-9 to 400, so each bit is read before
        /// it is overwritten. It then puts the saved bit at 400; for 480 bits, 400..471 move to
        /// 401..472.
        /// </summary>
        public static BitArray BitArrayToShiftRight(BitArray bits)
        {
            bool bit = bits[bits.Count - 1];

            for (int i = (bits.Count - 8 - 1); i >= HEADER_LENGTH * 8; i--)
            {
                bits[i + 1] = bits[i];
            }

            bits[HEADER_LENGTH * 8] = bit;

            return bits;
        }
        #endregion

        /// <summary>
        /// Pack = 1 removes padding, so the fields marshal to exactly HEADER_LENGTH bytes in
        /// declaration order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Header
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] HEAD;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public byte[] MESSAGETIME;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public byte[] OLDSEQ;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public byte[] NEWSEQ;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] USERID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] LENGTH;
        }

        public static class ParserStruct<T>
        {
            /// <summary>
            /// The size comes from obj's current value, so obj must be non-null and bytearray must
            /// hold that many bytes, or the copy throws.
            /// </summary>
            public static void ByteArrayToStructure(Byte[] bytearray, ref T obj)
            {
                int datasize = Marshal.SizeOf((object)obj);
                IntPtr buff = Marshal.AllocHGlobal(datasize);
                try
                {
                    Marshal.Copy(bytearray, 0, buff, datasize);

                    obj = (T)Marshal.PtrToStructure(buff, typeof(T));
                }
                finally
                {
                    Marshal.FreeHGlobal(buff);
                }
            }

            /// <summary>
            /// Reads from offset index, so bytearray needs index plus the struct size bytes.
            /// </summary>
            public static void ByteArrayToStructure(Byte[] bytearray, Int32 index, ref T obj)
            {
                int datasize = Marshal.SizeOf((object)obj);
                IntPtr buff = Marshal.AllocHGlobal(datasize);
                try
                {
                    Marshal.Copy(bytearray, index, buff, datasize);

                    obj = (T)Marshal.PtrToStructure(buff, typeof(T));
                }
                finally
                {
                    Marshal.FreeHGlobal(buff);
                }
            }
        }

        /// <summary>
        /// Also 50 bytes, with a 10-byte SEQ and function, system, return-code and DATA fields in
        /// place of Header's sequence and USERID fields.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct FAccountHeader
        {
            /// <summary>通訊代碼</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] HEAD;//通訊代碼

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public Byte[] MESSAGETIME;//傳送時間

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] SEQ;//傳送序號

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public Byte[] FUNCTION;//功能碼

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public Byte[] SYSTEMCODE;//系統代號

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public Byte[] RETURNCODE;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
            public Byte[] DATA;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public Byte[] LENGTH;
        }

    }
}
