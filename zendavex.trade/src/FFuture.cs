using System;
using System.Text;
using System.Data;

namespace zendavex.trade
{
    public class FFuture
    {
        /// <summary>
        /// Pack = 1 with sequential layout puts each field right after the one before it, with no
        /// padding. Every field's byte offset is therefore the sum of the SizeConst values above
        /// it. Reordering, inserting or resizing any field shifts every later field on the wire.
        /// Before marshalling, each array should hold exactly its SizeConst bytes. Going by the
        /// sizes below, this outgoing layout is 283 bytes.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
        public struct Order
        {
            /// <summary> 訊息型態 MAX:1 </summary> 
            /// <remarks> 0=新建委託(用於recover) 1=一般委託 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] EXECTYPE;
            /// <summary> 交易日期 MAX:8 </summary> 
            /// <remarks> YYYYMMDD </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 8)]
            public Byte[] TRADEDATE;
            /// <summary> 委託時間 MAX:9 </summary> 
            /// <remarks> hh:mm:ss:mmm </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 9)]
            public Byte[] ORDERTIME;
            /// <summary> 期貨商代號 MAX:7 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 7)]
            public Byte[] BROKERID;
            /// <summary> 網路單號 MAX:10 </summary> 
            /// <remarks> 期貨商代號+單號 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] NETWORKID;
            /// <summary> 期貨單號 MAX:10 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] ORDERNO;
            /// <summary> 客戶帳號 MAX:7 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 7)]
            public Byte[] INVESTORACNO;
            /// <summary> 客戶次帳號 MAX:7 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 7)]
            public Byte[] SUBACT;
            /// <summary> 商品種類 MAX:1 </summary> 
            /// <remarks> 1=期貨 2=選擇權 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] PRODUCTKIND;
            /// <summary> 期交所 MAX:10 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] EXCHANGE;
            /// <summary> 契約名稱(主動腿) MAX:10 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] SYMBOL1;
            /// <summary> 到期月份(主動腿) MAX:6 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 6)]
            public Byte[] MATURITYMONTHYEAR1;
            //////////--------選擇權-----------////
            /// <summary> Put/Call(主動腿) MAX:1 </summary> 
            /// <remarks> 1=買權Call 2=賣權Put</remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] PUTORCALL1;
            /// <summary> 履約價(主動腿) MAX:22 </summary> 
            /// <remarks> 90.50000000 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 22)]
            public Byte[] STRIKEPRICE1;
            /// <summary> 買賣別(主動腿) MAX:1 </summary> 
            /// <remarks> 1=Buy 2=Sell </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] SIDE1;
            /// <summary> 契約名稱(被動腿) MAX:10 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] SYMBOL2;
            /// <summary> 到期月份(被動腿) MAX:6 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 6)]
            public Byte[] MATURITYMONTHYEAR2;
            //////////--------選擇權-----------////
            /// <summary> Put/Call(被動腿) MAX:1 </summary> 
            /// <remarks> 1=買權Call 2=賣權Put</remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] PUTORCALL2;
            /// <summary> 履約價(被動腿) MAX:22 </summary> 
            /// <remarks> 90.50000000 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 22)]
            public Byte[] STRIKEPRICE2;
            /// <summary> 買賣別(被動腿) MAX:1 </summary> 
            /// <remarks> 1=Buy 2=Sell </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] SIDE2;
            /// <summary> 複式契約買或賣 MAX:1 </summary> 
            /// <remarks> B=買Buy S=賣Sell </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] BuySell;
            /// <summary> 委託價格 MAX:22 </summary> 
            /// <remarks> 90.50000000 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 22)]
            public Byte[] PRICE;
            /// <summary> 停止價格 MAX:22 </summary> 
            /// <remarks> 90.50000000 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 22)]
            public Byte[] STOPPRICE;
            /// <summary> 委託量 MAX:5 </summary> 
            /// <remarks> 委託量 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 5)]
            public Byte[] ORDERQTY;
            /// <summary> 有效類別 MAX:1 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] TIMEINFORCE;
            /// <summary> 新平倉 MAX:1 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] OPENCLOSE;
            /// <summary> 委託形態 MAX:1 </summary> 
            /// <remarks> 1=LMT 2=MIT 3=STL 0=MKT</remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] ORDERTYPE;
            /// <summary> 當沖交易 MAX:1 </summary> 
            /// <remarks> 1=大眾 2=大額 3=專戶 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] DTRADE;
            /// <summary> 有效日期 MAX:8 </summary> 
            /// <remarks> YYYYMMDD </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 8)]
            public Byte[] EXPIREDATE;
            /// <summary> 委託來源代碼 MAX:1 </summary> 
            /// <remarks> Internet=1 台灣電話下單=2 MIS=3 中國電話下單=4 中國網路下單=5 Interface=6 下單機器人=7 JAVA網路交易=8</remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] SOURCECODE;
            /// <summary> IP MAX:30 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 30)]
            public Byte[] IpAddress;
            /// <summary> 營業員代號 MAX:7 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 7)]
            public Byte[] AccountExecutive;
            //////////////不輸出//////////////
            /// <summary> 指定交易所自訂欄位 MAX:10 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] TARGETID;
            //////////////全新//////////////
            /// <summary> B1交易系統帳號 MAX:20 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
            public Byte[] ACCOUNT;
            //////////////全新//////////////
            /// <summary> MAX:3 ZENDAVEX/CFFEX </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 3)]
            public Byte[] PRICEBASE;
            //////////////全新//////////////
        }

        /// <summary>
        /// This layout shares most field names with Order but not their order. BROKERID comes after
        /// ORDERNO here, and ORDERTYPE sits before PRICE instead of after OPENCLOSE. A buffer built
        /// for one struct must not be read as the other. Going by the sizes below, the layout is
        /// 279 bytes.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
        public struct Reply
        {
            /// <summary> 訊息型態 MAX:1 </summary> 
            /// <remarks> 0=新建委託(用於recover) 1=一般委託回報 3=一般委託立碼成功 6=一般成交回報 7=一般改價回報 D=一般減量回報 2=塞單(出現錯誤表示前端要把此單砍掉) 5=刪單回報(出現錯誤表示前端要把此單砍掉) 消單回報 8=改價回報 B=改價回報立碼成功 C=減量回報 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] EXECTYPE;
            /// <summary> 交易日期 MAX:8 </summary> 
            /// <remarks> YYYYMMDD </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 8)]
            public Byte[] TRADEDATE;
            /// <summary> 委託時間 MAX:9 </summary> 
            /// <remarks> hh:mm:ss:mmm </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 9)]
            public Byte[] ORDERTIME;
            /// <summary> 網路單號 MAX:10 </summary> 
            /// <remarks> 期貨商代號+單號 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] NETWORKID;
            /// <summary> 期貨單號 MAX:10 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] ORDERNO;
            /// <summary> 期貨商代號 MAX:7 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 7)]
            public Byte[] BROKERID;
            /// <summary> 客戶帳號 MAX:7 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 7)]
            public Byte[] INVESTORACNO;
            /// <summary> 客戶次帳號 MAX:7 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 7)]
            public Byte[] SUBACT;
            /// <summary> 商品種類 MAX:1 </summary> 
            /// <remarks> 1=期貨 2=選擇權 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] PRODUCTKIND;
            /// <summary> 期交所 MAX:10 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] EXCHANGE;
            /// <summary> 契約名稱(主動腿) MAX:10 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] SYMBOL1;
            /// <summary> 到期月份(主動腿) MAX:6 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 6)]
            public Byte[] MATURITYMONTHYEAR1;
            //////////--------選擇權-----------////
            /// <summary> Put/Call(主動腿) MAX:1 </summary> 
            /// <remarks> 1=買權Call 2=賣權Put</remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] PUTORCALL1;
            /// <summary> 履約價(主動腿) MAX:22 </summary> 
            /// <remarks> 90.50000000 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 22)]
            public Byte[] STRIKEPRICE1;
            /// <summary> 買賣別(主動腿) MAX:1 </summary> 
            /// <remarks> 1=Buy 2=Sell </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] SIDE1;
            /// <summary> 契約名稱(被動腿) MAX:10 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] SYMBOL2;
            /// <summary> 到期月份(被動腿) MAX:6 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 6)]
            public Byte[] MATURITYMONTHYEAR2;
            //////////--------選擇權-----------////
            /// <summary> Put/Call(被動腿) MAX:1 </summary> 
            /// <remarks> 1=買權Call 2=賣權Put</remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] PUTORCALL2;
            /// <summary> 履約價(被動腿) MAX:22 </summary> 
            /// <remarks> 90.50000000 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 22)]
            public Byte[] STRIKEPRICE2;
            /// <summary> 買賣別(被動腿) MAX:1 </summary> 
            /// <remarks> 1=Buy 2=Sell </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] SIDE2;
            /// <summary> 複式契約買或賣 MAX:1 </summary> 
            /// <remarks> B=買Buy S=賣Sell </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] BuySell;
            /// <summary> 委託形態 MAX:1 </summary> 
            /// <remarks> 1=LMT 2=MIT 3=STL 0=MKT</remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] ORDERTYPE;
            /// <summary> 委託價格 MAX:22 </summary> 
            /// <remarks> 90.50000000 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 22)]
            public Byte[] PRICE;
            /// <summary> 停止價格 MAX:22 </summary> 
            /// <remarks> 90.50000000 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 22)]
            public Byte[] STOPPRICE;
            /// <summary> 委託量 MAX:5 </summary> 
            /// <remarks> 委託量 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 5)]
            public Byte[] ORDERQTY;
            /// <summary> 有效類別 MAX:1 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] TIMEINFORCE;
            /// <summary> 新平倉 MAX:1 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] OPENCLOSE;
            /// <summary> 有效日期 MAX:8 </summary> 
            /// <remarks> YYYYMMDD </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 8)]
            public Byte[] EXPIREDATE;
            /// <summary> 期交所剩餘數量 MAX:5 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 5)]
            public Byte[] LEAVESQTY;
            /// <summary> 期交所成交數量 MAX:5 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 5)]
            public Byte[] CUMQTY;
            /// <summary> 委託來源代碼 MAX:1 </summary> 
            /// <remarks> Internet=1 台灣電話下單=2 MIS=3 中國電話下單=4 中國網路下單=5 Interface=6 下單機器人=7 JAVA網路交易=8 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] SOURCECODE;
            /// <summary> MAX:7 </summary> 
            /// <remarks> "" 此為2005/06 新增異常的處理，若有出現任何錯誤，則此欄位會有異常訊息，1 刪單錯誤 2 改價錯誤 3 新單錯誤 4 減量錯誤 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 7)]
            public Byte[] STATUSCODE;
            /// <summary> 回報狀態(期交所回報) MAX:10 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] ORDERSTATUS;
            /// <summary> 營業員代號 MAX:7 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 7)]
            public Byte[] AccountExecutive;
            //////////////不輸出//////////////
            /// <summary> 指定交易所自訂欄位 MAX:10 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] TARGETID;
            //////////////全新//////////////
            /// <summary> B1交易系統帳號 MAX:20 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
            public Byte[] ACCOUNT;
            //////////////全新//////////////

            /// <summary> MAX:3 ZENDAVEX/CFFEX </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 3)]
            public Byte[] PRICEBASE;            
            //////////////全新//////////////
        }
        /// <summary>
        /// This fill layout inserts PRICE1 and PRICE2 after each leg's SIDE, and LASTSHARES and
        /// LASTPX before LEAVESQTY. It also adds EXECID, EXECTRANSTYPE and EXECREFID after
        /// AccountExecutive. Offsets from ORDERTYPE onward therefore differ from Reply, and the two
        /// layouts are not interchangeable. Field order must match the incoming bytes exactly.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
        public struct ReplyFill
        {
            /// <summary> 訊息型態 MAX:1 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] EXECTYPE;
            /// <summary> 交易日期 MAX:8 </summary> 
            /// <remarks> YYYYMMDD </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 8)]
            public Byte[] TRADEDATE;
            /// <summary> 委託時間 MAX:9 </summary> 
            /// <remarks> hh:mm:ss:mmm </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 9)]
            public Byte[] ORDERTIME;
            /// <summary> 網路單號 MAX:10 </summary> 
            /// <remarks> 期貨商代號+單號 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] NETWORKID;
            /// <summary> 期貨單號 MAX:10 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] ORDERNO;
            /// <summary> 期貨商代號 MAX:7 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 7)]
            public Byte[] BROKERID;
            /// <summary> 客戶帳號 MAX:7 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 7)]
            public Byte[] INVESTORACNO;
            /// <summary> 客戶次帳號 MAX:7 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 7)]
            public Byte[] SUBACT;
            /// <summary> 商品種類 MAX:1 </summary> 
            /// <remarks> 1=期貨 2=選擇權 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] PRODUCTKIND;
            /// <summary> 期交所 MAX:10 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] EXCHANGE;
            /// <summary> 契約名稱(主動腿) MAX:10 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] SYMBOL1;
            /// <summary> 到期月份(主動腿) MAX:6 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 6)]
            public Byte[] MATURITYMONTHYEAR1;
            //////////--------選擇權-----------////
            /// <summary> Put/Call(主動腿) MAX:1 </summary> 
            /// <remarks> 1=買權Call 2=賣權Put</remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] PUTORCALL1;
            /// <summary> 履約價(主動腿) MAX:22 </summary> 
            /// <remarks> 90.50000000 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 22)]
            public Byte[] STRIKEPRICE1;
            /// <summary> 買賣別(主動腿) MAX:1 </summary> 
            /// <remarks> 1=Buy 2=Sell </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] SIDE1;
            /// <summary> 成交價格(主動腿) MAX:22 </summary> 
            /// <remarks> 90.50000000 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 22)]
            public Byte[] PRICE1;
            /// <summary> 契約名稱(被動腿) MAX:10 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] SYMBOL2;
            /// <summary> 到期月份(被動腿) MAX:6 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 6)]
            public Byte[] MATURITYMONTHYEAR2;
            //////////--------選擇權-----------////
            /// <summary> Put/Call(被動腿) MAX:1 </summary> 
            /// <remarks> 1=買權Call 2=賣權Put</remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] PUTORCALL2;
            /// <summary> 履約價(被動腿) MAX:22 </summary> 
            /// <remarks> 90.50000000 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 22)]
            public Byte[] STRIKEPRICE2;
            /// <summary> 買賣別(被動腿) MAX:1 </summary> 
            /// <remarks> 1=Buy 2=Sell </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] SIDE2;
            /// <summary> 成交價格(被動腿) MAX:22 </summary> 
            /// <remarks> 90.50000000 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 22)]
            public Byte[] PRICE2;
            /// <summary> 複式契約買或賣 MAX:1 </summary> 
            /// <remarks> B=買Buy S=賣Sell </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] BuySell;
            /// <summary> 委託形態 MAX:1 </summary> 
            /// <remarks> 1=LMT 2=MIT 3=STL 0=MKT</remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] ORDERTYPE;
            /// <summary> 委託價格 MAX:22 </summary> 
            /// <remarks> 90.50000000 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 22)]
            public Byte[] PRICE;
            /// <summary> 停止價格 MAX:22 </summary> 
            /// <remarks> 90.50000000 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 22)]
            public Byte[] STOPPRICE;
            /// <summary> 委託量 MAX:5 </summary> 
            /// <remarks> 委託量 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 5)]
            public Byte[] ORDERQTY;
            /// <summary> 有效類別 MAX:1 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] TIMEINFORCE;
            /// <summary> 新平倉 MAX:1 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] OPENCLOSE;
            /// <summary> 有效日期 MAX:8 </summary> 
            /// <remarks> YYYYMMDD </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 8)]
            public Byte[] EXPIREDATE;
            /// <summary> 最後成交數量 MAX:5 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 5)]
            public Byte[] LASTSHARES;
            /// <summary> 最後成交價格 MAX:22 </summary> 
            /// <remarks> 90.50000000 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 22)]
            public Byte[] LASTPX;
            /// <summary> 期交所剩餘數量 MAX:5 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 5)]
            public Byte[] LEAVESQTY;
            /// <summary> 期交所成交數量 MAX:5 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 5)]
            public Byte[] CUMQTY;
            /// <summary> 委託來源代碼 MAX:1 </summary> 
            /// <remarks> Internet=1 台灣電話下單=2 MIS=3 中國電話下單=4 中國網路下單=5 Interface=6 下單機器人=7 JAVA網路交易=8 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] SOURCECODE;
            /// <summary> MAX:7 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 7)]
            public Byte[] STATUSCODE;
            /// <summary> 回報狀態(期交所回報) MAX:10 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] ORDERSTATUS;
            /// <summary> 營業員代號 MAX:7 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 7)]
            public Byte[] AccountExecutive;
            /// <summary> 交易所成交Key MAX:75 </summary> 
            /// <remarks> 由交易所提供，key分為單式單or複式單以及市場Entry Type。 (1) 單式：EXECID=’0’ + Exchg + Symbol + MMY + PC + SP + EntryType (2) 複式：在主腿/被動腿分帶前方加上0，EXECID = RATIO=0 +’0’ + Exchg + Symbol + MMY + PC + SP + EntryType + RATIO=1 +’0’ + Exchg + Symbol + MMY + PC + SP EntryType 交易所通常會依市場訂單擇一指定 EntryType，故此欄需注意其生成的邏輯，已免撮合不成功。 (舊版TEIF說明) </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 75)]
            public Byte[] EXECID;
            /// <summary> 成交明細的歸屬 MAX:1 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] EXECTRANSTYPE;
            /// <summary> 交易所成交例項查詢Key MAX:75 </summary> 
            /// <remarks> 由交易所提供，key分為單式單or複式單，內容格式同EXECID </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 75)]
            public Byte[] EXECREFID;
            //////////////不輸出//////////////
            /// <summary> 指定交易所自訂欄位 MAX:10 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] TARGETID;
            //////////////不輸出//////////////
            //////////////全新//////////////
            /// <summary> B1交易系統帳號 MAX:20 </summary> 
            /// <remarks> 從Order帶入辨識碼，回報時帶回給券商 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
            public Byte[] ACCOUNT;
            //////////////全新//////////////
            /// <summary> MAX:3 ZENDAVEX/CFFEX </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 3)]
            public Byte[] PRICEBASE;            
            //////////////全新//////////////
        }
        /// <summary>
        /// This layout matches Reply up to EXPIREDATE, but it has no LEAVESQTY or CUMQTY, and its
        /// ORDERSTATUS is 200 bytes instead of 10. Every field after SOURCECODE therefore lands at
        /// a different offset than in Reply.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
        public struct ReplyError
        {
            /// <summary> 訊息型態 MAX:1 </summary> 
            /// <remarks> 0=新建委託(用於recover) 1=一般委託 3=一般委託送中(出現錯誤表示前端要把此單砍掉) 5=刪單 D=一般委託消單 6=一般成交 7=一般改價 8=一般改價回報 9=條件單 B=改價回報送中 C=一般委託減量回報 E=主動退委退改價 F=SPAN保證金不足回報 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] EXECTYPE;
            /// <summary> 交易日期 MAX:8 </summary> 
            /// <remarks> YYYYMMDD </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 8)]
            public Byte[] TRADEDATE;
            /// <summary> 委託時間 MAX:9 </summary> 
            /// <remarks> hh:mm:ss:mmm </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 9)]
            public Byte[] ORDERTIME;
            /// <summary> 網路單號 MAX:10 </summary> 
            /// <remarks> 期貨商代號+單號 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] NETWORKID;
            /// <summary> 期貨單號 MAX:10 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] ORDERNO;
            /// <summary> 期貨商代號 MAX:7 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 7)]
            public Byte[] BROKERID;
            /// <summary> 客戶帳號 MAX:7 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 7)]
            public Byte[] INVESTORACNO;
            /// <summary> 客戶次帳號 MAX:7 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 7)]
            public Byte[] SUBACT;
            /// <summary> 商品種類 MAX:1 </summary> 
            /// <remarks> 1=期貨 2=選擇權 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] PRODUCTKIND;
            /// <summary> 期交所 MAX:10 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] EXCHANGE;
            /// <summary> 契約名稱(主動腿) MAX:10 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] SYMBOL1;
            /// <summary> 到期月份(主動腿) MAX:6 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 6)]
            public Byte[] MATURITYMONTHYEAR1;
            //////////--------選擇權-----------////
            /// <summary> Put/Call(主動腿) MAX:1 </summary> 
            /// <remarks> 1=買權Call 2=賣權Put</remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] PUTORCALL1;
            /// <summary> 履約價(主動腿) MAX:22 </summary> 
            /// <remarks> 90.50000000 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 22)]
            public Byte[] STRIKEPRICE1;
            /// <summary> 買賣別(主動腿) MAX:1 </summary> 
            /// <remarks> 1=Buy 2=Sell </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] SIDE1;
            /// <summary> 契約名稱(被動腿) MAX:10 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] SYMBOL2;
            /// <summary> 到期月份(被動腿) MAX:6 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 6)]
            public Byte[] MATURITYMONTHYEAR2;
            //////////--------選擇權-----------////
            /// <summary> Put/Call(被動腿) MAX:1 </summary> 
            /// <remarks> 1=買權Call 2=賣權Put</remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] PUTORCALL2;
            /// <summary> 履約價(被動腿) MAX:22 </summary> 
            /// <remarks> 90.50000000 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 22)]
            public Byte[] STRIKEPRICE2;
            /// <summary> 買賣別(被動腿) MAX:1 </summary> 
            /// <remarks> 1=Buy 2=Sell </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] SIDE2;
            /// <summary> 複式契約買或賣 MAX:1 </summary> 
            /// <remarks> B=買Buy S=賣Sell </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] BuySell;
            /// <summary> 委託形態 MAX:1 </summary> 
            /// <remarks> 1=LMT 2=MIT 3=STL 0=MKT</remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] ORDERTYPE;
            /// <summary> 委託價格 MAX:22 </summary> 
            /// <remarks> 90.50000000 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 22)]
            public Byte[] PRICE;
            /// <summary> 停止價格 MAX:22 </summary> 
            /// <remarks> 90.50000000 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 22)]
            public Byte[] STOPPRICE;
            /// <summary> 委託量 MAX:5 </summary> 
            /// <remarks> 委託量 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 5)]
            public Byte[] ORDERQTY;
            /// <summary> 有效類別 MAX:1 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] TIMEINFORCE;
            /// <summary> 新平倉 MAX:1 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] OPENCLOSE;
            /// <summary> 有效日期 MAX:8 </summary> 
            /// <remarks> YYYYMMDD </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 8)]
            public Byte[] EXPIREDATE;
            /// <summary> 委託來源代碼 MAX:1 </summary> 
            /// <remarks> Internet=1 台灣電話下單=2 MIS=3 中國電話下單=4 中國網路下單=5 Interface=6 下單機器人=7 JAVA網路交易=8 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public Byte[] SOURCECODE;
            /// <summary> MAX:7 </summary> 
            /// <remarks> "" 此為2005/06 新增異常的處理，若有出現任何錯誤，則此欄位會有異常訊息，1 刪單錯誤 2 改價錯誤 3 新單錯誤 4 減量錯誤 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 7)]
            public Byte[] STATUSCODE;
            /// <summary> 回報狀態(期交所回報) MAX:200 </summary> 
            /// <remarks> TEIF 提供TAIFEX底下的Reject 理由 </remarks> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 200)]
            public Byte[] ORDERSTATUS;
            /// <summary> 營業員代號 MAX:7 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 7)]
            public Byte[] AccountExecutive;
            //////////////不輸出//////////////
            /// <summary> 指定交易所自訂欄位 MAX:10 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] TARGETID;
            //////////////不輸出//////////////
            //////////////全新//////////////
            /// <summary> B1交易系統帳號 MAX:20 </summary> 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
            public Byte[] ACCOUNT;
            //////////////全新//////////////
            /// <summary> MAX:3 ZENDAVEX/CFFEX </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 3)]
            public Byte[] PRICEBASE;
            //////////////全新//////////////
        }
        /// <summary>
        /// Converts one fixed-width field to text using Encoding.Default, the machine's ANSI code
        /// page. Unlike the ASCII helpers below, this can decode multibyte characters, but the
        /// result can differ between machines with different code pages. Trim removes whitespace
        /// padding only, so a NUL-padded field keeps its '\0' characters. A null array throws
        /// ArgumentNullException.
        /// </summary>
        public static string Byte2String(Byte[] val)
        {
            return System.Text.Encoding.Default.GetString(val).Trim();
        }
        #region mark

        /// <summary>
        /// Reads the single byte at offset 50 of the raw buffer. The offset is fixed into the
        /// buffer and is not taken from any struct in this class. A buffer shorter than 51 bytes
        /// makes GetString throw ArgumentOutOfRangeException, and a null buffer throws
        /// ArgumentNullException.
        /// </summary>
        public static string getExecType(byte[] buffer)
        {
            return System.Text.Encoding.ASCII.GetString(buffer, SocketRaw.HEADER_LENGTH, 1);
        }
        /// <summary>
        /// Reads offsets 10 through 18 of the raw buffer. This span ends exactly where getNewSeq
        /// begins, so changing either length means the other offset must move too. The text is
        /// returned untrimmed.
        /// </summary>
        public static string getOldSeq(byte[] buffer)
        {
            return System.Text.Encoding.ASCII.GetString(buffer, 10, 9);
        }
        /// <summary>
        /// Reads offsets 19 through 27, which is the 9 bytes immediately after the span that
        /// getOldSeq reads. A buffer shorter than 28 bytes throws ArgumentOutOfRangeException.
        /// </summary>
        public static string getNewSeq(byte[] buffer)
        {
            return System.Text.Encoding.ASCII.GetString(buffer, 19, 9);
        }
        /// <summary>
        /// Reads offsets 1 through 9, which is 9 bytes ending just before the getOldSeq span. Byte
        /// 0 is not read by any helper here. Like the other helpers, this uses ASCII, so any byte
        /// above 127 comes back as '?'.
        /// </summary>
        public static string getMessageTime(byte[] buffer)
        {
            return System.Text.Encoding.ASCII.GetString(buffer, 1, 9);
        }
        #endregion
    }
    /// <summary>
    /// Carries a received reply and its action to event listeners. Both values are set only in the
    /// constructor and have no setters, so listeners cannot swap them. However, the ReplyObject
    /// itself stays mutable through its own setters.
    /// </summary>
    public class ReceivedReturnEventArgs : EventArgs
    {
        private ReplyObject m_ReplyObject;
        private ReceivedAcion m_ReceiveAcion;

        /// <summary>
        /// Neither argument is checked for null, so a listener may receive a null ReplyObject.
        /// </summary>
        public ReceivedReturnEventArgs(ReceivedAcion ReceiveAcion, ReplyObject ReplyObject)
        {
            m_ReplyObject = ReplyObject;
            m_ReceiveAcion = ReceiveAcion;
        }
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
    }
    /// <summary>
    /// A mutable holder for one parsed reply. Every member starts as null and stays null until a
    /// caller sets it, so readers must check each one for null before use.
    /// </summary>
    public class ReplyObject
    {
        private string m_Data = null;
        /// <summary>
        /// For each of these strings, null means "not set". An empty string is a separate value.
        /// </summary>
        private string m_Exectype = null;
        private string m_ExecTransType = null;
        private DataRow m_ReplyDr = null;
        private string m_OldSeq = null;
        private string m_NewSeq = null;

        private DataRow m_ReplyMatchDr = null;

        /// <summary>
        /// The setter stores the reference exactly as given, with no copying or validation.
        /// </summary>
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
        /// <summary>
        /// Stored as given. Nothing here ties this value to the EXECTRANSTYPE field of ReplyFill.
        /// </summary>
        public string ExecTransType            
        {
            get
            {
                return m_ExecTransType;
            }
            set
            {
                m_ExecTransType =value;
            }
        }
        /// <summary>
        /// Stored as given. Nothing here checks that it matches getExecType for the same buffer.
        /// </summary>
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
        /// <summary>
        /// Stored as given. This holder does not keep OldSeq and NewSeq consistent with each other.
        /// </summary>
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
                m_NewSeq =value;
            }
        }
        /// <summary>
        /// Holds a reference to the DataRow, not a copy. Changes made through the row's table are
        /// visible here.
        /// </summary>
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
        /// <summary>
        /// This is a separate row reference from ReplyDr. Either one may be set while the other
        /// stays null.
        /// </summary>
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
