/*
 * Declares the delegate signature for handlers that take StepEventArgs.
 */
namespace Elrora.Shared.Wizards
{
    public delegate void StepEventHandler(object sender, StepEventArgs e);
}
