/// <summary>
/// The version information of the assembly.
/// </summary>
internal static class AssemblyVersionInfo
{
    /// <summary>
    /// The copyright.
    /// </summary>
    public const string Copyright = "© 2022 Calrito Industrial Automation GmbH";

    /// <summary>
    /// The current version (now)
    /// </summary>
    public const string CurrentVersion = "2.30.0.24763";

    /// <summary>
    /// The current file version (which is used for the binaries)
    /// </summary>
    public const string CurrentFileVersion = "2.30.0.24763";

    /// <summary>
    /// The assembly company.
    /// </summary>
    public const string AssemblyCompany = "Calrito Industrial Automation GmbH";

    /// <summary>
    /// The assembly product.
    /// </summary>
    public const string AssemblyProduct = "Calrito OPC UA Client SDK";

    /// <summary>
    /// The current release date.
    /// </summary>
    public const string ReleaseDate = "2022/01/13 15:31:32";
}
