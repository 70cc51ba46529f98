#region Using Directives

using System.Reflection;

#endregion

/// <summary>
/// AssemblyVersionInfo
/// </summary>
internal static class AssemblyVersionInfo
{
    #region Constants

    /// <summary>
    /// AssemblyCopyright
    /// </summary>
    public const string Copyright = "© 2022 Calrito Industrial Automation GmbH";
    /// <summary>
    /// AssemblyVersion
    /// </summary>
    public const string CurrentVersion = "2.30.0.24763";
    /// <summary>
    /// AssemblyFileVersion
    /// </summary>
    public const string CurrentFileVersion = "2.30.0.24763";
    /// <summary>
    /// AssemblyCompany
    /// </summary>
    public const string AssemblyCompany = "Calrito Industrial Automation GmbH";
    /// <summary>
    /// AssemblyProduct
    /// </summary>
    public const string AssemblyProduct = "Calrito OPC UA Client SDK";
    /// <summary>
    /// AssemblyReleaseDate
    /// </summary>
    public const string ReleaseDate = "2022/01/13 15:31:32";

    #endregion
}
