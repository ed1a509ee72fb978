namespace QUAVOFEN
{
    /// <summary>
    /// What ReplyIntegration.Received raised ReceivedReturn for: one value per frame kind it
    /// handles, numbered like zendavex.trade's ReceivedAcion (5 is the multi-leg fill).
    /// </summary>
    public enum ReceivedAcion
    {
        None = 0,
        ReceivedOrder = 1,
        ReceivedReply = 2,
        ReceivedErrorReply = 3,
        ReceivedMatchReply = 4,
        ReceivedMutiMatchReply = 5,
        ReceivedDeleteReply = 6,
    }
}
