/*
 * Wraps three connection objects inherited from RENVORIO behind PFC-prefixed methods and events:
 * DQuoteLib for market data, DTradeLib for orders and DAccountLib for account queries. PFCLogin
 * runs the base login and then attaches this class's private handlers to the library events. Each
 * handler forwards its arguments to the matching public PFC event when that event has subscribers,
 * and a few also pass them to PSGAPI_ methods. Order calls take every field as text and run a
 * chain of checks. Each check returns a three-element string array of flag, message code and
 * message, and the chain stops at the first failure; only then is a DTrade request built. Order
 * results return as five-element string arrays, while queries return nothing and deliver their
 * records later through the events.
 */
using System;
using System.Linq;
using System.Data.SqlClient;


namespace RENVORIO
{
    /// <summary>
    /// Holds no state of its own beyond event subscriptions. Connection status, server names and
    /// the order and query calls all read or drive the library objects inherited from RENVORIO.
    /// </summary>
    public class SOLNOBEXTradeAPI:RENVORIO
    {
        /// <summary>
        /// These flags are read from the library objects on every access rather than stored here,
        /// so each call reports the state at that moment.
        /// </summary>
        public bool MarketInfoSocketRunning   { get { return DQuoteLib.IsConnected;	} }
		public bool TradeSocketRunning   { get { return DTradeLib.IsConnected;	} }
        public bool AccountSocketRunning   { get { return DAccountLib.IsConnected;	} }
		
		/// <summary>
		/// Like the status flags, each read goes straight to the Server value of the corresponding
		/// library object.
		/// </summary>
		public string CurrentInfoConnection {	get { return DQuoteLib.Server;	} }
		public string CurrentTradeConnection {	get { return DTradeLib.Server;	} }
        public string CurrentAccountConnection {	get { return DAccountLib.Server;	} }
		
		
		#region 　登出/登入
        /// <summary>
        /// Must run before any market, trade or account event can reach PFC subscribers, because
        /// the library handlers are attached only here. Each call adds every handler again with +=,
        /// so calling it twice on one instance makes each library event run its handler twice.
        /// </summary>
        public override void PFCLogin(string userid, string password, string webService)
        {
            // The base login runs first, so the handlers below are attached to the library objects
            // as they stand after it returns.
            base.PFCLogin(userid, password, webService); //先呼叫核心登入
            #region 接連線錯誤的Update
            // Each disconnect handler raises its PFC connection-error event with a fixed text and
            // does nothing else. It does not reconnect.
            DQuoteLib.OnDisconnected += new DQuote.EventHandler(Quote_OnDisconnected);
            DTradeLib.OnDisconnected += new DTrade.EventHandler(Trade_OnDisconnected);
            DAccountLib.OnDisconnected += new DAccount.EventHandler(Account_OnDisconnected);
            #endregion
            #region 接行情
            // The two Before handlers feed the PFCB events, and the plain bid/offer and trade
            // handlers feed PFCMarketData and PFCMarketDataMatch.
            DQuoteLib.OnTickDataBeforeBidOffer += new DQuote.TickDataBeforeBidOfferEventHandler(Quote_TickDataBeforeBidOffer);
            DQuoteLib.OnTickDataBeforeTrade += new DQuote.TickDataBeforeTradeEventHandler(Quote_TickDataBeforeTrade);
            DQuoteLib.OnTickDataBidOffer += new DQuote.TickDataBidOfferEventHandler(Quote_TickDataBidOffer);
            DQuoteLib.OnTickDataTrade += new DQuote.TickDataTradeEventHandler(Quote_TickDataTrade);
            DQuoteLib.OnTickDataHighLow += new DQuote.TickDataHighLowEventHandler(Quote_TickDataHighLow);
            DQuoteLib.OnIndexData += new DQuote.IndexDataEventHandler(Quote_IndexData);
            #endregion
            #region 交易接收回報
            // Live reply and match events go to PFCQueryOrderReply and PFCQueryMatchReply. The two
            // query events go to the PFCQueryH events, which carry count and recordno.
            DTradeLib.OnReply += new DTrade.ReplyEventHandler(Trade_OnReply);
            DTradeLib.OnMatch += new DTrade.MatchEventHandler(Trade_OnMatch);
            DTradeLib.OnQueryReply += new DTrade.QueryReplyEventHandler(Trade_OnQueryReply);
            DTradeLib.OnQueryMatch += new DTrade.QueryMatchEventHandler(Trade_OnQueryMatch);
            #endregion
            #region 帳務接收回報
            // Each of the three account queries has a data event and an error event, and both are
            // forwarded under the same names with a PFCQuery prefix.
            DAccountLib.OnMarginData += new DAccount.MarginDataEventHandler(Account_OnMarginData);
            DAccountLib.OnMarginError += new DAccount.MarginErrorEventHandler(Account_OnMarginError);
            DAccountLib.OnPositionData += new DAccount.PositionDataEventHandler(Account_OnPositionData);
            DAccountLib.OnPositionError += new DAccount.PositionErrorEventHandler(Account_OnPositionError);
            DAccountLib.OnUnLiquidationMainData += new DAccount.UnLiquidationMainDataEventHandler(Account_OnUnLiquidationMainData);
            DAccountLib.OnUnLiquidationMainError += new DAccount.UnLiquidationMainErrorEventHandler(Account_OnUnLiquidationMainError);
            #endregion
        }
        #endregion
		
		#region 　行情
        /// <summary>
        /// Nothing is checked or recorded here. The item string goes straight to DQuoteLib, and the
        /// same holds for unregistering.
        /// </summary>
        public void PFCRegItem(string item)
        {
            DQuoteLib.RegItem(item);
        }
        public void PFCunRegItem(string item)
        {
            DQuoteLib.UnRegItem(item);
        }
        /// <summary>
        /// Index registration is keyed by two strings, and PFCunRegIndex must be given the same
        /// pair.
        /// </summary>
        public void PFCRegIndex(string index_kind, string kind)
        {
            DQuoteLib.RegIndex(index_kind, kind);
        }
        public void PFCunRegIndex(string index_kind, string kind)
        {
            DQuoteLib.UnRegIndex(index_kind, kind);
        }
        /// <summary>
        /// High/low registration is separate from PFCRegItem and is undone only by PFCunRegHighLow.
        /// </summary>
        public void PFCRegHighLow(string item)
        {
            DQuoteLib.RegHighLow(item);
        }
        public void PFCunRegHighLow(string item)
        {
            DQuoteLib.UnRegHighLow(item);
        }
        #endregion
        #region 　下單
        /// <summary>
        /// Validates first and returns without contacting DTradeLib if any check fails. In that
        /// case the array holds the check's flag, code and message, then the caller's note, then an
        /// empty string. On success the array is ISSEND, ERRORCODE, ERRORMSG, SEQ and NOTE from the
        /// library result. A null in BS, price, ORDQTY, effType, OpenOffSetFlag or DTRADE throws
        /// from the string methods in the checks instead of producing an array.
        /// </summary>
        public string[] PFCNewOrder(string ACTNO, string ProductId, string BS, string price, string ORDQTY, 
            string effType, string OpenOffSetFlag, string DTRADE, string note, string ML)
        {
            // The product kind is used only as the key for the per-kind quantity limit in
            // checkMAXQTY.
            string productKind = Function.getProductKind(ProductId);
            string[] retCheckOrderData= checkOrderData(ACTNO, productKind, ProductId, BS, price, 
                ORDQTY, effType, OpenOffSetFlag, DTRADE);
            // bool.Parse accepts the lowercase "true"/"false" that the checks produce, because it
            // ignores case.
            if (bool.Parse(retCheckOrderData[0]) == false) return new string[] { retCheckOrderData[0], retCheckOrderData[1], retCheckOrderData[2], note, "" };

			DTrade.OrderObject Order = new DTrade.OrderObject();
            Order.ACTNO = ACTNO;
            Order.PRODUCTID = ProductId;
            // checkBS has already limited BS to B or S in any case, so every value that is not B
            // here is S.
            Order.BS = BS.ToUpper()=="B" ? DTrade.SideEnum.Buy : DTrade.SideEnum.Sell;
            // As an example, "100.5" becomes 100.5m. For market types the price is sent as given,
            // unlike PFCChangePrice, which replaces it with zero.
            Order.PRICE = decimal.Parse(price);
            // checkORDQTY has already proven this parses to a positive int, so the parse cannot
            // fail at this point.
            Order.ORDERQTY = int.Parse(ORDQTY);
            if (effType.ToUpper() == "R") Order.TIMEINFORCE = DTrade.TimeInForceEnum.ROD;
            else if (effType.ToUpper() == "I") Order.TIMEINFORCE = DTrade.TimeInForceEnum.IOC;
            else if (effType.ToUpper() == "F") Order.TIMEINFORCE = DTrade.TimeInForceEnum.FOK;
            // Validation leaves Y, N or blank after Trim. A blank or whitespace-only flag such as
            // " " falls through to AUTO.
            if (OpenOffSetFlag.Trim().ToUpper()=="N") Order.OPENCLOSE = DTrade.OpenCloseEnum.Y;
            else if (OpenOffSetFlag.Trim().ToUpper()=="Y") Order.OPENCLOSE = DTrade.OpenCloseEnum.N;
            else Order.OPENCLOSE = DTrade.OpenCloseEnum.AUTO;
            if (DTRADE.ToUpper()=="N") Order.DTRADE = DTrade.DayTradeEnum.N;
            else Order.DTRADE = DTrade.DayTradeEnum.Y;
            // ML is never validated and is compared case-sensitively. Only "M" and "3" pick the
            // market types, so "m", an empty string or null all send a limit order.
            if (ML == "M") Order.ORDERTYPE = DTrade.OrderTypeEnum.Market;
            else if (ML == "3") Order.ORDERTYPE = DTrade.OrderTypeEnum.MarketPrice;
            else Order.ORDERTYPE = DTrade.OrderTypeEnum.Limit;
			// The note travels with the order, and the library result's NOTE is returned in the
			// fifth slot.
			Order.NOTE = note;
			
			// A worked example: ("b", "100.5", "2", "r", "", "n", ML "") passes every check and
			// sends Buy, price 100.5, quantity 2, ROD, AUTO, day trade N and Limit.
			DTrade.ORDERRESULT o = DTradeLib.Order(Order);
            return new string[] { o.ISSEND.ToString(), o.ERRORCODE, o.ERRORMSG, o.SEQ, o.NOTE };
        }
		/// <summary>
		/// Unlike the other order changes, cancel runs no validation. Account, order number and
		/// note go to DTradeLib exactly as given, and the result array has the same five-slot shape
		/// as PFCNewOrder's.
		/// </summary>
		public string[] PFCCancelOrder(string ACTNO, string orderno, string note)
        {
			DTrade.ReplaceObject Replace=new DTrade.ReplaceObject();
			Replace.ReplaceType = DTrade.ReplaceTypeEnum.Cancel;
			Replace.ACTNO=ACTNO;
			Replace.ORDERNO=orderno;
			Replace.NOTE=note;
			
			DTrade.ORDERRESULT o = DTradeLib.ReplaceOrder(Replace);
            return new string[] { o.ISSEND.ToString(), o.ERRORCODE, o.ERRORMSG, o.SEQ, o.NOTE };
        }
        /// <summary>
        /// Only ORDQTY is validated: it must be non-blank and a positive whole number. On failure
        /// the same note-in-fourth-slot array as PFCNewOrder's is returned.
        /// </summary>
        public string[] PFCDeleteOrder(string ACTNO, string orderno, string ORDQTY, string note)
        {
            string[] retCheckDeleteSend = checkDeleteSend(ACTNO, orderno, ORDQTY);
            if (bool.Parse(retCheckDeleteSend[0]) == false) return new string[] { retCheckDeleteSend[0], retCheckDeleteSend[1], retCheckDeleteSend[2], note, "" };
            
            DTrade.ReplaceObject Replace = new DTrade.ReplaceObject();
            Replace.ReplaceType = DTrade.ReplaceTypeEnum.Decrease;
            Replace.ACTNO = ACTNO;
            Replace.ORDERNO = orderno;
            // checkDeleteSend has already confirmed ORDQTY parses as a positive int.
            Replace.ORDERQTY = int.Parse(ORDQTY);
            Replace.NOTE = note;
            DTrade.ORDERRESULT o = DTradeLib.ReplaceOrder(Replace);
           return new string[] { o.ISSEND.ToString(), o.ERRORCODE, o.ERRORMSG, o.SEQ, o.NOTE };
        }
        /// <summary>
        /// Validates price for non-blankness and OrderCondition as R, F or I, then sends a
        /// ChangePrice request. The price and order type both depend on ML, in the same way as
        /// PFCNewOrder.
        /// </summary>
        public string[] PFCChangePrice(string ACTNO, string orderno, string Price, string OrderCondition,string note, string ML)
        {
            string[] retCheckChangePrice = checkChangePrice(ACTNO, orderno, Price, OrderCondition);
            if (bool.Parse(retCheckChangePrice[0]) == false) return new string[] { retCheckChangePrice[0], retCheckChangePrice[1], retCheckChangePrice[2], note, "" };

            // The substitution happens after validation, so callers must still pass a non-blank
            // price for market orders. For example, ML "M" with Price "88" sends a price of 0.
            if (ML == "M")
            {
                Price = "0";
            }
            else if (ML == "3")
            {
                Price = "0";
            }


			DTrade.ReplaceObject Replace=new DTrade.ReplaceObject();
			Replace.ReplaceType = DTrade.ReplaceTypeEnum.ChangePrice;
			Replace.ACTNO=ACTNO;
			Replace.ORDERNO=orderno;
			// checkChangePrice ran checkEffType on OrderCondition, so one of these three branches
			// always sets TIMEINFORCE.
			if (OrderCondition.ToUpper() == "R") Replace.TIMEINFORCE = DTrade.TimeInForceEnum.ROD;
			else if (OrderCondition.ToUpper() == "I") Replace.TIMEINFORCE = DTrade.TimeInForceEnum.IOC;
            else if (OrderCondition.ToUpper() == "F") Replace.TIMEINFORCE = DTrade.TimeInForceEnum.FOK;

            // This uses the same case-sensitive mapping as PFCNewOrder: anything other than "M" or
            // "3" is sent as Limit.
            if (ML == "M") Replace.ORDERTYPE = DTrade.OrderTypeEnum.Market;
            else if (ML == "3") Replace.ORDERTYPE = DTrade.OrderTypeEnum.MarketPrice;
            else Replace.ORDERTYPE = DTrade.OrderTypeEnum.Limit;

            // For ML "M" or "3" this parses the substituted "0". Otherwise it parses the caller's
            // price.
            Replace.PRICE = decimal.Parse(Price);
            Replace.NOTE = note;

			DTrade.ORDERRESULT o = DTradeLib.ReplaceOrder(Replace);
            return new string[] { o.ISSEND.ToString(), o.ERRORCODE, o.ERRORMSG, o.SEQ, o.NOTE };
		}
		
		/// <summary>
		/// Both counts come straight from DTradeLib for the given account and product, with no
		/// caching or validation here.
		/// </summary>
		public int PFCGetWorkingB(string ACTNO, string ProductId)
		{
			return DTradeLib.GetWorkingB(ACTNO, ProductId);
		}
		public int PFCGetWorkingS(string ACTNO, string ProductId)
		{
			return DTradeLib.GetWorkingS(ACTNO, ProductId);
		}
		#endregion
		
		#region  即時回報
        /// <summary>
        /// Returns nothing. Records that DTradeLib raises on OnQueryMatch are forwarded to
        /// PFCQueryHMatchReply together with count and recordno.
        /// </summary>
        public void PFCDoMatchReplyData(string investorAcno, string count, string networkid_st, string networkid_ed, string beginMatchTime, string endMatchTime)
        {
            DTradeLib.QueryMatch(investorAcno, count, networkid_st, networkid_ed, beginMatchTime, endMatchTime);
        }

        /// <summary>
        /// Records raised on DTradeLib.OnQueryReply reach PFCQueryHOrderReply. Unlike live replies,
        /// they are not passed to the PSGAPI_ handler.
        /// </summary>
        public void PFCDoOrderReplyData(string investorAcno, string count, string networkid_st, string networkid_ed, string beginOrderTime, string endOrderTime)
        {
            DTradeLib.QueryReply(investorAcno, count, networkid_st, networkid_ed, beginOrderTime, endOrderTime);
        }
        #endregion

        #region  查詢行情
        /// <summary>
        /// The list of registered items comes directly from DQuoteLib.
        /// </summary>
        public string[] PFCQueryRegItemList()
        {
            return DQuoteLib.GetItemList();
        }
        #endregion
        #region  查詢保證金
        /// <summary>
        /// Results arrive through DAccountLib.OnMarginData or OnMarginError and are re-raised as
        /// PFCQueryMarginData or PFCQueryMarginError.
        /// </summary>
        public void PFCGetMargin(string CustomerId, string currency)
        {
            DAccountLib.GetMargin(CustomerId, currency);
        }
        #endregion
        #region  查詢部位
        /// <summary>
        /// Position records and errors are forwarded to PFCQueryPositionData and
        /// PFCQueryPositionError, with no PSGAPI_ call.
        /// </summary>
        public void PFCGetPosition(string CustomerId,string productid)
        {
            DAccountLib.GetPosition(CustomerId,productid);
        }
        #endregion
        #region 　查詢單式未平倉
        /// <summary>
        /// Records are forwarded to PFCQueryUnLiquidationMainData and to the PSGAPI_ handler, and
        /// errors go to PFCQueryUnLiquidationMainError.
        /// </summary>
        public void PFCGetUnLiquidation(string CustomerId, string productid)
        {
            DAccountLib.GetUnLiquidation(CustomerId, productid);
        }
        #endregion
		
		
		#region 　取得連線清單
        /// <summary>
        /// Each library keeps its own server list, and these three methods expose them separately.
        /// </summary>
        public string[] PFCGetInfoConnection()
        {
            return DQuoteLib.GetServerList();
        }
        public string[] PFCGetTradeConnection()
        {
            return DTradeLib.GetServerList();
        }
        public string[] PFCGetAccountConnection()
        {
            return DAccountLib.GetServerList();
        }
        #endregion
		#region 　設定連線和直連
        /// <summary>
        /// Each setter affects only its own library, so changing the quote server leaves trade and
        /// account connections untouched.
        /// </summary>
        public void PFCSetInfoConnection(string id)
        {
            DQuoteLib.SetServerByName(id);
        }
        public void PFCSetTradeConnection(string id)
        {
            DTradeLib.SetServerByName(id);
        }
        public void PFCSetAccountConnection(string id)
        {
            DAccountLib.SetServerByName(id);
        }
        #endregion
		
		#region 繼承的方法
        /// <summary>
        /// Both prices are returned as the strings DQuoteLib gives, without parsing.
        /// </summary>
        public string PFCGetFinalPrice(string ProductId)
        {
            return DQuoteLib.GetFinalPrice(ProductId);
        }
        public string PFCGetClosePrice(string ProductId)
        {
            return DQuoteLib.GetClosePrice(ProductId);
        }
        #endregion
		
		/// <summary>
		/// With no subscriber the disconnect is dropped silently, because nothing else observes it
		/// here.
		/// </summary>
		private void Quote_OnDisconnected()
        {
            if (PFCMarketInfoConnectoinError != null)
            {
                PFCMarketInfoConnectoinError("行情連線斷線");
            }
        }

        #region 下單驗證
        /// <summary>
        /// The comparison upper-cases the input, so "b" and "s" pass. The failure text is passed to
        /// errorMessage and also returned with code MSG000.
        /// </summary>
        private string[] checkBS(string BS)
        {
            if (BS.ToUpper() != "B" && BS.ToUpper() != "S")
            {
                errorMessage("BS:" + BS + "-買賣別輸入錯誤!(B/S)");
                return new string[] { "false", "CheckMessage.MSG000", "BS買賣別輸入錯誤!(B/S)" };
            }
            return new string[] { "true", "", "" };
        }
        /// <summary>
        /// Only blankness is tested. "  " fails with MSG005, while any non-blank text, numeric or
        /// not, passes.
        /// </summary>
        private string[] checkPriceEmpty(string price)
        {
            if (price.Trim().Length == 0)
            {
                errorMessage("price:" + price + "-必輸欄位!");
                return new string[] { "false", "CheckMessage.MSG005", "price必輸欄位!" };
            }
            return new string[] { "true", "", "" };
        }
        /// <summary>
        /// Shares code MSG005 with the price check, so callers can tell the two apart only by the
        /// message text.
        /// </summary>
        private string[] checkORDQTYEmpty(string ORDQTY)
        {
            if (ORDQTY.Trim().Length == 0)
            {
                errorMessage("ORDQTY:" + ORDQTY + "-必輸欄位!");
                return new string[] { "false", "CheckMessage.MSG005", "ORDQTY:必輸欄位!" };
            }
            return new string[] { "true", "", "" };
        }
        /// <summary>
        /// Accepts any whole number greater than zero; "0" and "-1" give MSG009, text that is not a
        /// whole number (such as "1.5") gives MSG004. Null also lands in the catch and gives MSG004.
        /// </summary>
        private string[] checkORDQTY(string ORDQTY)
        {
            try
            {
                // Overflowing input such as "2147483648" throws in int.Parse and is caught, so it
                // gives MSG004 rather than MSG009.
                int d = int.Parse(ORDQTY);
                if (d <= 0)
                {
                    errorMessage("ORDQTY:" + ORDQTY + "-必須>0!");
                    return new string[] { "false", "CheckMessage.MSG009", "ORDQTY:必須>0!" };
                }
            }
            catch
            {
                errorMessage("ORDQTY:" + ORDQTY + "-格式錯誤");
                return new string[] { "false", "CheckMessage.MSG004", "ORDQTY:格式錯誤" };
            }
            return new string[] { "true", "", "" };
        }
        private string[] checkEffType(string effType)
        {
            if (effType.ToUpper() != "R" && effType.ToUpper() != "F" && effType.ToUpper() != "I")
            {
                errorMessage("effType:" + effType + "-委託種類輸入錯誤!(R/F/K)");
                return new string[] { "false", "CheckMessage.MSG001", "effType:委託種類輸入錯誤!(R/F/K)" };
            }
            return new string[] { "true", "", "" };

        }
        /// <summary>
        /// Trim is applied first, so " y " and an all-space value both pass. The blank case is what
        /// PFCNewOrder sends as AUTO.
        /// </summary>
        private string[] checkOpenOffSetFlag(string OpenOffSetFlag)
        {
            if ((OpenOffSetFlag.Trim().ToUpper() != "Y") && (OpenOffSetFlag.Trim().ToUpper() != "N") && (OpenOffSetFlag.Trim() != ""))
            {
                errorMessage("OpenOffSetFlag:" + OpenOffSetFlag + "-下單種類輸入錯誤!(Y/N/'')");
                return new string[] { "false", "CheckMessage.MSG002", "OpenOffSetFlag:下單種類輸入錯誤!(Y/N/'')" };
            }
            return new string[] { "true", "", "" };
        }
        /// <summary>
        /// Only Y or N (any case) pass; PFCNewOrder then sends N as not day trade and Y as day
        /// trade.
        /// </summary>
        private string[] checkDTRADE(string DTRADE )
        {
            // The value is not trimmed, so " Y" fails. The failure reuses MSG002, the same code as
            // the open/offset check.
            if ((DTRADE.ToUpper() != "Y") && (DTRADE.ToUpper() != "N"))
            {
                errorMessage("DTRADE:" + DTRADE + "-沖銷輸入錯誤!(Y/N)");
                return new string[] { "false", "CheckMessage.MSG002", "DTRADE:沖銷輸入錯誤!(Y/N)" };
            }
            return new string[] { "true", "", "" };
        }
        /// <summary>
        /// A product kind with no entry in dicMaxOrderQty has no limit. With a limit of 10, a
        /// quantity of 10 passes and 11 fails with MSG010, with a message naming both numbers.
        /// </summary>
        private string[] checkMAXQTY(string productKind, int ORDQTY)
        {
            if (dicMaxOrderQty.ContainsKey(productKind))
            {
                int intMaxQty = dicMaxOrderQty[productKind];
                if (ORDQTY > intMaxQty)
                {
                    string msg = "ORDQTY:" + ORDQTY + "-MAXQTY:" + intMaxQty.ToString()+"-超過單筆下單口數!";
                    errorMessage(msg );
                    return new string[] { "false", "CheckMessage.MSG010", msg  };
                }
            }
            return new string[] { "true", "", "" };
        }
        
        /// <summary>
        /// Returns a new array of the first three elements of its argument. An array shorter than
        /// three throws IndexOutOfRangeException.
        /// </summary>
        private string[] retCheck(string[] ret)
        {
            return new string[] { ret[0], ret[1], ret[2] };
        }
        /// <summary>
        /// Runs the checks in a fixed order, and the first failure's array is returned unchanged.
        /// With BS "X" and ORDQTY "0", for example, the caller sees only the BS error (MSG000). The
        /// quantity checks come before checkMAXQTY, so its int.Parse is never reached with bad
        /// text.
        /// </summary>
        private string[] checkOrderData(string ACTNO, string productKind, string ProductId, string BS, string price, 
            string ORDQTY, string effType, string OpenOffSetFlag, string DTRADE)
        {
            string[] retCheck = checkBS(BS);
            if (bool.Parse(retCheck[0]) == false) return retCheck;
            retCheck = checkPriceEmpty(price);
            if (bool.Parse(retCheck[0]) == false) return retCheck;
            retCheck = checkORDQTYEmpty(ORDQTY);
            if (bool.Parse(retCheck[0]) == false) return retCheck;
            retCheck = checkORDQTY(ORDQTY);
            if (bool.Parse(retCheck[0]) == false) return retCheck;
            // Quantities that pass checkORDQTY are whole numbers, parsed here as int; for example
            // "5" becomes 5 and is compared with the limit for its product kind.
            retCheck = checkMAXQTY(productKind, int.Parse(ORDQTY));
            if (bool.Parse(retCheck[0]) == false) return retCheck;
            // The remaining three checks cover the flag fields that PFCNewOrder maps onto enums.
            // Passing all of them guarantees that every enum branch there has a matching value.
            retCheck = checkEffType(effType);
            if (bool.Parse(retCheck[0]) == false) return retCheck;
            retCheck = checkOpenOffSetFlag(OpenOffSetFlag);
            if (bool.Parse(retCheck[0]) == false) return retCheck;
            retCheck = checkDTRADE(DTRADE);
            if (bool.Parse(retCheck[0]) == false) return retCheck;
            return new string[] { "true", "", "" };
        }
        #endregion
        #region 刪單驗證
        /// <summary>
        /// ACTNO and orderno are accepted but not examined. Only the quantity is checked, blankness
        /// before format and sign.
        /// </summary>
        private string[] checkDeleteSend(string ACTNO, string orderno, string ORDQTY)
        {
            string[] retCheck= checkORDQTYEmpty(ORDQTY);
            if (bool.Parse(retCheck[0]) == false) return retCheck;
            retCheck = checkORDQTY(ORDQTY);
            if (bool.Parse(retCheck[0]) == false) return retCheck;
            return new string[] { "true", "", "" };
        }
        #endregion
        #region 改價驗證
        /// <summary>
        /// Price is checked only for being non-blank, and OrderCondition uses the same R/F/I rule
        /// as effType on new orders.
        /// </summary>
        private string[] checkChangePrice(string ACTNO, string orderno, string price, string OrderCondition)
        {
            string[] retCheck = checkPriceEmpty(price);
            if (bool.Parse(retCheck[0]) == false) return retCheck;
            retCheck = checkEffType(OrderCondition);
            if (bool.Parse(retCheck[0]) == false) return retCheck;
            
            return new string[] { "true", "", "" };
        }
        #endregion

        #region 行情事件

        /// <summary>
        /// Raises the public trade-tick event when it has subscribers, then always calls the
        /// PSGAPI_ handler. Both receive the same arrays by ref, so a change made by a subscriber
        /// is what the second call sees.
        /// </summary>
        void Quote_TickDataTrade(string COMMODITYID, string InfoTime, string MatchTime, string MatchPrice, string MatchBuyCnt, string MatchSellCnt, 
            string MatchQuantity, string MatchTotalQty, ref string[] MatchPriceData, ref string[] MatchQtyData)
        {
            if (PFCMarketDataMatch != null) PFCMarketDataMatch(COMMODITYID, InfoTime, MatchTime, MatchPrice, MatchBuyCnt, MatchSellCnt, 
                MatchQuantity, MatchTotalQty, ref MatchPriceData , ref MatchQtyData );
            PSGAPI_solnobexAPI_PFCMarketDataMatch(COMMODITYID, InfoTime, MatchTime, MatchPrice, MatchBuyCnt, MatchSellCnt,MatchQuantity, MatchTotalQty, ref MatchPriceData, ref MatchQtyData); 
        }

        /// <summary>
        /// Goes only to PFCMarketData. Unlike trade ticks, bid/offer updates are never passed to a
        /// PSGAPI_ handler.
        /// </summary>
        void Quote_TickDataBidOffer(string COMMODITYID, string BP1, string BP2, string BP3, string BP4, string BP5, string BQ1, string BQ2, string BQ3, string BQ4, string BQ5, string SP1, string SP2, string SP3, string SP4, string SP5, string SQ1, string SQ2, string SQ3, string SQ4, string SQ5)
        {
            if (PFCMarketData != null) PFCMarketData(COMMODITYID, BP1, BP2, BP3, BP4, BP5, BQ1, BQ2, BQ3, BQ4, BQ5, SP1, SP2, SP3, SP4, SP5, SQ1, SQ2, SQ3, SQ4, SQ5);
        }

        /// <summary>
        /// The arrays are passed by ref, so a PFCBMarketDataMatch subscriber that replaces them
        /// changes the references that DQuoteLib's caller sees after the handler returns.
        /// </summary>
        void Quote_TickDataBeforeTrade(string COMMODITYID, string InfoTime, string MatchTime, string MatchPrice, string MatchBuyCnt, string MatchSellCnt, string MatchQuantity, string MatchTotalQty, ref string[] MatchPriceData, ref string[] MatchQtyData)
        {
            if (PFCBMarketDataMatch != null) PFCBMarketDataMatch(COMMODITYID, InfoTime, MatchTime, MatchPrice, MatchBuyCnt, MatchSellCnt, MatchQuantity, MatchTotalQty, ref MatchPriceData, ref MatchQtyData);
        }

        /// <summary>
        /// All 21 values pass through unchanged to PFCBMarketData, and nothing happens without a
        /// subscriber.
        /// </summary>
        void Quote_TickDataBeforeBidOffer(string COMMODITYID, string BP1, string BP2, string BP3, string BP4, string BP5, string BQ1, string BQ2, string BQ3, string BQ4, string BQ5, string SP1, string SP2, string SP3, string SP4, string SP5, string SQ1, string SQ2, string SQ3, string SQ4, string SQ5)
        {
            if (PFCBMarketData != null) PFCBMarketData(COMMODITYID, BP1, BP2, BP3, BP4, BP5, BQ1, BQ2, BQ3, BQ4, BQ5, SP1, SP2, SP3, SP4, SP5, SQ1, SQ2, SQ3, SQ4, SQ5);
        }

        /// <summary>
        /// The three index values are forwarded as strings without parsing.
        /// </summary>
        void Quote_IndexData(string index_kind, string index_time, string index_value)
        {
            if (PFCIndexData != null)
            {
                PFCIndexData(index_kind, index_time, index_value);
            }
        }
        /// <summary>
        /// High/low updates go only to PFCHighLowData, and nothing else uses them here.
        /// </summary>
        void Quote_TickDataHighLow(string productId, string dayHighPrice, string dayLowPrice, string showTime)
        {
            if (PFCHighLowData != null)
            {
                PFCHighLowData(productId, dayHighPrice, dayLowPrice, showTime);
            }
        }
        #endregion
        #region 交易事件
        /// <summary>
        /// Raises PFCTradeConnectoinError with a fixed text. Order methods do not consult this
        /// state and still call DTradeLib after a disconnect.
        /// </summary>
        private void Trade_OnDisconnected()
        {
            if (PFCTradeConnectoinError != null)
            {
                PFCTradeConnectoinError("交易連線斷線");
            }
        }
        
        /// <summary>
        /// Query results carry count and recordno ahead of the match fields. Note is not forwarded
        /// on this path, unlike live matches.
        /// </summary>
        void Trade_OnQueryMatch(string count, string recordno, DTrade.MatchData matchData)
        {
            if (PFCQueryHMatchReply != null) PFCQueryHMatchReply(count, recordno, matchData.investorAcno, matchData.orderNo, matchData.matchTime, matchData.BS, matchData.productId, matchData.MatchPrice, matchData.MatchQty, matchData.netWorkId, matchData.productKind, matchData.matchseq, matchData.matchpricefoot1, matchData.matchpricefoot2, matchData.tradedate, matchData.ORDERKIND);
        }
        /// <summary>
        /// Query replies forward count and recordno and omit seq, which only live replies carry.
        /// </summary>
        void Trade_OnQueryReply(string count, string recordno, DTrade.ReplyData replyData)
        {
            if (PFCQueryHOrderReply != null) PFCQueryHOrderReply(count, recordno, replyData.investorAcno, replyData.orderNo, replyData.orderTime, replyData.BS, replyData.productId, replyData.matchQty, replyData.NoMatchQty, replyData.DelQty, replyData.orderStatus, replyData.Statuscode, replyData.netWorkId, replyData.orderPrice, replyData.orderQty, replyData.OpenOffSetFlag, replyData.OrderCondition, replyData.dtrade, replyData.mdate, replyData.productKind, replyData.sourcetype, replyData.note, replyData.tradedate, replyData.ORDERKIND);
        }
        /// <summary>
        /// As with trade ticks, the PSGAPI_ handler runs on every fill whether or not anyone
        /// subscribes to PFCQueryMatchReply.
        /// </summary>
        void Trade_OnMatch(DTrade.MatchData matchData)
        {
            if (PFCQueryMatchReply != null) PFCQueryMatchReply(matchData.investorAcno, matchData.orderNo, matchData.matchTime, matchData.BS, matchData.productId, matchData.MatchPrice, matchData.MatchQty, matchData.netWorkId, matchData.productKind, matchData.matchseq, matchData.matchpricefoot1, matchData.matchpricefoot2, matchData.note, matchData.tradedate, matchData.ORDERKIND);
            // The PSGAPI_ handler receives the same fifteen fields in the same order as the public
            // event.
            PSGAPI_solnobexAPI_PFCQueryMatchReply(matchData.investorAcno, matchData.orderNo, matchData.matchTime, matchData.BS, matchData.productId, matchData.MatchPrice, matchData.MatchQty, matchData.netWorkId, matchData.productKind, matchData.matchseq, matchData.matchpricefoot1, matchData.matchpricefoot2, matchData.note, matchData.tradedate, matchData.ORDERKIND);
        }

        /// <summary>
        /// The public event gets the full 23 fields. The PSGAPI_ handler always gets just six:
        /// account, order number, side, product, NoMatchQty and productKind.
        /// </summary>
        void Trade_OnReply(DTrade.ReplyData replyData)
        {
            if (PFCQueryOrderReply != null) PFCQueryOrderReply(replyData.investorAcno, replyData.orderNo, replyData.orderTime, replyData.BS, replyData.productId, replyData.matchQty, replyData.NoMatchQty, replyData.DelQty, replyData.orderStatus, replyData.Statuscode, replyData.netWorkId, replyData.orderPrice, replyData.orderQty, replyData.OpenOffSetFlag, replyData.OrderCondition, replyData.dtrade, replyData.mdate, replyData.productKind, replyData.sourcetype, replyData.note, replyData.seq, replyData.tradedate, replyData.ORDERKIND);
            PSGAPI_solnobexAPI_PFCQueryOrderReply(replyData.investorAcno, replyData.orderNo, replyData.BS, replyData.productId, replyData.NoMatchQty, replyData.productKind);
        }
        #endregion
        #region 帳務事件
        /// <summary>
        /// Raises PFCAccountConnectoinError with a fixed text, and has no effect on the quote or
        /// trade connections.
        /// </summary>
        private void Account_OnDisconnected()
        {
            if (PFCAccountConnectoinError != null)
            {
                PFCAccountConnectoinError("帳務連線斷線");
            }
        }
        /// <summary>
        /// Error code and message pass straight through. The delegate names its second parameter
        /// ERRORMESSAGE.
        /// </summary>
        void Account_OnUnLiquidationMainError(string ERRORCODE, string MESSAGE)
        {
            if (PFCQueryUnLiquidationMainError != null) PFCQueryUnLiquidationMainError(ERRORCODE, MESSAGE);
        }

        /// <summary>
        /// The PSGAPI_ handler is called on every record, independent of
        /// PFCQueryUnLiquidationMainData subscribers.
        /// </summary>
        void Account_OnUnLiquidationMainData(string count, string recordno, string investorAcno, string BS, string ProductId, string TotalOTQTY, string RefTotalPrice, string RefTotalPL, string AvgMatchPrice, string productKind, string currency, string realPrice, string multiplecomno, string multipleBS, string multipleMatchPrice1, string multipleMatchPrice2, string PriceDiff, string MultiName)
        {
            if (PFCQueryUnLiquidationMainData != null) PFCQueryUnLiquidationMainData(count, recordno, investorAcno, BS, ProductId, TotalOTQTY, RefTotalPrice, RefTotalPL, AvgMatchPrice, productKind, currency, realPrice, multiplecomno, multipleBS, multipleMatchPrice1, multipleMatchPrice2, PriceDiff, MultiName);
            PSGAPI_solnobexAPI_PFCQueryUnLiquidationMainData(count, recordno, investorAcno, BS, ProductId, TotalOTQTY, RefTotalPrice, RefTotalPL, AvgMatchPrice, productKind, currency, realPrice, multiplecomno, multipleBS, multipleMatchPrice1, multipleMatchPrice2, PriceDiff, MultiName);            
        }
        /// <summary>
        /// Position errors are forwarded only to PFCQueryPositionError.
        /// </summary>
        void Account_OnPositionError(string ERRORCODE, string MESSAGE)
        {
            if (PFCQueryPositionError != null) PFCQueryPositionError(ERRORCODE, MESSAGE);
        }

        /// <summary>
        /// All 22 position fields go to PFCQueryPositionData in the order received, without
        /// parsing.
        /// </summary>
        void Account_OnPositionData(string count, string recordno, string investorAcno, string ProductId, string productKind, string OTQtyB, string OTQtyS, string NowOrderQtyB, string NowOrderQtyS, string NowMatchQtyB, string NowMatchQtyS, string TodayEnd, string NowOTQtyB, string NowOTQtyS, string RealPrice, string AvgCostB, string AvgCostS, string PriceDiffB, string PriceDiffS, string PricePL, string Currency, string LiquidationPL)
        {
            if (PFCQueryPositionData != null) PFCQueryPositionData(count, recordno, investorAcno, ProductId, productKind, OTQtyB, OTQtyS, NowOrderQtyB, NowOrderQtyS, NowMatchQtyB, NowMatchQtyS, TodayEnd, NowOTQtyB, NowOTQtyS, RealPrice, AvgCostB, AvgCostS, PriceDiffB, PriceDiffS, PricePL, Currency, LiquidationPL);
        }

        /// <summary>
        /// Margin errors are forwarded only to PFCQueryMarginError.
        /// </summary>
        void Account_OnMarginError(string ERRORCODE, string MESSAGE)
        {
            if (PFCQueryMarginError != null) PFCQueryMarginError(ERRORCODE, MESSAGE);
        }

        /// <summary>
        /// The 30 margin fields pass through unchanged to PFCQueryMarginData. There is no record
        /// count because margin data arrives as a single call.
        /// </summary>
        void Account_OnMarginData(string EXRATE, string LCTDAB, string LTDAB, string DWAMT, string OSPRTLOS, string PRTLOS, string OPTOSPRTLOS, string OPTPRTLOS, string TPREMIUM, string ORIGNFEE, string CTAXAMT, string ORDPREMIUM, string CTDAB, string ORDIAMT, string IAMT, string MAMT, string ORDCEXCESS, string BPREMIUM, string SPREMIUM, string OPTEQUITY, string INIRATE, string MATRATE, string OPTRATE, string TWDOPTEQUITY, string TWDINIRATE, string TWDORDEXCESS, string TMP1PRICES, string EXCERCISEPRICE, string SYSDATE, string SYSTIME)
        {
            if (PFCQueryMarginData != null) PFCQueryMarginData(EXRATE, LCTDAB, LTDAB, DWAMT, OSPRTLOS, PRTLOS, OPTOSPRTLOS, OPTPRTLOS, TPREMIUM, ORIGNFEE, CTAXAMT, ORDPREMIUM, CTDAB, ORDIAMT, IAMT, MAMT, ORDCEXCESS, BPREMIUM, SPREMIUM, OPTEQUITY, INIRATE, MATRATE, OPTRATE, TWDOPTEQUITY, TWDINIRATE, TWDORDEXCESS, TMP1PRICES,EXCERCISEPRICE,SYSDATE, SYSTIME);
        }
        #endregion

        #region 監聽
        /// <summary>
        /// The events are virtual, so a derived class can override them. The handlers above raise
        /// only the events declared in this class.
        /// </summary>
        public virtual event TradeConnectoinErrorEventHandler PFCTradeConnectoinError;
        public virtual event MarketInfoConnectoinErrorEventHandler PFCMarketInfoConnectoinError;
        public virtual event AccountConnectoinErrorEventHandler PFCAccountConnectoinError;
        public virtual event IndexDataEventHandler PFCIndexData;
        public virtual event HighLowDataEventHandler PFCHighLowData;
        public virtual event MarketInfoDataMatchEventHandler PFCMarketDataMatch;
        public virtual event MarketInfoDataEventHandler PFCMarketData;
        public virtual event BMarketInfoDataMatchEventHandler PFCBMarketDataMatch;
        public virtual event BMarketInfoDataEventHandler PFCBMarketData;
        public virtual event orderReplyDataEventHandler PFCQueryOrderReply;
        public virtual event matchReplyDataEventHandler PFCQueryMatchReply;
        public virtual event HOrderReplyDataEventHandler PFCQueryHOrderReply;
        public virtual event HMatchReplyDataEventHandler PFCQueryHMatchReply;
        public virtual event marginDataEventHandler PFCQueryMarginData;
        public virtual event positionDataEventHandler PFCQueryPositionData;
        public virtual event UnLiquidationMainDataEventHandler PFCQueryUnLiquidationMainData;
        public virtual event marginErrorEventHandler PFCQueryMarginError;
        public virtual event positionErrorEventHandler PFCQueryPositionError;
        public virtual event UnLiquidationMainErrorEventHandler PFCQueryUnLiquidationMainError;


        /// <summary>
        /// The delegate types are nested in this class, so subscribers name them through
        /// SOLNOBEXTradeAPI. Each parameter list matches the argument order used by the forwarding
        /// handlers above.
        /// </summary>
        public delegate void AccountConnectoinErrorEventHandler(string msg);
        public delegate void BMarketInfoDataEventHandler(string COMMODITYID, string BP1, string BP2, string BP3, string BP4, string BP5, string BQ1, string BQ2, string BQ3, string BQ4, string BQ5, string SP1, string SP2, string SP3, string SP4, string SP5, string SQ1, string SQ2, string SQ3, string SQ4, string SQ5);
        /// <summary>
        /// Both match delegates take the price and quantity arrays by ref, which lets a subscriber
        /// replace the arrays seen by later callers.
        /// </summary>
        public delegate void BMarketInfoDataMatchEventHandler(string COMMODITYID, string InfoTime, string MatchTime, string MatchPrice, string MatchBuyCnt, string MatchSellCnt, string MatchQuantity, string MatchTotalQty, ref string[] MatchPriceData, ref string[] MatchQtyData);
        /// <summary>
        /// The H delegates repeat the live reply and match fields with count and recordno in front
        /// and without note or seq, matching the query forwarding handlers.
        /// </summary>
        public delegate void HMatchReplyDataEventHandler(string count, string recordno, string investorAcno, string orderNo, string matchTime, string BS, string productId, string MatchPrice, string MatchQty, string netWorkId, string productKind, string matchseq, string matchpricefoot1, string matchpricefoot2, string tradedate,string ORDERKIND);
        public delegate void HOrderReplyDataEventHandler(string count, string recordno, string investorAcno, string orderNo, string orderTime, string BS, string productId, string matchQty, string NoMatchQty, string DelQty, string orderStatus, string Statuscode, string netWorkId, string orderPrice, string orderQty, string OpenOffSetFlag, string OrderCondition, string dtrade, string mdate, string productKind, string sourcetype, string note, string tradedate, string ORDERKIND);
        public delegate void HighLowDataEventHandler(string productId, string dayHighPrice, string dayLowPrice, string showTime);
        public delegate void IndexDataEventHandler(string index_kind, string index_time, string index_value);
        public delegate void MarketInfoConnectoinErrorEventHandler(string msg);
        public delegate void MarketInfoDataEventHandler(string COMMODITYID, string BP1, string BP2, string BP3, string BP4, string BP5, string BQ1, string BQ2, string BQ3, string BQ4, string BQ5, string SP1, string SP2, string SP3, string SP4, string SP5, string SQ1, string SQ2, string SQ3, string SQ4, string SQ5);
        public delegate void MarketInfoDataMatchEventHandler(string COMMODITYID, string InfoTime, string MatchTime, string MatchPrice, string MatchBuyCnt, string MatchSellCnt, string MatchQuantity, string MatchTotalQty, ref string[] MatchPriceData, ref string[] MatchQtyData);
        public delegate void TradeConnectoinErrorEventHandler(string msg);
        public delegate void UnLiquidationMainDataEventHandler(string count, string recordno, string investorAcno, string BS, string ProductId, string TotalOTQTY, string RefTotalPrice, string RefTotalPL, string AvgMatchPrice, string productKind, string currency, string realPrice, string multiplecomno, string multipleBS, string multipleMatchPrice1, string multipleMatchPrice2, string PriceDiff, string MultiName);
        public delegate void UnLiquidationMainErrorEventHandler(string ERRORCODE, string ERRORMESSAGE);
        public delegate void marginDataEventHandler(string EXRATE, string LCTDAB, string LTDAB, string DWAMT, string OSPRTLOS, string PRTLOS, string OPTOSPRTLOS, string OPTPRTLOS, string TPREMIUM, string ORIGNFEE, string CTAXAMT, string ORDPREMIUM, string CTDAB, string ORDIAMT, string IAMT, string MAMT, string ORDCEXCESS, string BPREMIUM, string SPREMIUM, string OPTEQUITY, string INIRATE, string MATRATE, string OPTRATE, string TWDOPTEQUITY, string TWDINIRATE, string TWDORDEXCESS, string TMP1PRICES, string EXCERCISEPRICE, string SYSDATE, string SYSTIME);
        public delegate void marginErrorEventHandler(string ERRORCODE, string ERRORMESSAGE);
        public delegate void matchReplyDataEventHandler(string investorAcno, string orderNo, string matchTime, string BS, string productId, string MatchPrice, string MatchQty, string netWorkId, string productKind, string matchseq, string matchpricefoot1, string matchpricefoot2, string note, string tradedate,string ORDERKIND);
        public delegate void orderReplyDataEventHandler(string investorAcno, string orderNo, string orderTime, string BS, string productId, string matchQty, string NoMatchQty, string DelQty, string orderStatus, string Statuscode, string netWorkId, string orderPrice, string orderQty, string OpenOffSetFlag, string OrderCondition, string dtrade, string mdate, string productKind, string sourcetype, string note, string seq, string tradedate,string ORDERKIND);
        public delegate void positionDataEventHandler(string count, string recordno, string investorAcno, string ProductId, string productKind, string OTQtyB, string OTQtyS, string NowOrderQtyB, string NowOrderQtyS, string NowMatchQtyB, string NowMatchQtyS, string TodayEnd, string NowOTQtyB, string NowOTQtyS, string RealPrice, string AvgCostB, string AvgCostS, string PriceDiffB, string PriceDiffS, string PricePL, string Currency, string LiquidationPL);
        public delegate void positionErrorEventHandler(string ERRORCODE, string ERRORMESSAGE);
        #endregion

    }
}
