/// <summary>
/// Const values are copied into callers at compile time, so changing them requires rebuilding every
/// referencing assembly.
/// </summary>
internal static class AssemblyVersionInfo
{
    public const string Copyright = "©2018 Calrito Industrial Automation GmbH";

    public const string CurrentVersion = "1.44.0.7154";

    public const string CurrentFileVersion = "1.44.0.7154";

    public const string AssemblyCompany = "Calrito Industrial Automation GmbH";

    public const string AssemblyProduct = "Calrito OPC UA .NET Toolkit";
}
