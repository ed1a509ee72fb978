namespace AlneVel
{
    /// <summary>
    /// Validation texts shown to the user when order input is rejected. The accepted codes written
    /// inside the texts (B/S, R/I/F, L/M/P, 0/1/2) are plain text only, so changing an accepted
    /// code means editing the matching string as well.
    /// </summary>
    internal static class CheckMessage
    {
        /// <summary>
        /// 買賣別輸入錯誤!(B/S)
        /// </summary>
        internal const string MSG000 = "買賣別輸入錯誤!(B/S)";

        /// <summary>
        /// 委託種類輸入錯誤!(R/I/F)
        /// </summary>
        internal const string MSG001 = "委託種類輸入錯誤!(R/I/F)";

        /// <summary>
        /// 下單種類輸入錯誤!期貨(''(自動)/0(新倉)/1(平倉)/2(當沖))/選擇權(''(自動)/0(新倉)/1(平倉))
        /// </summary>
        internal const string MSG002 = "下單種類輸入錯誤!期貨(''(自動)/0(新倉)/1(平倉)/2(當沖))/選擇權(''(自動)/0(新倉)/1(平倉))";

        /// <summary>
        /// 限價為L、市價為M、一定範圍市價P!
        /// </summary>
        internal const string MSG003 = "限價為L、市價為M、一定範圍市價P!";

        /// <summary>
        /// 格式錯誤
        /// </summary>
        internal const string MSG004 = "格式錯誤";

        /// <summary>
        /// 必輸欄位!
        /// </summary>
        internal const string MSG005 = "必輸欄位!";

        /// <summary>
        /// 必需大於零!
        /// </summary>
        internal const string MSG006 = "必需大於零!";

        /// <summary>
        /// 商品輸入錯誤!
        /// </summary>
        internal const string MSG007 = "商品輸入錯誤!";

        /// <summary>
        /// 選擇權無市價單功能!
        /// </summary>
        internal const string MSG008 = "選擇權無市價單功能!";
    }
}
