namespace com.solnobex.BI
{
    /// <summary>
    /// What ReplyIntegration.Received raised ReceivedReturn for: one value per frame kind it
    /// handles, numbered like zendavex.trade's ReceivedAcion.
    /// </summary>
    public enum ReceivedAcion
    {
        ReceivedConnected = 0,
        ReceivedOrder = 1,
        ReceivedReply = 2,
        ReceivedErrorReply = 3,
        ReceivedMatchReply = 4,
        ReceivedDeleteReply = 6,
    }
}
