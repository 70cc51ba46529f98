/// <summary>
/// Version and product constants shared by the assembly attributes; the two version strings are
/// kept equal.
/// </summary>
internal static class AssemblyVersionInfo
{
    public const string Copyright = "© 2022 Example Vendor Ltd";
    public const string CurrentVersion = "2.30.0.24763";
    public const string CurrentFileVersion = "2.30.0.24763";
    public const string AssemblyCompany = "Example Vendor Ltd";
    public const string AssemblyProduct = "Calrito OPC UA Client SDK";
    public const string ReleaseDate = "2022/01/13 15:31:32";
}
