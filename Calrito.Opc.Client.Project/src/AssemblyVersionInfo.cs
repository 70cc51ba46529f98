/// <summary>
/// static class that holds the version info
/// </summary>
internal static class AssemblyVersionInfo
{
    /// <summary>
    /// Assembly Copyright
    /// </summary>
    public const string Copyright = "© 2022 Calrito Industrial Automation GmbH";
    /// <summary>
    /// Current version.
    /// </summary>
    public const string CurrentVersion = "2.30.0.24763";
    /// <summary>
    /// Current file version.
    /// </summary>
    public const string CurrentFileVersion = "2.30.0.24763";
    /// <summary>
    /// Assembly company.
    /// </summary>
    public const string AssemblyCompany = "Calrito Industrial Automation GmbH";
    /// <summary>
    /// Assembly product.
    /// </summary>
    public const string AssemblyProduct = "Calrito OPC UA Client SDK";
    /// <summary>
    /// 2022/01/13 15:31:32
    /// </summary>
    public const string ReleaseDate = "2022/01/13 15:31:32";
}
