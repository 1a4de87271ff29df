namespace Elrora.Shared.Wizards
{
    /// <summary>
    /// Represents the visual style of the wizard.
    /// </summary>
    public enum WizardStyle
    {
        /// <summary>
        /// The standard wizard interface.
        /// </summary>
        Standard,
        /// <summary>
        /// The splash wizard interface.
        /// </summary>
        Splash,
        /// <summary>
        /// ... exactly the same as standard, but when the wizard is sited the maui 
        /// will not bind any events dealing with steps or flow (preventing the user
        /// from navigating.  This style is very useful when creating completely 
        /// user-directed wizards (for example an html-display wizard or an html-form 
        /// wizard).
        /// </summary>
        Empty
    }
}
