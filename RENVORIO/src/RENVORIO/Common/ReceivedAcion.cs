namespace RENVORIO.Common
{
    /// <summary>
    /// What a foreign trade frame parsed by FReplyIntegration.Received was. The values follow
    /// zendavex.trade.ReceivedAcion.
    /// </summary>
    public enum ReceivedAcion
    {
        ReceivedOrder = 1,
        ReceivedReply = 2,
        ReceivedErrorReply = 3,
        ReceivedMatchReply = 4,
        ReceivedDeleteReply = 6,
    }
}
