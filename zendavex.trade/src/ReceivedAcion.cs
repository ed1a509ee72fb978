/*
 * Numeric codes for kinds of received events, from connection through delete replies.
 */
namespace zendavex.trade
{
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
