/*
 * Static helpers for a trading client. They classify product IDs by length and separator, split a
 * two-leg product ID into legs and sides, and convert prices to and from fixed-width digit
 * strings. They also gunzip BinaryFormatter payloads into a DataSet or string, map signing error
 * codes to messages, write method-call log lines and read text files. Apart from the static
 * PRICE_FORMAT field, the methods keep no state, so they can be called independently and in any
 * order. Every type name in a deserialized payload passes through DataSetBinder before the object
 * is built.
 */
using System;
using System.Data;
using System.Web;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using System.Globalization;
using System.Reflection;
using zendavex.tool;


namespace RENVORIO
{
    /// <summary>
    /// Holds only internal static methods, one static field and two nested classes, so callers use
    /// its members as Function.X without an instance.
    /// </summary>
    class Function
    {
        #region 從Log 找來的備用fun

            /// <summary>
            /// 取得複式交易行情編碼
            /// </summary>
            /// <param name="ProductKind"></param>
            /// <param name="ProductId"></param>
            /// <returns></returns>
            internal static string getMultipleKind(string ProductKind, string ProductId)
            {
                // Starts empty, so any ProductKind other than "3" or "4", and any kind-"3" ID that
                // matches no rule below, returns an empty string.
                string kind = "";
                // The length is taken after Trim, but the Contains tests below use the untrimmed
                // ID; a null ProductId throws here.
                int ProductIdLength = ProductId.Trim().Length;

                switch (ProductKind)
                {

                    case "3":
                        // A slash ID is classified by its trimmed length: 16 gives "1", 13 gives
                        // "2" and any other length keeps "". The slash test runs first, so an ID
                        // holding both "/" and ":" is judged only as a slash ID.
                        if (ProductId.Contains("/") == true)
                        {
                            switch (ProductIdLength)
                            {
                                case 16:
                                    kind = "1"; break;
                                case 13:
                                    kind = "2"; break;
                            } // switch

                        } // if
                        else
                        {
                            // A colon ID maps length 13 to "3" and length 18 to "4"; for example
                            // the 18-character ABC17500C1:18500P1 yields "4".
                            if (ProductId.Contains(":") == true)
                            {
                                switch (ProductIdLength)
                                {
                                    case 13:
                                        kind = "3"; break;
                                    case 18:
                                        kind = "4"; break;
                                } // switch

                            }
                            else
                            {

                                // This test runs only when the ID has neither a slash nor a colon;
                                // a dash ID gives "5" whatever its length.
                                if (ProductId.Contains("-") == true)
                                {
                                    kind = "5";
                                }
                                else
                                {
                                    kind = "";
                                }

                            }

                        }


                        break;

                    // Kind "4" yields "0" without looking at ProductId.
                    case "4":

                        kind = "0";

                        break;

                } // switch

                return kind;
            }

            /// <summary>
            /// Reads the first h characters as the integer part and the next t as the fraction.
            /// With h=5 and t=4, "001234500" becomes "00123.4500" and parses to 123.4500. A string
            /// shorter than h+t makes Substring throw, and characters after h+t are ignored.
            /// </summary>
            internal static decimal getPrice(int h, int t, string OrderPrice)
            {

                return decimal.Parse(OrderPrice.Substring(0, h) + "." + OrderPrice.Substring(h, t).ToString());
            }

            //orderPrice = 20101126 -70, DB正整數, 0000000-1000000         
            internal static string setPrice(int h, int t, decimal OrderPrice)
            {
                // The sign is dropped, so -12.3 and 12.3 give the same string; the output has no
                // place for a sign.
                if (OrderPrice < 0)
                    OrderPrice *= -1;
                // Splits the decimal's text at the point, so a whole value such as 12 gives one
                // part and 12.30 gives "12" and "30".
                string[] priceParts = OrderPrice.ToString().Split('.');
                if (priceParts.Length > 1)
                {
                    // The integer part is left-padded to h digits but never cut, and the fraction
                    // is right-padded, then cut to exactly t digits. With h=5 and t=4, 12.3 gives
                    // "00012" + "3000" = "000123000", which getPrice(5, 4, ...) reads back as
                    // 12.3000. For 1.234567 the fraction becomes "2345", and the rest is dropped
                    // without rounding.
                    return priceParts[0].PadLeft(h, '0') + priceParts[1].PadRight(t, '0').Substring(0, t);
                }
                else
                {
                    // A whole value gets a zero fraction of t characters; for example, with h=5
                    // and t=4, 12 becomes "000120000".
                    return priceParts[0].PadLeft(h, '0') + "0".PadRight(t, '0');
                }

            }




            /// <summary>
            /// Maps each character c to the character with code 159 − c. Applying the method twice
            /// returns the input, since 159 − (159 − c) = c.
            /// </summary>
            internal static string fh_EncString(string pwd)
            {

                int i = 0;
                string pwdtext = "";

                // An empty string skips the loop and returns an empty result; a null pwd passes
                // this test and then throws at pwd.Length.
                if (pwd != "")
                {

                    for (i = 0; i < pwd.Length; i++)
                    {

                        // For example, 'A' (65) becomes 159 − 65 = 94, which is '^', and '0' (48)
                        // becomes 111, which is 'o'. A character above 159 gives a negative
                        // number, on which Convert.ToChar throws OverflowException.
                        pwdtext = pwdtext + Convert.ToChar(159 - Convert.ToChar(pwd.Substring(i, 1))).ToString();

                    } //End of For

                } //End of If pwd

                return pwdtext;

            }   //End of Function

            /// <summary>
            /// Custom numeric format with at least one integer digit and at most four decimals,
            /// trailing zeros dropped; 12.5000m formats as "12.5" and 0.12344m as "0.1234".
            /// </summary>
            internal static string PRICE_FORMAT = "0.####";


            internal static DataSet SerialUnZip(byte[] data)
            {
                /*
                * SerialUnZip( data: byte[] ): DataSet
                * 傳遞協定 -> 主機透過 web service 將 Table 壓縮成字串數組(GZIp + BinFormat) 並以 Byte[] 回傳
                * 這邊必須將收到的 Byte[] 解壓縮，以及序列化成 DataSet 提供 client 端使用
                * 因 web service 傳遞須指定單一資料型態，是以此函式回傳壓縮後的 Byte[] 給 Web Service，
                * 再由 Web Service 或是呼叫該 Web Service 的 Client 依个别需要序列化解壓縮即可(ex. DataSet dtTable = SerialUnZip( DZip );)
                * 壓縮協定 -> 將 DataSet 以 BinaryFormatter 序列化成 [ Byte[] ]，再壓縮成 [ GZipCompress: Byte[] ]
                */
                try
                {
                    // The whole input is copied into a new stream and rewound to 0, because
                    // GZipStream reads from the current position.
                    MemoryStream ms = new MemoryStream();
                    ms.Write(data, 0, data.Length);
                    ms.Position = 0;
                    // leaveOpen is true, so closing zipStream does not close ms; ms is closed
                    // separately below.
                    GZipStream zipStream = new GZipStream(ms, CompressionMode.Decompress, true);
                    MemoryStream tempMs = new MemoryStream();
                    byte[] buffer = new byte[4096];
                    // Reads the decompressed bytes in 4096-byte chunks until Read returns 0,
                    // because a single Read may return less than the whole payload. Input that is
                    // not valid gzip throws during these reads.
                    int n = zipStream.Read(buffer, 0, buffer.Length);
                    while (n > 0)
                    {
                        tempMs.Write(buffer, 0, n);
                        n = zipStream.Read(buffer, 0, buffer.Length);
                    }

                    zipStream.Close();
                    byte[] buf = tempMs.ToArray();
                    tempMs.Close();
                    ms.Close();

                    // The decompressed bytes get their own stream, positioned at 0, for
                    // BinaryFormatter to read from the start.
                    MemoryStream tempMems = new MemoryStream(buf);

                    // The binder checks each type name in the payload before BinaryFormatter
                    // creates it, so a payload naming a type outside its list fails with
                    // SerializationException.
                    BinaryFormatter BF = new BinaryFormatter { Binder = new DataSetBinder() };
                    Object BFobj = BF.Deserialize(tempMems);
                    // A payload whose top object is a string passes the binder but fails this cast
                    // with InvalidCastException.
                    return (DataSet)BFobj;
                }
                catch (SystemException e)
                {
                    throw e;
                }
            }   //End of SerialUnZip

            internal static string UnZipString(byte[] data)
            {
                /*
                * UnZipString( data: byte[] ): string
                * 傳遞協定 -> 主機透過 web service 將資料壓縮成字串數組(GZIp + BinFormat) 並以 Byte[] 回傳
                * 這邊必須將收到的 Byte[] 解壓縮，以及反序列化後轉成字串提供 client 端使用
                */
                try
                {
                    // Same steps as SerialUnZip (copy, gunzip in 4096-byte chunks, deserialize
                    // through DataSetBinder); only the final conversion differs.
                    MemoryStream ms = new MemoryStream();
                    ms.Write(data, 0, data.Length);
                    ms.Position = 0;
                    GZipStream zipStream = new GZipStream(ms, CompressionMode.Decompress, true);
                    MemoryStream tempMs = new MemoryStream();
                    byte[] buffer = new byte[4096];
                    int n = zipStream.Read(buffer, 0, buffer.Length);
                    while (n > 0)
                    {
                        tempMs.Write(buffer, 0, n);
                        n = zipStream.Read(buffer, 0, buffer.Length);
                    }

                    zipStream.Close();
                    byte[] buf = tempMs.ToArray();
                    tempMs.Close();
                    ms.Close();

                    MemoryStream tempMems = new MemoryStream(buf);

                    BinaryFormatter BF = new BinaryFormatter { Binder = new DataSetBinder() };
                    Object BFobj = BF.Deserialize(tempMems);
                    // ToString on the deserialized object returns a string payload unchanged.
                    return BFobj.ToString();
                }
                catch (SystemException e)
                {
                    throw e;
                }
            }   //End of UnZipString

            /// <summary>
            /// SerialUnZip and UnZipString rebuild only a DataSet or a string: any other type named
            /// in the payload is refused before it is created.
            /// </summary>
            internal class DataSetBinder : System.Runtime.Serialization.SerializationBinder
            {
                public override Type BindToType(string assemblyName, string typeName)
                {
                    // Rebuilds the assembly-qualified name. Type.GetType returns null for a name
                    // it cannot resolve, and null matches none of the listed types, so unresolved
                    // names also reach the throw.
                    Type type = Type.GetType(typeName + ", " + assemblyName);
                    // Types are compared for exact equality, so a subclass of DataSet, or any type
                    // not named here, is refused.
                    if (type == typeof(DataSet) || type == typeof(string) || type == typeof(Version) || type == typeof(PropertyCollection)
                        || type == typeof(SerializationFormat) || type == typeof(SchemaSerializationMode))
                        return type;
                    // The message includes the rejected typeName. SerialUnZip and UnZipString
                    // catch SystemException and throw it again, so it reaches their callers.
                    throw new System.Runtime.Serialization.SerializationException("不允許的型別:" + typeName);
                }
            }

            #region VIP的東西拔過來
            internal static string getSignErrorMsg(int code)
            {
                string errorMsg = "";
                // The seven listed codes each map to a fixed message. Any other code, such as
                // 9999, falls to default and gets the generic message with the number appended.
                switch (code)
                {
                    case 5070:
                        errorMsg = "使用者按下 取消 按鈕!";
                        break;
                    case 5011:
                        errorMsg = "憑證已過期!";
                        break;
                    case 5010:
                        errorMsg = "無法在MS CryptoAPI Database 中找到 指定憑證!";
                        break;
                    case 5012:
                        errorMsg = "憑證尚未合法,無法使用";
                        break;
                    case 5013:
                        errorMsg = "憑證可能過期或無法使用!";
                        break;
                    case 5060:
                        errorMsg = "錯誤的憑證或金鑰!";
                        break;
                    case 5061:
                        errorMsg = "簽章失敗!";
                        break;
                    default:
                        errorMsg = "憑證問題 - 錯誤代碼: " + code;
                        break;
                }

                return errorMsg;
            }
            /// <summary>
            /// 台幣商品- D.N.規則,參考 VIPSERVER 
            /// </summary>
            /// <param name="pid">商品代碼</param>
            /// <returns></returns>
            internal static string findNativeNatureCN(string pid)
            {
                // Adds a fixed prefix and suffix without checking pid; for example, "1234" becomes
                // "TW12341".
                return "TW" + pid + "1";
            }
            internal static string getProductKind(string ProductId)
            {
                string result = "";
                // The kind is chosen from the length alone: 5 gives "1", 10 gives "2", 8 or 11
                // gives "4", and every other length gives "3". A null ProductId throws.
                if (ProductId.Length == 5) result = "1";
                else if (ProductId.Length == 10) result = "2";
                else if (ProductId.Length == 8 || ProductId.Length == 11) result = "4";
                else result = "3";
                return result;
            }


            internal static string[] MultiProductParser(string productkind, string BS, string ProductID, string foot1Bs)
            {
                // Slots are filled as follows: [0] a label text, [1] side of leg 1, [2] product of
                // leg 1, [3] side of leg 2, [4] product of leg 2, [5] a copy of [3], and [6] a
                // one-digit combination code. Slots that no branch sets stay null, and a
                // productkind other than "3" or "4" returns all nulls.
                string[] MulLine = new string[7];
                // Both codes start as the first three characters of the ID; productCode2 changes
                // only when leg 2 carries its own prefix. An ID shorter than 3 characters throws
                // here.
                string productCode = ProductID.Substring(0, 3), productCode2 = ProductID.Substring(0, 3);
                string[] delimiter = new string[] { productCode };
                // Splitting on the prefix with RemoveEmptyEntries drops the empty piece before it,
                // so result[0] is the text after the prefix. If the prefix appears again later in
                // the ID, the text is cut there too.
                string[] result = ProductID.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);//單腳
                if (productkind == "4")
                {
                    MulLine[0] = "期貨價差";
                    MulLine[6] = "0";
                    // For the 8-character ID ABCJ1/K1, result[0] is "J1/K1" and mulitem is
                    // ["J1","K1"], so the legs become ABCJ1 and ABCK1.
                    string[] mulitem = result[0].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries); //將價差腳拆開
                    //若有輸入複式商品-腳1
                    if (ProductID.Length == 11)
                    {
                        // In an 11-character ID such as ABCJ1/DEFK1, leg 2 has its own prefix:
                        // mulitem[1] "DEFK1" gives productCode2 "DEF" and the remaining part "K1".
                        productCode2 = mulitem[1].Substring(0, 3);//個股.ex.TXFJ1-TXFK1
                        mulitem[1] = mulitem[1].Substring(3);
                    }
                    // Side rule: "S" makes leg 1 "B" and leg 2 "S", and "B" does the reverse. An
                    // empty BS takes leg 1 from foot1Bs and makes leg 2 "S" only when foot1Bs is
                    // "B", otherwise "B". Any other BS leaves both sides null.
                    switch (BS)
                    {
                        case "S": MulLine[1] = "B"; MulLine[3] = "S"; break;//腳1為賣
                        case "B": MulLine[1] = "S"; MulLine[3] = "B"; break;
                        case "": //未指明買賣
                            MulLine[1] = foot1Bs;
                            if (foot1Bs == "B")
                                MulLine[3] = "S";
                            else
                                MulLine[3] = "B";
                            break;
                    }
                    MulLine[2] = productCode + mulitem[0].ToString();
                    MulLine[4] = productCode2 + mulitem[1].ToString();

                }
                else if (productkind == "3")// 複式分析功能
                {
                    string[] mulitem = new string[2];
                    // An ID shorter than 9 characters throws at this Substring. A "/" at index 8
                    // is handled only when result[0] is exactly 13 characters long.
                    if (ProductID.Substring(8, 1) == "/")//時間(X)-價格(O)
                    {
                        if (result[0].Length == 13)
                        {
                            // Example ABC18000/18100C1: result[0] is "18000/18100C1". Its last two
                            // characters, "C1", are the shared suffix, and splitting on them
                            // leaves "18000/18100". The legs become ABC18000C1 and ABC18100C1,
                            // with code "1".
                            string[] delimiter2 = new string[] { result[0].Substring(result[0].Length - 2, 2) };
                            string[] result2 = result[0].Split(delimiter2, StringSplitOptions.RemoveEmptyEntries);
                            mulitem = result2[0].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries); //將價差腳拆開
                            MulLine[0] = "價格價差";
                            MulLine[6] = "1";
                            switch (BS)
                            {
                                case "S": MulLine[1] = "B"; MulLine[3] = "S"; break;//腳1為賣
                                case "B": MulLine[1] = "S"; MulLine[3] = "B"; break;//腳1為買
                                case "": //未指明買賣
                                    MulLine[1] = foot1Bs;
                                    if (foot1Bs == "B")
                                        MulLine[3] = "S";
                                    else
                                        MulLine[3] = "B";
                                    break;
                            }
                            MulLine[2] = productCode + mulitem[0].ToString() + delimiter2[0].ToString();
                            MulLine[4] = productCode + mulitem[1].ToString() + delimiter2[0].ToString();
                        }

                    }
                    else if (((ProductID.Length == 13) || (ProductID.Length == 16)) & ((ProductID.Substring(10, 1) == "-") | (ProductID.Substring(10, 1) == "/") | (ProductID.Substring(10, 1) == ":")))
                    {
                        // Reached for 13- or 16-character IDs with "-", "/" or ":" at index 10.
                        // The 5 characters after the prefix (del) are kept in both legs, and the
                        // character two places after them selects the case.
                        string[] mulitem2 = new string[2];
                        string[] del = new string[] { result[0].Substring(0, 5) };
                        // Example ABC18000J1/K1: result[0] is "18000J1/K1", del is "18000" and
                        // result2[0] is "J1/K1". Its index-2 character "/" selects the first case,
                        // and the legs become ABC18000J1 and ABC18000K1.
                        string[] result2 = result[0].Split(del, StringSplitOptions.RemoveEmptyEntries);

                        switch (result2[0].Substring(2, 1))//判斷時間價差或轉換
                        {
                            case "/":
                                MulLine[0] = "時間價差";
                                MulLine[6] = "0";
                                mulitem2 = result2[0].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries); //將價差腳拆開
                                // In the 16-character form, leg 2 carries its own three-character
                                // prefix; it replaces productCode2 and is removed from the leg-2
                                // part.
                                if (ProductID.Length == 16)
                                {
                                    productCode2 = mulitem2[1].Substring(0, 3);//個股.ex.TXFJ1-TXFK1
                                    mulitem2[1] = mulitem2[1].Substring(3);

                                }
                                // Uses the same opposite-side rule as the other spreads: "B" gives
                                // leg 1 "S" and leg 2 "B", and "S" does the reverse.
                                switch (BS)
                                {
                                    case "B": MulLine[1] = "S"; MulLine[3] = "B"; break;//腳1為賣
                                    case "S": MulLine[1] = "B"; MulLine[3] = "S"; break;
                                    case "": //未指明買賣
                                        MulLine[1] = foot1Bs;
                                        if (foot1Bs == "B")
                                            MulLine[3] = "S";
                                        else
                                            MulLine[3] = "B";
                                        break;
                                }
                                break;
                            case "-":
                                MulLine[0] = "轉換/逆轉換";
                                MulLine[6] = "5";
                                // The dash form splits the same way; for example, ABC18000J1-A1
                                // gives legs ABC18000J1 and ABC18000A1 with code "5", and the
                                // sides follow the opposite-leg rule.
                                mulitem2 = result2[0].Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                                switch (BS)
                                {
                                    case "B": MulLine[1] = "S"; MulLine[3] = "B"; break;
                                    case "S": MulLine[1] = "B"; MulLine[3] = "S"; break;
                                    case "": MulLine[1] = foot1Bs;  // 未指明買賣,目前先這樣.因為實務上還不需要客戶指明轉換還是逆轉換
                                        if (foot1Bs == "B")
                                            MulLine[3] = "S";
                                        else
                                            MulLine[3] = "B";
                                        break;
                                }
                                break;
                            case ":":
                                MulLine[0] = "跨式組合";
                                MulLine[6] = "3";
                                mulitem2 = result2[0].Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                                // In this case both legs take the same side: "B" twice, "S" twice,
                                // or foot1Bs twice when BS is empty.
                                switch (BS)
                                {
                                    case "B": MulLine[1] = "B"; MulLine[3] = "B"; break;
                                    case "S": MulLine[1] = "S"; MulLine[3] = "S"; break;
                                    case "": //未指明買賣
                                        MulLine[1] = foot1Bs;
                                        MulLine[3] = foot1Bs;
                                        break;
                                }
                                break;

                        }
                        // Each leg is built as prefix + shared middle + leg part. If the index-2
                        // character matched no case, mulitem2 still holds nulls, and both legs
                        // come out as prefix + middle only.
                        MulLine[2] = productCode + del[0].ToString() + mulitem2[0];
                        MulLine[4] = productCode2 + del[0].ToString() + mulitem2[1];
                    }
                    else if (ProductID.Substring(10, 1) == ":")//重新解析  期貨  買權  賣權
                    {
                        // Reached for other lengths with ":" at index 10. For example, the
                        // 18-character ABC17500C1:18500P1 splits into "17500C1" and "18500P1",
                        // giving legs ABC17500C1 and ABC18500P1 with code "4".
                        mulitem = result[0].Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries); //將價差腳拆開
                        MulLine[0] = "勒式組合";
                        MulLine[6] = "4";
                        switch (BS)
                        {
                            case "B": MulLine[1] = "B"; MulLine[3] = "B"; break;//腳1為買
                            case "S": MulLine[1] = "S"; MulLine[3] = "S"; break;
                            case "": //未指明買賣
                                MulLine[1] = foot1Bs;
                                MulLine[3] = foot1Bs;
                                break;
                        }
                        MulLine[2] = productCode + mulitem[0].ToString();
                        MulLine[4] = productCode + mulitem[1].ToString();
                    }

                }

                // Leg 2's side is copied into slot 5 on every path; it is null when no side was
                // set.
                MulLine[5] = MulLine[3];
                return MulLine;
            }

            internal static DateTime TransferString2Datetime(string text)
            {
                try
                {
                    // Accepts only exactly 17 digits, in year, month, day, hour, minute, second,
                    // millisecond order; any other length or text throws FormatException.
                    string[] format = { "yyyyMMddHHmmssfff" };
                    // The text is read as UTC and kept as UTC, so the result has Kind Utc and no
                    // offset is applied.
                    DateTimeStyles dtStyles = DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal;
                    CultureInfo culture = CultureInfo.InvariantCulture;
                    return DateTime.ParseExact(text, format, culture, dtStyles);
                }
                catch (Exception ex)
                {
                    throw ex;
                }

            }

            internal static string GetCompany(UserInfo userInfo, string actno)
            {
                // An account found in OrderSettingData yields its FutureId followed directly by
                // its Company; an unknown account yields an empty string instead of a
                // KeyNotFoundException.
                return userInfo.OrderSettingData.ContainsKey(actno) ? userInfo.OrderSettingData[actno].FutureId + userInfo.OrderSettingData[actno].Company : "";
            }

            internal static string GetOrderFlag(UserInfo userInfo, string actno)
            {
                // Like GetCompany, this returns an empty string for an account not in the
                // settings.
                return userInfo.OrderSettingData.ContainsKey(actno) ? userInfo.OrderSettingData[actno].OrderFlag : "";
            }
            internal static void LogAction(WriterLOG writerLOG, MethodBase methodBase, params object[] ob)
            {
                string Values = "";
                if (ob != null)
                {
                    foreach (Object o in ob)
                    {
                        // Each argument adds "-" plus its text; Convert.ToString turns a null
                        // argument into an empty string, which shows as an empty slot.
                        Values = Values + "-" + Convert.ToString(o);
                    }
                }
                // The entry is the reflected type name, a dot, the method name, then the values;
                // for example, method Foo on class Bar called with 5 and "X" logs "Bar.Foo-5-X".
                writerLOG.WriteEntryData(methodBase.ReflectedType.Name + "." + methodBase.Name + Values);


            }

            internal static void LogAction(LogProvider writerLOG, string key, MethodBase methodBase, object[] ob = null, string methodname = "")
            {
                string Values = "";
                if (ob != null)
                {
                    foreach (Object o in ob)
                    {
                        Values = Values + "-" + Convert.ToString(o);
                    }
                }
                // A non-null methodBase overrides any methodname passed in; only with a null
                // methodBase is the caller's methodname used, and it may be the default empty
                // string.
                if (methodBase != null)
                    methodname = methodBase.ReflectedType.Name + "." + methodBase.Name;
                writerLOG.Log(key, methodname + Values);
            }
            #endregion


            internal class FileALLReader
            {
                #region new WriteFile
                /// <summary>
                /// Stays null when the file does not exist; read, readln and Close all check it, so
                /// a missing file gives empty reads rather than exceptions.
                /// </summary>
                System.IO.StreamReader sr;


                public FileALLReader(string BasePath, string STR_FileName)
                {
                    initReader(BasePath, STR_FileName, "");
                }

                public FileALLReader(string BasePath, string STR_FileName, string Dir)
                {
                    initReader(BasePath, STR_FileName, Dir);
                }
                /// <summary>
                /// 開啟檔案
                /// </summary>
                public void initReader(string BasePath, string STR_FileName, string Dir)
                {
                    try
                    {
                        string dirPath = "";
                        // Dir is appended to BasePath with no separator in between, so BasePath
                        // must end with one or Dir must start with one. The folder is created if
                        // it is missing, even though only reading follows.
                        if (Dir.Trim().Length > 0) dirPath = BasePath + Dir; else dirPath = BasePath;
                        if (!System.IO.Directory.Exists(dirPath))
                        {
                            System.IO.Directory.CreateDirectory(dirPath);
                        }

                        // The name is given without its extension; ".txt" is always appended here.
                        string filePath = dirPath + "\\" + STR_FileName + ".txt";

                        if (System.IO.File.Exists(filePath))
                        {
                            // FileShare.ReadWrite lets the file be opened while another process
                            // still has it open for writing.
                            FileStream fl = new FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                            sr = new System.IO.StreamReader(fl, System.Text.Encoding.Default);


                        }

                    }
                    catch (Exception e)
                    {
                        throw e;
                    }

                }

                public string readln()
                {
                    if (sr != null)
                    {
                        if (sr.BaseStream != null)
                        {
                            // ReadLine returns null at end of file, so callers get null there but
                            // an empty string when no file was opened.
                            return sr.ReadLine();

                        }
                        else
                            return "";

                    }
                    else
                        return "";


                }
                public string read()
                {
                    if (sr != null)
                    {
                        if (sr.BaseStream != null)
                        {
                            // Returns the rest of the file from the current position, so after
                            // readln calls only the unread part comes back.
                            return sr.ReadToEnd();

                        }
                        else
                            return "";

                    }
                    else
                        return "";


                }

                public void Close()
                {
                    if (sr != null)
                    {
                        // After Close the reader's BaseStream is null, so later read, readln or
                        // Close calls return an empty string or do nothing.
                        if (sr.BaseStream != null)
                            sr.Close();
                    }

                }

                #endregion
            }


        #endregion
    }
}
