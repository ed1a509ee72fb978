namespace RENVORIO.Properties
{
    /// <summary>
    /// The project's settings: the web reference's address that the TradeLogic proxy starts with.
    /// Every caller sets Url to the address it logs in to right after creating the proxy.
    /// </summary>
    internal sealed partial class Settings
    {
        private static Settings defaultInstance = new Settings();

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        public string SOLNOBEXTradeBRANEREX_SOLNOBEXTrans_TradeLogic
        {
            get
            {
                return "http://127.0.0.1/WS_VIP400Trade/TradeLogic.asmx";
            }
        }
    }
}
