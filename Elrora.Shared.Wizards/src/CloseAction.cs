namespace Elrora.Shared.Wizards
{
    /// <summary>
    /// Represents the action associated with the Close button on the wizard.
    /// </summary>
    public enum CloseAction
    {
        /// <summary>
        /// Nothing should happen; the wizard remains open.
        /// </summary>
        Nothing,
        /// <summary>
        /// The close button is disabled.
        /// </summary>
        Prevent,
        /// <summary>
        /// A warning will be displayed and the wizard closed.
        /// </summary>
        Warn,
        /// <summary>
        /// A warning will be displayed and the wizard closed
        /// if the wizard has not finished.
        /// </summary>
        WarnIfNotFinished
    }
}
