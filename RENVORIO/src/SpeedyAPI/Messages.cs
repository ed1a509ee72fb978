/*
 * Plain data classes passed between callers and OrderConnection. NewOrderMessage,
 * ReplaceOrderMessage and CancelOrderMessage are read by its NewOrder, ReplaceOrder and
 * CancelOrder. ExecutionReportMessage is filled by its reply parsers and handed out through
 * OnExecutionReport. On each request, Market picks the domestic or the foreign library. The
 * classes hold no logic of their own.
 */
using System.Runtime.InteropServices;
using com.solnobex.BI;

namespace SpeedyAPI
{
    [StructLayout(LayoutKind.Sequential)]
    [ComVisible(false)]
    public class NewOrderMessage
    {
        /// <summary>
        /// Defaults to TAIFEX. For a foreign-market order, NewOrder sends this value as the
        /// exchange, so callers routing abroad must replace it.
        /// </summary>
        public string ExchangeCode = "TAIFEX";
        public string Account { get; set; }
        public string Symbol { get; set; }
        public MarketEnum Market { get; set; }
        /// <summary>
        /// Sent as the order note. The reply parsers copy the reply's note back into
        /// ExecutionReportMessage.Data, so a caller can tag its own orders.
        /// </summary>
        public string Data { get; set; }
        /// <summary>
        /// For a foreign spread this holds two legs joined by '|'. Each leg is a side letter, a
        /// six-character month and, for options, a put/call letter and strike, as NewOrder splits
        /// it.
        /// </summary>
        public string MaturityMonthYear { get; set; }
        public OrderTypeEnum OrderType { get; set; }
        public SideEnum Side { get; set; }
        public TimeInForceEnum TimeInForce { get; set; }
        public EventTypeEnum EventType { get; set; }
        public int OrderQty { get; set; }
        public double Price { get; set; }
        public double StopPx { get; set; }
        public double StrikePrice { get; set; }
        public PositionEffectEnum PositionEffect { get; set; }
        public PriceBaseEnum PriceBase { get; set; }
    }

    [StructLayout(LayoutKind.Sequential)]
    [ComVisible(false)]
    public class ReplaceOrderMessage
    {
        public string Account { get; set; }
        public MarketEnum Market { get; set; }
        public string Data { get; set; }
        public string OrderID { get; set; }
        public OrderTypeEnum OrderType { get; set; }
        public TimeInForceEnum TimeInForce { get; set; }
        /// <summary>
        /// Zero asks for a price change; any other value asks for a quantity decrease carrying this
        /// count.
        /// </summary>
        public int OrderQty { get; set; }
        public double Price { get; set; }
        public double StopPx { get; set; }
        public PriceBaseEnum PriceBase { get; set; }
    }

    [StructLayout(LayoutKind.Sequential)]
    [ComVisible(false)]
    public class CancelOrderMessage
    {
        public string Account { get; set; }
        public MarketEnum Market { get; set; }
        public string Data { get; set; }
        public string OrderID { get; set; }
    }

    [StructLayout(LayoutKind.Sequential)]
    [ComVisible(false)]
    public class ExecutionReportMessage
    {
        /// <summary>
        /// The domestic parser sets this to TAIFEX again, and the foreign parser overwrites it with
        /// the reply's exchange.
        /// </summary>
        public string ExchangeCode = "TAIFEX";
        public MessageTypeEnum MessageType { get; set; }
        public string Account { get; set; }
        public string Symbol { get; set; }
        public MarketEnum Market { get; set; }
        public string Data { get; set; }
        /// <summary>
        /// The trimmed reply sequence number, or the network id when the sequence is blank.
        /// </summary>
        public string NID { get; set; }
        public string MaturityMonthYear { get; set; }
        public string OrderID { get; set; }
        public string ExecID { get; set; }
        public string Text { get; set; }
        public OrderTypeEnum OrderType { get; set; }
        public SideEnum Side { get; set; }
        public TimeInForceEnum TimeInForce { get; set; }
        public EventTypeEnum EventType { get; set; }
        public ExecTransTypeEnum ExecTransType { get; set; }
        public ExecTypeEnum ExecType { get; set; }
        public OrderStatusEnum OrderStatus { get; set; }
        public int OrderQty { get; set; }
        public int CumQty { get; set; }
        public int LeavesQty { get; set; }
        public double Price { get; set; }
        public double LastPx { get; set; }
        public double StopPx { get; set; }
        public double StrikePrice { get; set; }
        public string TransactTime { get; set; }
        public PositionEffectEnum PositionEffect { get; set; }
        public int LastQty { get; set; }
        public PriceBaseEnum PriceBase { get; set; }
        public string OrigTransactTime { get; }
        public string ExecRefID { get; set; }
        public string OrigExecID { get; set; }
        public string MessageDateTime { get; }
    }
}
