namespace Calrito.Opc.Client.ControlLibrary.Validation
{
	/// <summary>
	/// ValidationResultType enum.
	/// </summary>
	public enum ValidationResultType
    {
		/// <summary>
		/// Values are explicit, so stored or compared numbers stay stable if members are reordered.
		/// </summary>
		None					= 0,
		Mandatory				= 1,
		Modified				= 2,
		InvalidNonAplicable		= 3,
		ModifiedInvalidApplicable = 4,
		InvalidApplicable		= 5,
		/// <summary>
		/// Names the properties panel uses for the states above.
		/// </summary>
		NoAction				= None,
		Error					= InvalidNonAplicable,
		Warning					= InvalidApplicable
    }
}
