#region Using Directives



#endregion

namespace Calrito.Opc.Client.Model
{
	/// <summary>
	/// An interface that describes the operations inside a license manager.
	/// </summary>
	public interface ILicenseManagerInterop
	{
		/// <summary>
		/// Returns true if the license manager is initialized.
		/// </summary>
		bool IsInitialized { get; }

		/// <summary>
		/// Returns true if the license manager is licensed and ready for use.
		/// </summary>
		bool IsLicensed { get; }

		/// <summary>
		/// Gets or sets the Demo Counter
		/// </summary>
		int DemoCounter { get; set; }

		/// <summary>
		/// Gets the demo limit actions - demo counter max value
		/// </summary>
		int DemoLimitActions { get; }

	}
}
