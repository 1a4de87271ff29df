/*
 * Declares the delegate signature for handlers that take CancelStepEventArgs.
 */
namespace Elrora.Shared.Wizards
{
    public delegate void CancelStepEventHandler(object sender, CancelStepEventArgs e);
}
