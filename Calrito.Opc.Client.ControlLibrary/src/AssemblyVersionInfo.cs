/*
 * Holds assembly metadata as compile-time constants; disabling warning 1591 silences missing XML
 * documentation warnings for these public members.
 */
#pragma warning disable 1591

internal static class AssemblyVersionInfo

{
	public const string Copyright = "© 2022 Sample Vendor Corp";
	/// <summary>
	/// CurrentFileVersion below repeats this same value.
	/// </summary>
	public const string CurrentVersion = "2.30.0.24763";
	public const string CurrentFileVersion = "2.30.0.24763";
	public const string AssemblyCompany = "Sample Vendor Corp";
	public const string AssemblyProduct = "Calrito OPC UA Client SDK";
	public const string ReleaseDate = "2022/01/13 15:31:32";
}
