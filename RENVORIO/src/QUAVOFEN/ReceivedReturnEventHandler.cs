/*
 * Handler type for ReceivedReturn, invoked synchronously before FReplyIntegration.Received
 * returns.
 */
namespace QUAVOFEN
{
    public delegate void ReceivedReturnEventHandler(ReceivedReturnEventArgs e);
}
