/*
 * Defines the integer codes that the SpeedyAPI namespace uses for order, execution, market, logon,
 * recovery and price-base values. Most members carry explicit numbers, and several sets skip
 * values, so casting an arbitrary int can yield an unnamed value.
 */
namespace SpeedyAPI
{
    public enum EventTypeEnum
    {
        evtNone = 0,
        evtPut = 1,
        evtCall = 2
    }
    public enum ExecTransTypeEnum
    {
        ettNew = 0
    }
    public enum ExecTypeEnum
    {
        etNew = 0,
        etReplaced = 1,
        etCanceled = 2,
        etPartiallyFilled = 3,
        etFilled = 4,
        etRejected = 5
    }
    /// <summary>
    /// Values are implicit, so lrFailed is 0 and a default-initialized result reads as failed.
    /// </summary>
    public enum LogonResultEnum
    {
        lrFailed,
        lrOK
    }
    /// <summary>
    /// Codes 2 and 3 are unused, and the foreign markets start at 4.
    /// </summary>
    public enum MarketEnum
    {
        mFutures = 0,//國內期貨
        mOptions = 1,//國內選擇權
        mForeignFutures = 4,//国外期货
        mForeignOptions = 5//国外期权
    }
    public enum MessageTypeEnum
    {
        mtReal,  
        mtRecover
    }

    public enum OrderStatusEnum
    {
        osNone = 0,
        osPendingNew = 1,
        osNew = 2,
        osPendingReplace = 3,
        osReplaced = 4,
        osPendingCancel = 5,
        osCanceled = 6,
        osPartiallyFilled = 7,
        osFilled = 8,
        /// <summary>
        /// Codes jump from 8 to 11, so 9 and 10 have no name.
        /// </summary>
        osRejected = 11     //已刪單
    }

    public enum OrderTypeEnum
    {
        otNone = 0,
        otMarket = 1,
        otLimit = 2,
        otMarketWithProtection = 3, //市價浮動
        otStop = 4,                 //停損
        otStopLimit = 5             //限價停損
    }

    public enum PositionEffectEnum
    {
        peOpen = 0,
        peClose = 1,
        peRolled = 2,
        peAuto = 4                  //使用國內期貨 本欄範圍：'O：新倉 ''C：平倉 ''R：rolled平倉 ''A：自動(將依此次要送單部位依序自動產生新倉與平倉委託)
    }

    /// <summary>
    /// Each value equals the number in its name, and pbNone is 1 rather than 0.
    /// </summary>
    public enum PriceBaseEnum
    {
        pbNone = 1,
        pbBase4 = 4,
        pbBase8 = 8,
        pbBase16 = 16,
        pbBase32 = 32,
        pbBase64 = 64,
        pbBase128 = 128,
        pbBase256 = 256
    }

    public enum RecoverTypeEnum
    {
        rtConfirm = 0,
        rtFilled = 1,
        rtAll = 2
    }

    /// <summary>
    /// Numbering differs from MarketEnum. Foreign futures is 5 here but 4 there, and 4 here means
    /// all markets, so a direct cast between the two enums picks the wrong market.
    /// </summary>
    public enum RecoverMarketEnum
    {
        rmFutures = 0,
        rmOption = 1,
        rmAll = 4,
        rmForeignFutures = 5,
        rmForeignOptions = 6,
    }

    /// <summary>
    /// No member is 0, so default(SideEnum) is neither buy nor sell.
    /// </summary>
    public enum SideEnum
    {
        sBuy = 1,
        sSell = 2,
    }

    /// <summary>
    /// Numbering starts at 1 here too, so the default value 0 has no name.
    /// </summary>
    public enum TimeInForceEnum
    {
        tifROD = 1,                  //TimeInForceEnum.tifROD = 1 (時間有效－當日有效)
        tifIOC = 2,                  //TimeInForceEnum.tifIOC = 2 (限價－有效委託量)
        tifFOK = 3                   //TimeInForceEnum.tifFOK = 3 (限價－全部數量)
    }
}
