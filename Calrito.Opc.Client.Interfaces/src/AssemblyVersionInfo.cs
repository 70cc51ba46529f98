/// <summary>
/// Constants are shared by the assembly attributes, so the version strings must stay in a four-part
/// numeric form.
/// </summary>
internal static class AssemblyVersionInfo
{
	public const string Copyright = "© 2022 Northwind Controls Ltd";
	/// <summary>
	/// CurrentVersion and CurrentFileVersion hold the same value and change together.
	/// </summary>
	public const string CurrentVersion = "2.30.0.24763";
	public const string CurrentFileVersion = "2.30.0.24763";
	public const string AssemblyCompany = "Northwind Controls Ltd";
	public const string AssemblyProduct = "Calrito OPC UA Client SDK";
	public const string ReleaseDate = "2022/01/13 15:31:32";
}
