/*
 * Static helpers convert product IDs and prices between text, fixed-width digit strings and
 * big-endian binary integers, and convert longs to and from base 36. getMultipleKind picks a
 * separator for a product ID, and getMultipleProductID then uses that separator and the ID's
 * length to cut the ID into two derived IDs at fixed character offsets. Prices are described by h
 * integer digits and t fraction digits: setPrice and setPriceByte write them with no decimal
 * point, and getPrice reads such a string back. getPriceCOMP and setPriceCOMP pack prices into 2-,
 * 4- or 8-byte integers and unpack them, and the byte size comes from h+t. The class keeps no
 * state.
 */
using System;
using System.Data;

namespace com.solnobex.BI
{
	/// <summary>
	/// Summary description for Function.
	/// </summary>
	public class Function
	{
		public Function()
		{
		}
        #region 自訂函數

        /// <summary>
        /// Kind "3" checks "/", ":" and "-" in that order, so an ID containing both "/" and ":"
        /// gives "/", and an ID with none of them gives "0". Kind "4" always gives "/", and any
        /// other kind gives "0". A null ProductId throws at the Trim before the switch is reached.
        /// </summary>
        public static string getMultipleKind(string ProductKind, string ProductId)
        {
            string MultipleKind = "0";
            int len = ProductId.Trim().Length;
            switch (ProductKind)
            {
                case "3":
                    if (ProductId.Contains("/"))
                    {
                        MultipleKind = "/";
                    }
                    else
                    {
                        if (ProductId.Contains(":")) MultipleKind = ":";
                        else if (ProductId.Contains("-")) MultipleKind = "-";
                        else MultipleKind = "0";

                    }
                    break;
                case "4":
                    MultipleKind = "/";
                    break;
                default:
                    break;
            }
            return MultipleKind;

        }

        /// <summary>
        /// Separator "0" sets both entries to empty strings. Any separator or length without a case
        /// leaves both entries null. Offsets are counted from the start of the untrimmed string,
        /// and Substring throws if the string is too short for them.
        /// </summary>
        public static string[] getMultipleProductID(string MultipleKind, string ProductId)
        {
            string[] MultipleID = new string[2];
            int len = ProductId.Trim().Length;
            switch (MultipleKind)
            {
                case "0":
                    MultipleID[0] = string.Empty;
                    MultipleID[1] = string.Empty;
                    break;
                case "/":
                    switch (len)
                    {
                        // Example: "ABC12/34" gives "ABC12" and "ABC34", so both IDs share the
                        // first three characters.
                        case 8:
                            MultipleID[0] = ProductId.Substring(0, 3) + ProductId.Substring(3, 2);
                            MultipleID[1] = ProductId.Substring(0, 3) + ProductId.Substring(6, 2);
                            break;
                        // Example: "ABC12/DEF34" gives "ABC12" and "DEF34".
                        case 11:
                            MultipleID[0] = ProductId.Substring(0, 3) + ProductId.Substring(3, 2);
                            MultipleID[1] = ProductId.Substring(6, 3) + ProductId.Substring(9, 2);
                            break;
                        // If character 10 is "/", both IDs share characters 3-7 and differ in
                        // their 3-character head and 2-character tail. Otherwise they share the
                        // head and the tail (characters 14-15) and differ in the middle five
                        // characters, taken from 3-7 and from 9-13.
                        case 16:
                            if (ProductId.Substring(10, 1) == "/")
                            {
                                MultipleID[0] = ProductId.Substring(0, 3) + ProductId.Substring(3, 5) + ProductId.Substring(8, 2);
                                MultipleID[1] = ProductId.Substring(11, 3) + ProductId.Substring(3, 5) + ProductId.Substring(14, 2);
                            }
                            else
                            {
                                MultipleID[0] = ProductId.Substring(0, 3) + ProductId.Substring(3, 5) + ProductId.Substring(14, 2);
                                MultipleID[1] = ProductId.Substring(0, 3) + ProductId.Substring(9, 5) + ProductId.Substring(14, 2);
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case ":":
                    switch (len)
                    {
                        // Example: "ABC12345XY:ZW" gives "ABC12345XY" and "ABC12345ZW".
                        case 13:
                            MultipleID[0] = ProductId.Substring(0, 3) + ProductId.Substring(3, 5) + ProductId.Substring(8, 2);
                            MultipleID[1] = ProductId.Substring(0, 3) + ProductId.Substring(3, 5) + ProductId.Substring(11, 2);
                            break;
                        // The first ID is the first ten characters. The second keeps the first
                        // three characters and takes characters 11-15 and 16-17.
                        case 18:
                            MultipleID[0] = ProductId.Substring(0, 3) + ProductId.Substring(3, 5) + ProductId.Substring(8, 2);
                            MultipleID[1] = ProductId.Substring(0, 3) + ProductId.Substring(11, 5) + ProductId.Substring(16, 2);
                            break;
                        default:
                            break;
                    }
                    break;
                // No length is checked here. The offsets match the 13-character ":" case, so the
                // ID needs at least 13 characters.
                case "-":
                    MultipleID[0] = ProductId.Substring(0, 3) + ProductId.Substring(3, 5) + ProductId.Substring(8, 2);
                    MultipleID[1] = ProductId.Substring(0, 3) + ProductId.Substring(3, 5) + ProductId.Substring(11, 2);
                    break;
                default:
                    break;
            }
            return MultipleID;
        }

        /// <summary>
        /// Inserts a point after the first h characters and appends the next t characters, so h=3,
        /// t=2 with "01250" parses as 12.50. The string must be at least h+t characters long.
        /// </summary>
        public static decimal getPrice(int h, int t, string OrderPrice)
        {
            return Decimal.Parse(OrderPrice.Substring(0, h) + "." + OrderPrice.Substring(h, t));
        }

        /// <summary>
        /// Produces the same digits as setPrice, ASCII-encoded with one byte per character.
        /// </summary>
        public static byte[] setPriceByte(int h, int t, decimal OrderPrice)
        {
            // The sign is dropped, so -12.5 and 12.5 encode identically.
            if (OrderPrice < decimal.Zero)
            {
                OrderPrice = OrderPrice * decimal.MinusOne;
            }
            String[] OrderPriceSplit = OrderPrice.ToString().Split('.');
            if (OrderPriceSplit.Length > 1)
            {
                return System.Text.Encoding.ASCII.GetBytes(OrderPriceSplit[0].PadLeft(h, '0') + OrderPriceSplit[1].PadRight(t, '0'));
            }
            else
            {
                return System.Text.Encoding.ASCII.GetBytes(OrderPriceSplit[0].PadLeft(h, '0') + "".PadRight(t, '0'));
            }
        }

        /// <summary>
        /// Example: h=3, t=2 with 12.5 gives "012" + "50" = "01250". Padding only lengthens, so
        /// more than h integer digits, or trailing fraction zeros kept by the decimal's scale, make
        /// the result longer than h+t.
        /// </summary>
        public static string setPrice(int h, int t, decimal OrderPrice)
        {
            if (OrderPrice < decimal.Zero)
            {
                OrderPrice = OrderPrice * decimal.MinusOne;
            }
            String[] OrderPriceSplit = OrderPrice.ToString().Split('.');
            if (OrderPriceSplit.Length > 1)
            {
                return OrderPriceSplit[0].PadLeft(h, '0') + OrderPriceSplit[1].PadRight(t, '0');
            }
            else
            {
                // With no fraction t zeros are appended, so t=0 appends none.
                return OrderPriceSplit[0].PadLeft(h, '0') + "".PadRight(t, '0');
            }
        }

        /// <summary>
        /// Builds the h+t digit string as setPrice does, but pads the integer part with spaces,
        /// which integer parsing accepts. The string is parsed as an integer and returned
        /// most-significant byte first. An empty Sign selects an unsigned type and any other value
        /// a signed one, so a negative price with an empty Sign throws on parse. Example: h=3, t=2
        /// with 12.5 gives " 1250", and since h+t=5 this becomes UInt32 1250, bytes 00 00 04 E2.
        /// </summary>
        public static byte[] getPriceCOMP(string Sign, int h, int t, decimal Price)
        {
            int hLen = h + t;
            string[] P = Price.ToString().Split('.');
            string PS = "0";
            byte[] baPrice = null;

            if (P.Length > 1)
            {
                PS = P[0].PadLeft(h, ' ') + P[1].PadRight(t, '0');
                if (hLen > 9)
                {
                    baPrice = Sign == "" ? BitConverter.GetBytes(UInt64.Parse(PS)) : BitConverter.GetBytes(Int64.Parse(PS));
                    // BitConverter follows host byte order, so reversing on little-endian hosts
                    // makes the output big-endian everywhere.
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(baPrice);
                    }
                }
                else if (hLen > 4 && hLen <= 9)
                {
                    baPrice = Sign == "" ? BitConverter.GetBytes(UInt32.Parse(PS)) : BitConverter.GetBytes(Int32.Parse(PS));
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(baPrice);
                    }
                }
                else
                {
                    baPrice = Sign == "" ? BitConverter.GetBytes(UInt16.Parse(PS)) : BitConverter.GetBytes(Int16.Parse(PS));
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(baPrice);
                    }
                }
            }
            else
            {
                PS = P[0].PadLeft(h, ' ') + "".PadRight(t, '0');
                if (hLen > 9)
                {
                    baPrice = Sign == "" ? BitConverter.GetBytes(UInt64.Parse(PS)) : BitConverter.GetBytes(Int64.Parse(PS));
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(baPrice);
                    }
                }
                else if (hLen > 4 && hLen <= 9)
                {
                    baPrice = Sign == "" ? BitConverter.GetBytes(UInt32.Parse(PS)) : BitConverter.GetBytes(Int32.Parse(PS));
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(baPrice);
                    }
                }
                else
                {
                    baPrice = Sign == "" ? BitConverter.GetBytes(UInt16.Parse(PS)) : BitConverter.GetBytes(Int16.Parse(PS));
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(baPrice);
                    }
                }
            }
            return baPrice;
        }
        /// <summary>
        /// Inverse of getPriceCOMP: it reads an integer of the same width chosen from h+t and puts
        /// the point back t digits from the right. Example: bytes 00 00 04 E2 with h=3, t=2 read as
        /// 1250, which becomes "01250", then "012.50", and is returned as "12.50". Any exception,
        /// such as a null array or one too short for the width, returns "0".
        /// </summary>
        public static string setPriceCOMP(string Sign, int h, int t, byte[] Price)
        {
            try
            {
                int hLen = h + t;
                string PS = "";
                // The reversal happens in place, so the caller's array is left in host byte order
                // after the call.
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(Price);
                }

                // These width thresholds must stay identical to getPriceCOMP's, or a value would
                // be read with a different size than it was written with.
                if (hLen > 9)
                {
                    if (t > 0)
                    {
                        PS = Sign == "" ? BitConverter.ToUInt64(Price, 0).ToString() : BitConverter.ToInt64(Price, 0).ToString();
                        // Pads to h+t digits (after a minus sign) before inserting the point,
                        // so with t=2 a raw 5 becomes "0005" and then "00.05", and -5 "-00.05".
                        PS = PS.StartsWith("-") ? "-" + PS.Substring(1).PadLeft(hLen, '0') : PS.PadLeft(hLen, '0');
                        PS = PS.Substring(0, PS.Length - t) + "." + PS.Substring(PS.Length - t, t);
                    }
                    else
                    {
                        // With t=0 no padding and no point are added, and the raw integer text is
                        // returned after zero-trimming.
                        PS = Sign == "" ? BitConverter.ToUInt64(Price, 0).ToString() : BitConverter.ToInt64(Price, 0).ToString();
                    }
                }
                else if (hLen > 4 && hLen <= 9)
                {
                    if (t > 0)
                    {
                        PS = Sign == "" ? BitConverter.ToUInt32(Price, 0).ToString() : BitConverter.ToInt32(Price, 0).ToString();
                        PS = PS.StartsWith("-") ? "-" + PS.Substring(1).PadLeft(hLen, '0') : PS.PadLeft(hLen, '0');
                        PS = PS.Substring(0, PS.Length - t) + "." + PS.Substring(PS.Length - t, t);
                    }
                    else
                    {
                        PS = Sign == "" ? BitConverter.ToUInt32(Price, 0).ToString() : BitConverter.ToInt32(Price, 0).ToString();
                    }
                }
                else
                {
                    if (t > 0)
                    {
                        PS = Sign == "" ? BitConverter.ToUInt16(Price, 0).ToString() : BitConverter.ToInt16(Price, 0).ToString();
                        PS = PS.StartsWith("-") ? "-" + PS.Substring(1).PadLeft(hLen, '0') : PS.PadLeft(hLen, '0');
                        PS = PS.Substring(0, PS.Length - t) + "." + PS.Substring(PS.Length - t, t);
                    }
                    else
                    {
                        PS = Sign == "" ? BitConverter.ToUInt16(Price, 0).ToString() : BitConverter.ToInt16(Price, 0).ToString();
                    }
                }
                // Leading zeros are stripped (after a minus sign), so 0.05 comes back as ".05",
                // -0.05 as "-.05", and zero with t=0 as "0".
                PS = PS.StartsWith("-") ? "-" + PS.Substring(1).TrimStart('0') : PS.TrimStart('0');
                return PS == "" ? "0" : PS;
            }
            catch (Exception exp)
            {
                return "0";
            }
        }

        #region 三十六進位轉換函數
        /// <summary>
        /// 三十六進位轉換
        /// </summary>
        /// <param name="intValue">要轉為三十六進位的整數</param>
        /// <returns>字串</returns>
        public static string Int2String(long intValue)
        {
            // A negative value becomes a minus sign followed by the digits of its magnitude.
            if (intValue < 0) return "-" + Int2String(-intValue);
            string strValue = intValue == 0 ? "0" : string.Empty;
            string str36keys = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            // Each pass takes the lowest digit and prepends it. For example, 1295 yields 35 and
            // then 35, giving "ZZ", and 36 gives "10".
            while (intValue != 0)
            {
                int iRemainder = (int)(intValue % str36keys.Length);
                strValue = str36keys.Substring(iRemainder, 1) + strValue;
                intValue /= str36keys.Length;
            }
            return strValue;
        }
        /// <summary>
        /// 三十六進位數字字串轉為十進位整數
        /// </summary>
        /// <param name="strValue">三十六進位數字字串</param>
        /// <returns>整數</returns>
        public static long String2Int(string strValue)
        {
            // Only digits and upper-case letters are accepted. Any other character, including a
            // lower-case letter or the minus sign written by Int2String, makes the result 0. An
            // empty string passes the check and also yields 0.
            System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex("[^A-Z0-9]");
            if (!rex.IsMatch(strValue))
            {
                long intValue = 0;
                string str36keys = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
                // Drops leading zeros before the positional sum. An all-zero string has no
                // non-zero character to break on, so it stays whole and sums to 0.
                for (int i = 0; i < strValue.Length; i++)
                {
                    if (strValue.Substring(i, 1) != "0")
                    {
                        strValue = strValue.Substring(i, strValue.Length - i);
                        break;
                    }
                }
                // Adds each digit's index times 36 to the power of its place from the right, so
                // "ZZ" gives 35×36 + 35 = 1295.
                for (int i = 0; i < strValue.Length; i++)
                {
                    int iPos = str36keys.IndexOf(strValue.Substring(i, 1));
                    long lPow = strValue.Length - 1 - i;
                    lPow = (long)Math.Pow(str36keys.Length, lPow);
                    intValue = intValue + iPos * lPow;
                }
                return intValue;
            }
            else
            {
                return 0;
            }
        }
        #endregion
        #endregion 自訂函數

    }
}
