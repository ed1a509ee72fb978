/*
 * Declares the callback signature that takes one ReceivedReturnEventArgs and returns nothing.
 */
namespace com.solnobex.BI
{
    public delegate void ReceivedReturnEventHandler(ReceivedReturnEventArgs e);
}
