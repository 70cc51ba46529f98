#pragma warning disable 1591

static class AssemblyVersionInfo
{
  /// <summary>
  /// Const values are copied into referencing assemblies at compile time, so those must be rebuilt
  /// after a change.
  /// </summary>
  public const string CurrentFileVersion = "2.30.0.24763";
  public const string CurrentVersion = "2.30.0.24763";    
  public const string AssemblyCompany = "Calrito Industrial Automation GmbH"; 
  public const string AssemblyProduct = "Calrito OPC UA Client SDK";
  public const string Copyright = "© 2022 Calrito Industrial Automation GmbH";
  public const string ReleaseDate = "2022/01/13 15:31:32";
}
