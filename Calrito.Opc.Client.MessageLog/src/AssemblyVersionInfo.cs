/// <summary>
/// Shared version and product constants, kept as const so assembly attributes can use them.
/// </summary>
internal static class AssemblyVersionInfo
{
    public const string Copyright = "© 2022 Contoso Controls Ltd.";
    public const string CurrentVersion = "2.30.0.24763";
    public const string CurrentFileVersion = "2.30.0.24763";
    public const string AssemblyCompany = "Contoso Controls Ltd.";
    public const string AssemblyProduct = "Calrito OPC UA Client SDK";
    public const string ReleaseDate = "2022/01/13 15:31:32";
};
