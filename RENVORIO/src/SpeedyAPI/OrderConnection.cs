/*
 * Bridges a RENVORIO session to a COM-facing order API. Logon hooks the domestic (DTradeLib) and
 * foreign (FTradeLib) reply events and the login-status event, then logs in. NewOrder,
 * ReplaceOrder and CancelOrder turn the request messages into the matching library objects by
 * Market and return the library's sequence string. Live replies and the replies requested by
 * Recover both go through parseDReply or parseFReply. These build an ExecutionReportMessage marked
 * real or recover and raise OnExecutionReport. Logon must run first, because no reply reaches the
 * events until its handlers are attached.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using com.solnobex.BI;
using RENVORIO;

namespace SpeedyAPI
{
    /// <summary>
    /// Callback signatures for the three events declared at the end of OrderConnection.
    /// </summary>
    [ComVisible(true)]
    public delegate void IOrderConnectionEvents_OnExecutionReportEventHandler(ExecutionReportMessage ExecReport);
    [ComVisible(true)]
    public delegate void IOrderConnectionEvents_OnRecoverFinishedEventHandler(int Count);
    [ComVisible(true)]
    public delegate void IOrderConnectionEvents_OnLogonReplyEventHandler(string Msg, LogonResultEnum LogonResult, int ErrorID);

    /// <summary>
    /// Wraps the RENVORIO base connection. It turns domestic (DTrade) and foreign (FTrade) replies
    /// into ExecutionReportMessage events and routes requests by Market.
    /// </summary>
    [ComVisible(true)]
    public class OrderConnection : RENVORIO.RENVORIO
    {
        /// <summary>
        /// Hooks the reply and login handlers before PFCLogin, so no reply that arrives during
        /// login is missed. Each call removes them first, so calling Logon twice still delivers
        /// every reply once.
        /// </summary>
        public void Logon(string ID, string PASSWD, string RemoteIP)
        {
            DTradeLib.OnReply -= DTradeLib_OnReply;
            DTradeLib.OnQueryReply -= DTradeLib_OnQueryReply;
            FTradeLib.OnReply -= FTradeLib_OnReply;
            FTradeLib.OnQueryReply -= FTradeLib_OnQueryReply;
            this.PFCloginStatus -= OrderConnection_PFCloginStatus;
            DTradeLib.OnReply += new RENVORIO.DTrade.ReplyEventHandler(DTradeLib_OnReply);
            DTradeLib.OnQueryReply += new RENVORIO.DTrade.QueryReplyEventHandler(DTradeLib_OnQueryReply);
            FTradeLib.OnReply += new RENVORIO.FTrade.ReplyEventHandler(FTradeLib_OnReply);
            FTradeLib.OnQueryReply += new RENVORIO.FTrade.QueryReplyEventHandler(FTradeLib_OnQueryReply);
            this.PFCloginStatus += new RENVORIO.RENVORIO.loginStatusEventHandler(OrderConnection_PFCloginStatus);
            this.PFCLogin(ID, PASSWD, RemoteIP);

        }

        /// <summary>
        /// Handles one record of a recovery query, raising it as an mtRecover report. When recordno
        /// equals count, the last record has arrived and OnRecoverFinished gets the count; for
        /// example, count "12" with recordno "12" raises 12. The comparison is between strings, and
        /// int.Parse throws if count is not numeric.
        /// </summary>
        private void DTradeLib_OnQueryReply(string count, string recordno, RENVORIO.DTrade.ReplyData replyData)
        {
            this.parseDReply(replyData, false);
            if (count == recordno)
                if (OnRecoverFinished != null) OnRecoverFinished(int.Parse(count));
        }

        /// <summary>
        /// Same flow as the domestic query handler, applied to foreign records.
        /// </summary>
        private void FTradeLib_OnQueryReply(string count, string recordno, RENVORIO.FTrade.ReplyData freplydata)
        {
            this.parseFReply(freplydata, false);
            if (count == recordno)
                if (OnRecoverFinished != null) OnRecoverFinished(int.Parse(count));
        }

        /// <summary>
        /// Maps the base class's login flag to lrOK or lrFailed. msg is passed on unchanged and
        /// ErrorID is always 0.
        /// </summary>
        private void OrderConnection_PFCloginStatus(string msg)
        {
            if (OnLogonReply == null) return;
            if (this.loginStatusFlag)
                OnLogonReply(msg, LogonResultEnum.lrOK, 0);
            else
                OnLogonReply(msg, LogonResultEnum.lrFailed, 0);
        }

        /// <summary>
        /// Live foreign callback, so its reports are marked mtReal.
        /// </summary>
        void FTradeLib_OnReply(RENVORIO.FTrade.ReplyData freplydata)
        {
            this.parseFReply(freplydata, true);
        }

        /// <summary>
        /// Builds one ExecutionReportMessage from a foreign reply and raises it. real chooses
        /// mtReal for live callbacks or mtRecover for query results; the rest of the mapping is the
        /// same either way.
        /// </summary>
        private void parseFReply(RENVORIO.FTrade.ReplyData freplydata, bool real)
        {
            ExecutionReportMessage ExecReport = new ExecutionReportMessage();
            if (real)
                ExecReport.MessageType = MessageTypeEnum.mtReal;
            else
                ExecReport.MessageType = MessageTypeEnum.mtRecover;
            ExecReport.Account = freplydata.INVESTORACNO;
            ExecReport.Symbol = freplydata.SYMBOL1;
            ExecReport.MaturityMonthYear = freplydata.MATURITYMONTHYEAR1;
            ExecReport.EventType = EventTypeEnum.evtNone;
            // A blank strike (a future) is 0; double.Parse throws on a non-numeric strike, and the
            // event is then not raised.
            ExecReport.StrikePrice = freplydata.STRIKEPRICE1.Trim() == "" ? 0 : double.Parse(freplydata.STRIKEPRICE1);
            // Kinds 3 and 4 are two-leg orders. MaturityMonthYear is rebuilt as both legs joined
            // by '|', the same layout NewOrder splits for a foreign spread. Kind 4 legs carry side
            // and month only, while kind 3 legs also add put/call and strike.
            if (freplydata.PRODUCTKIND == "3" || freplydata.PRODUCTKIND == "4" )
            {
                if (freplydata.PRODUCTKIND == "4")
                {
                    ExecReport.MaturityMonthYear = freplydata.SIDE1 + freplydata.MATURITYMONTHYEAR1.Trim() + "|" +
                    freplydata.SIDE2 + freplydata.MATURITYMONTHYEAR2.Trim();
                }
                else
                {
                    ExecReport.MaturityMonthYear = freplydata.SIDE1 + freplydata.MATURITYMONTHYEAR1.Trim() + freplydata.PUTORCALL1 + freplydata.STRIKEPRICE1 + "|" +
                    freplydata.SIDE2 + freplydata.MATURITYMONTHYEAR2.Trim() + freplydata.PUTORCALL2 + freplydata.STRIKEPRICE2;
                }
            }
            // Kinds 1 and 4 map to foreign futures and kinds 2 and 3 to foreign options. Any other
            // kind leaves Market at its default.
            if (freplydata.PRODUCTKIND == "1" || freplydata.PRODUCTKIND == "4")
                ExecReport.Market = MarketEnum.mForeignFutures;
            else if (freplydata.PRODUCTKIND == "2" || freplydata.PRODUCTKIND == "3")
                    ExecReport.Market = MarketEnum.mForeignOptions;
            ExecReport.Data = freplydata.NOTE;
            ExecReport.NID = freplydata.SEQ.Trim() != "" ? freplydata.SEQ.Trim() : freplydata.NETWORKID;
            ExecReport.OrderID = freplydata.ORDERNO;
            ExecReport.Text = freplydata.ORDERSTATUS;
            // An order-type, side or time-in-force code that is not listed leaves that field at
            // its enum default rather than failing.
            if (freplydata.ORDERTYPE == "L")
                ExecReport.OrderType = OrderTypeEnum.otLimit;
            else if (freplydata.ORDERTYPE == "M")
                ExecReport.OrderType = OrderTypeEnum.otMarket;
            else if (freplydata.ORDERTYPE == "3")
                ExecReport.OrderType = OrderTypeEnum.otStop;
            else if (freplydata.ORDERTYPE == "4")
                ExecReport.OrderType = OrderTypeEnum.otStopLimit;
            if (freplydata.BS == "B")
                ExecReport.Side = SideEnum.sBuy;
            else if (freplydata.BS == "S")
                ExecReport.Side = SideEnum.sSell;
            if (freplydata.TIMEINFORCE == "R")
                ExecReport.TimeInForce = TimeInForceEnum.tifROD;
            else if (freplydata.TIMEINFORCE == "I")
                ExecReport.TimeInForce = TimeInForceEnum.tifIOC;
            else if (freplydata.TIMEINFORCE == "F")
                ExecReport.TimeInForce = TimeInForceEnum.tifFOK;
            // Any status containing ERR, in any letter case, is a rejection. Codes 0001 and 0006
            // both map to Replaced, and only 0000 sets ExecTransType. An unlisted code leaves
            // ExecType and OrderStatus at their defaults.
            if (freplydata.STATUSCODE.ToUpper().Contains("ERR"))
            {
                ExecReport.ExecType = ExecTypeEnum.etRejected;
                ExecReport.OrderStatus = OrderStatusEnum.osRejected;
            }
            else if (freplydata.STATUSCODE == "0000")
            {
                ExecReport.ExecTransType = ExecTransTypeEnum.ettNew;
                ExecReport.ExecType = ExecTypeEnum.etNew;
                ExecReport.OrderStatus = OrderStatusEnum.osNew;
            }
            else if (freplydata.STATUSCODE == "0001")
            {
                ExecReport.ExecType = ExecTypeEnum.etReplaced;
                ExecReport.OrderStatus = OrderStatusEnum.osReplaced;
            }
            else if (freplydata.STATUSCODE == "0002")
            {
                ExecReport.ExecType = ExecTypeEnum.etCanceled;
                ExecReport.OrderStatus = OrderStatusEnum.osCanceled;
            }
            else if (freplydata.STATUSCODE == "0003")
            {
                ExecReport.ExecType = ExecTypeEnum.etPartiallyFilled;
                ExecReport.OrderStatus = OrderStatusEnum.osPartiallyFilled;
            }
            else if (freplydata.STATUSCODE == "0004")
            {
                ExecReport.ExecType = ExecTypeEnum.etFilled;
                ExecReport.OrderStatus = OrderStatusEnum.osFilled;
            }
            else if (freplydata.STATUSCODE == "0006")
            {
                ExecReport.ExecType = ExecTypeEnum.etReplaced;
                ExecReport.OrderStatus = OrderStatusEnum.osReplaced;
            }
            // Quantities are copied as they are; price, last price and stop price are cast to
            // double.
            ExecReport.OrderQty = freplydata.ORDERQTY;
            ExecReport.CumQty = freplydata.MATCHQTY;
            ExecReport.LeavesQty = freplydata.NOMATCHQTY;
            ExecReport.Price = (double)freplydata.PRICE;
            ExecReport.LastPx = (double)freplydata.LASTMATCHPRICE;
            ExecReport.LastQty = freplydata.LASTMATCHQTY;
            ExecReport.ExecID = freplydata.LASTEXECID;
            ExecReport.OrigExecID = freplydata.LASTORDEXECID;
            ExecReport.StopPx = (double)freplydata.STOPPRICE;
            // Open/close code 0 or 1 sets open or close. After that, a day-trade flag of Y
            // overrides either one with peRolled.
            if (freplydata.OPENCLOSE == "0")
                ExecReport.PositionEffect = PositionEffectEnum.peOpen;
            else if (freplydata.OPENCLOSE == "1")
                ExecReport.PositionEffect = PositionEffectEnum.peClose;
            if (freplydata.DTRADE == "Y")
                ExecReport.PositionEffect = PositionEffectEnum.peRolled;
            // The reply's exchange replaces the TAIFEX default set by the field initializer.
            ExecReport.ExchangeCode = freplydata.EXCHANGE;
            ExecReport.TransactTime = freplydata.MDATE;
            // Raised synchronously, so an exception thrown by a subscriber propagates out of this
            // handler.
            if (OnExecutionReport != null) OnExecutionReport(ExecReport);
        }

        /// <summary>
        /// Live domestic callback, so its reports are marked mtReal.
        /// </summary>
        void DTradeLib_OnReply(RENVORIO.DTrade.ReplyData replyData)
        {
            this.parseDReply(replyData, true);
        }

        /// <summary>
        /// Domestic counterpart of parseFReply. Every domestic report carries exchange TAIFEX, an
        /// empty MaturityMonthYear and zero StopPx and StrikePrice, since none of these are read
        /// from the reply.
        /// </summary>
        private void parseDReply(RENVORIO.DTrade.ReplyData replyData, bool real)
        {
            ExecutionReportMessage ExecReport = new ExecutionReportMessage();
            if (real)
                ExecReport.MessageType = MessageTypeEnum.mtReal;
            else
                ExecReport.MessageType = MessageTypeEnum.mtRecover;
            ExecReport.ExchangeCode = "TAIFEX";
            ExecReport.Account = replyData.investorAcno;
            ExecReport.Symbol = replyData.productId;
            // Kinds 1 and 4 map to mFutures and kinds 2 and 3 to mOptions, using the same kind
            // codes as foreign replies.
            if (replyData.productKind == "1" || replyData.productKind == "4")
                ExecReport.Market = MarketEnum.mFutures;
            else if (replyData.productKind == "2" || replyData.productKind == "3")
                ExecReport.Market = MarketEnum.mOptions;
            ExecReport.Data = replyData.note;
            ExecReport.NID = replyData.seq.Trim() != "" ? replyData.seq.Trim() : replyData.netWorkId; 
            ExecReport.MaturityMonthYear = "";
            ExecReport.OrderID = replyData.orderNo;
            ExecReport.Text = replyData.orderStatus;
            if (replyData.ORDERTYPE == "L")
                ExecReport.OrderType = OrderTypeEnum.otLimit;
            else if (replyData.ORDERTYPE == "M")
                ExecReport.OrderType = OrderTypeEnum.otMarket;
            else if (replyData.ORDERTYPE == "3")
                ExecReport.OrderType = OrderTypeEnum.otMarketWithProtection;
            if (replyData.BS == "B")
                ExecReport.Side = SideEnum.sBuy;
            else if (replyData.BS == "S")
                ExecReport.Side = SideEnum.sSell;
            // Time in force arrives here as the words ROD, IOC or FOK, not the single letters used
            // by foreign replies.
            if (replyData.OrderCondition == "ROD")
                ExecReport.TimeInForce = TimeInForceEnum.tifROD;
            else if (replyData.OrderCondition == "IOC")
                ExecReport.TimeInForce = TimeInForceEnum.tifIOC;
            else if (replyData.OrderCondition == "FOK")
                ExecReport.TimeInForce = TimeInForceEnum.tifFOK;
            ExecReport.EventType = EventTypeEnum.evtNone;
            // Unlike in the foreign parser, any status code not listed falls to the final else and
            // is reported as rejected.
            if (replyData.Statuscode == "0000")
            {
                ExecReport.ExecTransType = ExecTransTypeEnum.ettNew;
                ExecReport.ExecType = ExecTypeEnum.etNew;
                ExecReport.OrderStatus = OrderStatusEnum.osNew;
            }
            else if (replyData.Statuscode == "0001")
            {
                ExecReport.ExecType = ExecTypeEnum.etReplaced;
                ExecReport.OrderStatus = OrderStatusEnum.osReplaced;
            }
            else if (replyData.Statuscode == "0002")
            {
                ExecReport.ExecType = ExecTypeEnum.etCanceled;
                ExecReport.OrderStatus = OrderStatusEnum.osCanceled;
            }
            else if (replyData.Statuscode == "0003")
            {
                ExecReport.ExecType = ExecTypeEnum.etPartiallyFilled;
                ExecReport.OrderStatus = OrderStatusEnum.osPartiallyFilled;
            }
            else if (replyData.Statuscode == "0004")
            {
                ExecReport.ExecType = ExecTypeEnum.etFilled;
                ExecReport.OrderStatus = OrderStatusEnum.osFilled;
            }
            else if (replyData.Statuscode == "0006")
            {
                ExecReport.ExecType = ExecTypeEnum.etReplaced;
                ExecReport.OrderStatus = OrderStatusEnum.osReplaced;
            }
            else
            {
                ExecReport.ExecType = ExecTypeEnum.etRejected;
                ExecReport.OrderStatus = OrderStatusEnum.osRejected;
            }
            // Quantities and prices arrive as strings. A blank or non-numeric value makes
            // int.Parse or double.Parse throw, and then no report is raised for that reply.
            // double.Parse uses the current culture.
            ExecReport.OrderQty = int.Parse(replyData.orderQty);
            ExecReport.CumQty = int.Parse(replyData.matchQty);
            ExecReport.LeavesQty = int.Parse(replyData.NoMatchQty);
            ExecReport.Price = double.Parse(replyData.orderPrice);
            ExecReport.LastPx = double.Parse(replyData.LastMatchPrice);
            ExecReport.LastQty = int.Parse(replyData.LastMatchQty);
            ExecReport.ExecID = replyData.LastMatchseq;
            ExecReport.StopPx = 0;
            ExecReport.StrikePrice = 0;
            // Position effect is read from fixed literal flags. The first literal gives peAuto, or
            // peRolled when dtrade also matches its literal. The next two literals give peOpen and
            // peClose, and any other text leaves the default.
            if (replyData.OpenOffSetFlag == "自動")
            {
                if (replyData.dtrade == "當沖")
                    ExecReport.PositionEffect = PositionEffectEnum.peRolled;
                else
                    ExecReport.PositionEffect = PositionEffectEnum.peAuto;
            }
            else if (replyData.OpenOffSetFlag == "新倉")
                ExecReport.PositionEffect = PositionEffectEnum.peOpen;
            else if (replyData.OpenOffSetFlag == "平倉")
                ExecReport.PositionEffect = PositionEffectEnum.peClose;
            ExecReport.TransactTime = replyData.mdate;
            if (OnExecutionReport != null) OnExecutionReport(ExecReport);
        }

        /// <summary>
        /// Sends a new order to the library chosen by Market and returns the trimmed SEQ of its
        /// result. It returns an empty string if Market is none of the four handled values. Any
        /// field without a matching enum case is left unset on the library object.
        /// </summary>
        public string NewOrder(NewOrderMessage Msg)
        {
            string orderid = "";
            if (Msg.Market == MarketEnum.mFutures || Msg.Market == MarketEnum.mOptions)
            {
                RENVORIO.DTrade.OrderObject dorder = new RENVORIO.DTrade.OrderObject();
                dorder.ACTNO = Msg.Account;
                dorder.PRODUCTID = Msg.Symbol;
                if (Msg.OrderType == OrderTypeEnum.otMarket)
                    dorder.ORDERTYPE = RENVORIO.DTrade.OrderTypeEnum.Market;
                else if (Msg.OrderType == OrderTypeEnum.otLimit)
                    dorder.ORDERTYPE = RENVORIO.DTrade.OrderTypeEnum.Limit;
                else if (Msg.OrderType == OrderTypeEnum.otMarketWithProtection)
                    dorder.ORDERTYPE = RENVORIO.DTrade.OrderTypeEnum.MarketPrice;
                // peRolled sets the day-trade flag instead of OPENCLOSE, so OPENCLOSE keeps its
                // library default on a day-trade order.
                if (Msg.PositionEffect == PositionEffectEnum.peOpen)
                    dorder.OPENCLOSE = RENVORIO.DTrade.OpenCloseEnum.Y;
                else if (Msg.PositionEffect == PositionEffectEnum.peClose)
                    dorder.OPENCLOSE = RENVORIO.DTrade.OpenCloseEnum.N;
                else if (Msg.PositionEffect == PositionEffectEnum.peRolled)
                    dorder.DTRADE = RENVORIO.DTrade.DayTradeEnum.Y;
                else if (Msg.PositionEffect == PositionEffectEnum.peAuto)
                    dorder.OPENCLOSE = RENVORIO.DTrade.OpenCloseEnum.AUTO;
                // Price is sent only for limit orders; market and market-with-protection orders
                // leave PRICE unset.
                if (Msg.OrderType == OrderTypeEnum.otLimit)
                    dorder.PRICE = (decimal)Msg.Price;
                if (Msg.Side == SideEnum.sBuy)
                    dorder.BS = RENVORIO.DTrade.SideEnum.Buy;
                else if (Msg.Side == SideEnum.sSell)
                    dorder.BS = RENVORIO.DTrade.SideEnum.Sell;
                dorder.NOTE = Msg.Data;
                dorder.ORDERQTY = Msg.OrderQty;
                if (Msg.TimeInForce == TimeInForceEnum.tifROD)
                    dorder.TIMEINFORCE = RENVORIO.DTrade.TimeInForceEnum.ROD;
                else if (Msg.TimeInForce == TimeInForceEnum.tifIOC)
                    dorder.TIMEINFORCE = RENVORIO.DTrade.TimeInForceEnum.IOC;
                else if (Msg.TimeInForce == TimeInForceEnum.tifFOK)
                    dorder.TIMEINFORCE = RENVORIO.DTrade.TimeInForceEnum.FOK;
                // Trim drops the padding around the sequence the library returns.
                orderid = DTradeLib.Order(dorder).SEQ.Trim();
            }
            else if (Msg.Market == MarketEnum.mForeignFutures || Msg.Market == MarketEnum.mForeignOptions)
            {
                RENVORIO.FTrade.OrderObject forder = new RENVORIO.FTrade.OrderObject();
                forder.ACTNO = Msg.Account;
                forder.SYMBOL = Msg.Symbol;
                // A '|' in MaturityMonthYear marks a two-leg foreign order, and both legs use
                // Msg.Symbol. For example, "B202406C4500" is side B, month 202406, put/call letter
                // C and strike 4500. MaturityMonthYear must be non-null here, and a leg shorter
                // than these positions makes Substring throw.
                if (Msg.MaturityMonthYear.Split('|').Length > 1)
                {
                    string[] legs = Msg.MaturityMonthYear.Split('|');
                    string leg1 = legs[0];
                    string leg2 = legs[1];
                    string m1 = leg1.Substring(1, 6);
                    string m2 = leg2.Substring(1, 6);
                    string s1 = leg1.Substring(0, 1);
                    string s2 = leg2.Substring(0, 1);
                    forder.SYMBOL = forder.SYMBOL2 = Msg.Symbol;
                    forder.MATURITYMONTHYEAR = m1;
                    forder.MATURITYMONTHYEAR2 = m2;
                    if (s1 == "B")
                        forder.SIDE1 = RENVORIO.FTrade.SideEnum.Buy;
                    else if (s1 == "S")
                        forder.SIDE1 = RENVORIO.FTrade.SideEnum.Sell;
                    if (s2 == "B")
                        forder.SIDE2 = RENVORIO.FTrade.SideEnum.Buy;
                    else if (s2 == "S")
                        forder.SIDE2 = RENVORIO.FTrade.SideEnum.Sell;
                    if (Msg.Market == MarketEnum.mForeignOptions)
                    {
                        string cp1 = leg1.Substring(7, 1);
                        string cp2 = leg2.Substring(7, 1);
                        // Any put/call letter other than C is sent as Put.
                        forder.PUTORCALL = cp1 == "C" ? RENVORIO.FTrade.CPEnum.Call : RENVORIO.FTrade.CPEnum.Put;
                        forder.PUTORCALL2 = cp2 == "C" ? RENVORIO.FTrade.CPEnum.Call : RENVORIO.FTrade.CPEnum.Put;
                        decimal sp1 = decimal.Parse(leg1.Substring(8));
                        decimal sp2 = decimal.Parse(leg2.Substring(8));
                        forder.STRIKEPRICE = sp1;
                        forder.STRIKEPRICE2 = sp2;
                    }
                    else
                    {
                        forder.PUTORCALL = RENVORIO.FTrade.CPEnum.Future;
                        forder.PUTORCALL2 = RENVORIO.FTrade.CPEnum.Future;
                        forder.STRIKEPRICE = 0;
                        forder.STRIKEPRICE2 = 0;
                    }
                }
                else
                {
                    // A single leg passes month and strike through as given. For options,
                    // EventType picks put or call, and any other EventType leaves PUTORCALL unset.
                    forder.MATURITYMONTHYEAR = Msg.MaturityMonthYear;
                    forder.STRIKEPRICE = (decimal)Msg.StrikePrice;
                    if (Msg.Market == MarketEnum.mForeignFutures)
                        forder.PUTORCALL = RENVORIO.FTrade.CPEnum.Future;
                    else
                    {
                        if (Msg.EventType == EventTypeEnum.evtPut)
                            forder.PUTORCALL = RENVORIO.FTrade.CPEnum.Put;
                        else if (Msg.EventType == EventTypeEnum.evtCall)
                            forder.PUTORCALL = RENVORIO.FTrade.CPEnum.Call;
                    }
                }
                if (Msg.OrderType == OrderTypeEnum.otMarket)
                    forder.ORDERTYPE = RENVORIO.FTrade.OrderTypeEnum.Market;
                else if (Msg.OrderType == OrderTypeEnum.otLimit)
                    forder.ORDERTYPE = RENVORIO.FTrade.OrderTypeEnum.Limit;
                else if (Msg.OrderType == OrderTypeEnum.otStop)
                    forder.ORDERTYPE = RENVORIO.FTrade.OrderTypeEnum.Stop;
                else if (Msg.OrderType == OrderTypeEnum.otStopLimit)
                    forder.ORDERTYPE = RENVORIO.FTrade.OrderTypeEnum.StopLimit;
                if (Msg.PositionEffect == PositionEffectEnum.peOpen)
                    forder.OPENCLOSE = RENVORIO.FTrade.OpenCloseEnum.Y;
                else if (Msg.PositionEffect == PositionEffectEnum.peClose)
                    forder.OPENCLOSE = RENVORIO.FTrade.OpenCloseEnum.N;
                else if (Msg.PositionEffect == PositionEffectEnum.peRolled)
                    forder.DTRADE = RENVORIO.FTrade.DayTradeEnum.Y;
                // Unlike the domestic branch, price and stop price are sent for every foreign
                // order type.
                forder.PRICE = (decimal)Msg.Price;
                if (Msg.Side == SideEnum.sBuy)
                    forder.BS = RENVORIO.FTrade.SideEnum.Buy;
                else if (Msg.Side == SideEnum.sSell)
                    forder.BS = RENVORIO.FTrade.SideEnum.Sell;
                forder.NOTE = Msg.Data;
                forder.ORDERQTY = Msg.OrderQty;
                if (Msg.TimeInForce == TimeInForceEnum.tifROD)
                    forder.TIMEINFORCE = RENVORIO.FTrade.TimeInForceEnum.ROD;
                else if (Msg.TimeInForce == TimeInForceEnum.tifIOC)
                    forder.TIMEINFORCE = RENVORIO.FTrade.TimeInForceEnum.IOC;
                else if (Msg.TimeInForce == TimeInForceEnum.tifFOK)
                    forder.TIMEINFORCE = RENVORIO.FTrade.TimeInForceEnum.FOK;
                forder.EXCHANGE = Msg.ExchangeCode;
                forder.STOPPRICE = (decimal)Msg.StopPx;
                orderid = FTradeLib.Order(forder).SEQ.Trim();
            }
            return orderid;
        }

        /// <summary>
        /// Changes or reduces a working order, routed by Market. An OrderQty of 0 sends a
        /// ChangePrice replace carrying order type, time in force and, for a type that uses one, a
        /// price. Any other value sends a Decrease with that quantity and ignores the price fields.
        /// Returns the library's SEQ as given, or an empty string for an unhandled Market.
        /// </summary>
        public string ReplaceOrder(ReplaceOrderMessage Msg)
        {
            string orderid = "";
            if (Msg.Market == MarketEnum.mFutures || Msg.Market == MarketEnum.mOptions)
            {
                RENVORIO.DTrade.ReplaceObject dorder = new RENVORIO.DTrade.ReplaceObject();
                dorder.ACTNO = Msg.Account;
                dorder.ORDERNO = Msg.OrderID;
                if (Msg.OrderQty == 0)
                {
                    dorder.ReplaceType = RENVORIO.DTrade.ReplaceTypeEnum.ChangePrice;
                    if (Msg.OrderType == OrderTypeEnum.otLimit)
                    {
                        dorder.PRICE = (decimal)Msg.Price;
                    }
                    // These are separate ifs rather than an else chain, but since the three values
                    // differ, at most one of them applies.
                    if (Msg.TimeInForce == TimeInForceEnum.tifROD)
                        dorder.TIMEINFORCE = RENVORIO.DTrade.TimeInForceEnum.ROD;
                    if (Msg.TimeInForce == TimeInForceEnum.tifIOC)
                        dorder.TIMEINFORCE = RENVORIO.DTrade.TimeInForceEnum.IOC;
                    if (Msg.TimeInForce == TimeInForceEnum.tifFOK)
                        dorder.TIMEINFORCE = RENVORIO.DTrade.TimeInForceEnum.FOK;
                    if (Msg.OrderType == OrderTypeEnum.otLimit)
                        dorder.ORDERTYPE = RENVORIO.DTrade.OrderTypeEnum.Limit;
                    else if (Msg.OrderType == OrderTypeEnum.otMarket)
                        dorder.ORDERTYPE = RENVORIO.DTrade.OrderTypeEnum.Market;
                    else if (Msg.OrderType == OrderTypeEnum.otMarketWithProtection)
                        dorder.ORDERTYPE = RENVORIO.DTrade.OrderTypeEnum.MarketPrice;
                }
                else
                {
                    dorder.ReplaceType = RENVORIO.DTrade.ReplaceTypeEnum.Decrease;
                    dorder.ORDERQTY = Msg.OrderQty;
                }
                dorder.NOTE = Msg.Data;
                var ret = DTradeLib.ReplaceOrder(dorder);
                orderid = ret.SEQ;
            }
            else if (Msg.Market == MarketEnum.mForeignFutures || Msg.Market == MarketEnum.mForeignOptions)
            {
                RENVORIO.FTrade.ReplaceObject forder = new RENVORIO.FTrade.ReplaceObject();
                forder.ACTNO = Msg.Account;
                forder.ORDERNO = Msg.OrderID;
                if (Msg.OrderQty == 0)
                {
                    forder.ReplaceType = RENVORIO.FTrade.ReplaceTypeEnum.ChangePrice;
                    if (Msg.OrderType == OrderTypeEnum.otLimit)
                        forder.ORDERTYPE = RENVORIO.FTrade.OrderTypeEnum.Limit;
                    else if (Msg.OrderType == OrderTypeEnum.otMarket)
                        forder.ORDERTYPE = RENVORIO.FTrade.OrderTypeEnum.Market;
                    else if (Msg.OrderType == OrderTypeEnum.otStop)
                        forder.ORDERTYPE = RENVORIO.FTrade.OrderTypeEnum.Stop;
                    else if (Msg.OrderType == OrderTypeEnum.otStopLimit)
                        forder.ORDERTYPE = RENVORIO.FTrade.OrderTypeEnum.StopLimit;
                    // The foreign price goes out for Limit and StopLimit and the stop price for
                    // Stop and StopLimit, so a StopLimit change carries both.
                    if ((Msg.OrderType == OrderTypeEnum.otLimit) || (Msg.OrderType == OrderTypeEnum.otStopLimit))
                    {
                        forder.PRICE = (decimal)Msg.Price;
                    }
                    if ((Msg.OrderType == OrderTypeEnum.otStop) || (Msg.OrderType == OrderTypeEnum.otStopLimit))
                    {
                        forder.STOPPRICE = (decimal)Msg.StopPx;
                    }
                }
                else
                {
                    forder.ReplaceType = RENVORIO.FTrade.ReplaceTypeEnum.Decrease;
                    forder.ORDERQTY = Msg.OrderQty;
                }
                forder.NOTE = Msg.Data;
                var ret = FTradeLib.ReplaceOrder(forder);
                orderid = ret.SEQ;
            }
            return orderid;
        }

        /// <summary>
        /// Cancels through the same ReplaceOrder call used for a change, with ReplaceType Cancel
        /// and only account, order number and note filled in. Returns SEQ, or an empty string for
        /// an unhandled Market.
        /// </summary>
        public string CancelOrder(CancelOrderMessage Msg)
        {
            string orderid = "";
            if (Msg.Market == MarketEnum.mFutures || Msg.Market == MarketEnum.mOptions)
            {
                RENVORIO.DTrade.ReplaceObject dorder = new RENVORIO.DTrade.ReplaceObject();
                dorder.ReplaceType = RENVORIO.DTrade.ReplaceTypeEnum.Cancel;
                dorder.ACTNO = Msg.Account;
                dorder.ORDERNO = Msg.OrderID;
                dorder.NOTE = Msg.Data;
                var ret = DTradeLib.ReplaceOrder(dorder);
                orderid = ret.SEQ;
            }
            else if (Msg.Market == MarketEnum.mForeignFutures || Msg.Market == MarketEnum.mForeignOptions)
            {
                RENVORIO.FTrade.ReplaceObject forder = new RENVORIO.FTrade.ReplaceObject();
                forder.ReplaceType = RENVORIO.FTrade.ReplaceTypeEnum.Cancel;
                forder.ACTNO = Msg.Account;
                forder.ORDERNO = Msg.OrderID;
                forder.NOTE = Msg.Data;
                var ret = FTradeLib.ReplaceOrder(forder);
                orderid = ret.SEQ;
            }
            return orderid;
        }

        /// <summary>
        /// Asks the library to resend replies from BeginTime for each account in UserOrderSet. The
        /// results come back through the OnQueryReply handlers hooked in Logon, so Logon must
        /// already have run. rmAll queries both sides. Either domestic choice issues the same
        /// DTrade query per account, and either foreign choice issues the same FTrade query.
        /// </summary>
        public void Recover(string BeginTime, RecoverTypeEnum Type, RecoverMarketEnum Market)
        {
            if (Market == RecoverMarketEnum.rmAll || Market == RecoverMarketEnum.rmFutures || Market == RecoverMarketEnum.rmOption)
            {
                foreach(string account in this.UserOrderSet)
                    DTradeLib.QueryReply(account, "10000", "", "", BeginTime, "");
            }
            if (Market == RecoverMarketEnum.rmAll || Market == RecoverMarketEnum.rmForeignFutures || Market == RecoverMarketEnum.rmForeignOptions)
            {
                foreach(string account in this.UserOrderSet)
                    FTradeLib.QueryReply(account, "10000", "", "", BeginTime.Replace(":", "").Replace(".", ""), "");
            }
        }

        /// <summary>
        /// Raised on the thread that delivers the library callback. An event with no subscriber is
        /// skipped.
        /// </summary>
        public event IOrderConnectionEvents_OnExecutionReportEventHandler OnExecutionReport;
        /// <summary>
        /// Raised whenever a query record's number equals its count, so with several accounts or
        /// both markets it may fire more than once per Recover.
        /// </summary>
        public event IOrderConnectionEvents_OnRecoverFinishedEventHandler OnRecoverFinished;
        /// <summary>
        /// Raised from the login-status callback with lrOK or lrFailed, following the base class's
        /// login flag.
        /// </summary>
        public event IOrderConnectionEvents_OnLogonReplyEventHandler OnLogonReply;
    }
}
