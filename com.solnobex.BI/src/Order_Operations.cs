namespace com.solnobex.BI
{
    /// <summary>
    /// The first byte (HEAD) of every frame. The values are the frame codes the other parts use
    /// for the same messages: connect 0x01, connected 0x02, acknowledge 0x13, order 0x20, CA order
    /// 0x21, other (raised raw) 0x22, reply 0x40, error reply 0x41, fill 0x42.
    /// </summary>
    public enum Order_Operations : byte
    {
        COMBINECONNECT = 0x01,
        COMBINECONNECTED = 0x02,
        COMBINEACKNOWLEDGE = 0x13,
        ORDER = 0x20,
        COMBINECA = 0x21,
        RESTOREREPLY = 0x22,
        COMBINECANEW = 0x23,
        REPLY = 0x40,
        ERROR_REPLY = 0x41,
        MATCH_REPLY = 0x42,
    }
}
