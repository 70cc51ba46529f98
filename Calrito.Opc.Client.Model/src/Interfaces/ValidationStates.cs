namespace Calrito.Opc.Client.Model.Interfaces
{
    /// <summary>
    /// All the states of validation
    /// </summary>
    public enum ValidationStates
    {
        /// <summary>
        /// Not validated yet
        /// </summary>
        Unexamined,
        /// <summary>
        /// Valid
        /// </summary>
        Valid, 
        /// <summary>
        /// Not valid, error
        /// </summary>
        Error,
        NotValidated = Unexamined,
        Validated = Valid,
        ErrorValidation = Error,
        Applicable,
        NotApplicable
    }
}
