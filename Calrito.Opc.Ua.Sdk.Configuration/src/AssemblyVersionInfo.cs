using System.Reflection;

/// <summary>
/// Const values are compiled into callers, so rebuild every project using them after a change.
/// </summary>
internal static class AssemblyVersionInfo
{
	#region version info
	public const string Copyright	= "©2018 Calrito Industrial Automation GmbH";
	public const string CurrentVersion  = "1.44.0.7154";
	public const string CurrentFileVersion  = "1.44.0.7154";
	public const string AssemblyCompany = "Calrito Industrial Automation GmbH";
	public const string AssemblyProduct = "Calrito OPC UA .NET Toolkit";
	#endregion 
	
}
