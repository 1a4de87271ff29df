namespace Elrora.Shared.Wizards
{
    /// <summary>
    /// Represents the button the user clicked when prompted about a file.
    /// </summary>
    public enum FilePromptResult
    {
        /// <summary>
        /// The user clicked the Yes button
        /// </summary>
        Yes,
        /// <summary>
        /// The user clicked the Yes to All button
        /// </summary>
        YesToAll,
        /// <summary>
        /// The user clicked the No button
        /// </summary>
        No,
        /// <summary>
        /// The user clicked the No to All button
        /// </summary>
        NoToAll,
        /// <summary>
        /// The user clicked the Cancel button
        /// </summary>
        Cancel,
        /// <summary>
        /// Nothing was clicked, probably because something in the
        /// die or cduplicate event handler checked that an answer
        /// was already available
        /// </summary>
        Nothing
    }
}
