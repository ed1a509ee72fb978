namespace AlneVel
{
    /// <summary>
    /// Login, session, account and order-lookup status texts. Member names overlap with
    /// CheckMessage, since both define MSG000 onward, so references must stay class-qualified. The
    /// codes are not contiguous (there is no MSG004), so nothing should build a name from a number.
    /// Being const, each value is inlined at its use sites at compile time.
    /// </summary>
    internal static class Message
    {
        /// <summary>
        /// "登入成功!"
        /// </summary>
        internal const string MSG000 = "登入成功!";

        /// <summary>
        /// "登入發生異常!"
        /// </summary>
        internal const string MSG001 = "登入發生異常!";

        /// <summary>
        /// "使用者資料未設定!"
        /// </summary>
        internal const string MSG002 = "使用者資料未設定!";

        /// <summary>
        /// "您尚有其它期貨帳號未修改初始密碼!"
        /// </summary>
        internal const string MSG003 = "您尚有其它期貨帳號未修改初始密碼!";

        /// <summary>
        /// "交易帳號不存在!"
        /// </summary>
        internal const string MSG005 = "交易帳號不存在!";

        /// <summary>
        /// "登出成功!"
        /// </summary>
        internal const string MSG006 = "登出成功!";

        /// <summary>
        /// "尚未登入!"
        /// </summary>
        internal const string MSG007 = "尚未登入!";

        /// <summary>
        /// "請先登出再登入!"
        /// </summary>
        internal const string MSG008 = "請先登出再登入!";

        /// <summary>
        /// "登入簽驗異常!"
        /// </summary>
        internal const string MSG009 = "登入簽驗異常!";

        /// <summary>
        /// "查無資料!"
        /// </summary>
        internal const string MSG010 = "查無資料!";

        /// <summary>
        /// "交易連線斷線!"
        /// </summary>
        internal const string MSG011 = "交易連線斷線!";

        /// <summary>
        /// "尚未安裝簽章元件!"
        /// </summary>
        internal const string MSG012 = "尚未安裝簽章元件!";

        /// <summary>
        /// "交易帳號不可下當沖!"
        /// </summary>
        internal const string MSG013 = "交易帳號不可下當沖!";

        /// <summary>
        /// "交易帳號不可下市價單!"
        /// </summary>
        internal const string MSG014 = "交易帳號不可下市價單!";

        /// <summary>
        /// "超過委託次數，每秒不能超過100筆委託!"
        /// </summary>
        internal const string MSG015 = "超過委託次數，每秒不能超過100筆委託!";

        /// <summary>
        /// "查無委託單號!"
        /// </summary>
        internal const string MSG016 = "查無委託單號!";
    }
}
