/// <summary>
/// Being const, these values are copied into every assembly that reads them at build time.
/// </summary>
internal static class AssemblyVersionInfo
{
    public const string Copyright = "© 2022 Fabrikam Controls Ltd";
    public const string CurrentVersion = "2.30.0.24763";
    public const string CurrentFileVersion = "2.30.0.24763";
    public const string AssemblyCompany = "Fabrikam Controls Ltd";
    public const string AssemblyProduct = "Fabrikam OPC UA Client SDK";
    public const string ReleaseDate = "2022/01/13 15:31:32";
}
