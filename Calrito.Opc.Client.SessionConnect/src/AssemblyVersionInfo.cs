using System.Reflection;

/// <summary> Assembly version information </summary>
internal static class AssemblyVersionInfo
{
	/// <summary> Copyright </summary>
	public const string Copyright = "© 2022 Northwind Systems Ltd";

	/// <summary> Assembly version </summary>
	public const string CurrentVersion = "2.30.0.24763";

	/// <summary> Assembly file version </summary>
	public const string CurrentFileVersion = "2.30.0.24763";

	/// <summary> Assembly company </summary>
	public const string AssemblyCompany = "Northwind Systems Ltd";

	/// <summary> Assembly product </summary>
	public const string AssemblyProduct = "Calrito OPC UA Client SDK";

	/// <summary> Release date </summary>
	public const string ReleaseDate = "2022/01/13 15:31:32";
}
