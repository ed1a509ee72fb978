/*
 * Declares the delegate type for callbacks taking one ReceivedReturnEventArgs.
 */
namespace RENVORIO.Common
{
    public delegate void ReceivedReturnEventHandler(ReceivedReturnEventArgs e);
}
