namespace Calrito.Opc.Client.ControlLibrary.Validation
{
    /// <summary>
    /// Markers put in front of a validation message; callers find the kind of an error with Contains,
    /// so no prefix may contain another.
    /// </summary>
    public static class ValidationResultPrefixes
    {
        /// <summary>
        /// A required value is missing.
        /// </summary>
        public const string MandatoryPrefix = "Mandatory: ";

        /// <summary>
        /// The value is invalid and cannot be applied.
        /// </summary>
        public const string InvalidNonAplicablePrefix = "Invalid: ";

        /// <summary>
        /// The value is questionable but can still be applied.
        /// </summary>
        public const string InvalidApplicablePrefix = "Warning: ";
    }
}
