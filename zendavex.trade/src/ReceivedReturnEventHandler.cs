/*
 * Callback signature that takes one ReceivedReturnEventArgs and returns nothing.
 */
namespace zendavex.trade
{
    public delegate void ReceivedReturnEventHandler(ReceivedReturnEventArgs e);
}
