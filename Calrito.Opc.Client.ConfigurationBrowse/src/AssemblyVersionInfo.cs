/// <summary>
/// Serves as a placeholder so that the compiler will insert the correct
/// values when the program gets built.
/// </summary>
internal static class AssemblyVersionInfo
{
    /// <summary>
    /// These constants are read by assembly attributes declared elsewhere at build time.
    /// </summary>
    public const string Copyright               = "© 2022 Northwind Controls Ltd";
    public const string CurrentVersion          = "2.30.0.24763";
    public const string CurrentFileVersion      = "2.30.0.24763";
    public const string AssemblyCompany         = "Northwind Controls Ltd";
    public const string AssemblyProduct         = "Calrito OPC UA Client SDK";
    public const string ReleaseDate             = "2022/01/13 15:31:32";
}
