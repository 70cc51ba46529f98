/*
 * Loads the built client assemblies, walks up from the test output folder to the solution folder,
 * then scans every XAML file outside obj folders for x:Static references. Each prefix is resolved
 * through the file's clr-namespace declarations, and the named type must be public with a public
 * static member of that name.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

namespace Calrito.Opc.Client.Tests
{
    /// <summary>The views as WPF loads them, read from the solution's XAML files.</summary>
    public class ViewsTests
    {
        /// <summary>WPF's x:Static finds public static members of public types only; any other member stops the view when it loads.</summary>
        [Fact]
        public void EveryStaticMemberAViewNamesIsPublic()
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Assembly[] assemblies = Directory.GetFiles(baseDirectory, "Calrito.Opc.Client*.dll").Select(Assembly.LoadFrom).ToArray();
            string root = baseDirectory;
            while (!File.Exists(Path.Combine(root, "Calrito.Opc.Client.sln")))
            {
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }

            int checkedMembers = 0;
            foreach (string file in Directory.GetFiles(root, "*.xaml", SearchOption.AllDirectories).Where(f => !f.Contains(Path.DirectorySeparatorChar + "obj" + Path.DirectorySeparatorChar)))
            {
                string xaml = File.ReadAllText(file);
                // ToDictionary throws if a file declares the same prefix twice.
                var namespaces = Regex.Matches(xaml, "xmlns:(\\w+)=\"clr-namespace:([\\w.]+)").Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
                foreach (Match use in Regex.Matches(xaml, "\\{x:Static (\\w+):(\\w+)\\.(\\w+)\\}"))
                {
                    string typeName = namespaces[use.Groups[1].Value] + "." + use.Groups[2].Value;
                    Type type = assemblies.Select(a => a.GetType(typeName)).Single(t => t != null);
                    Assert.True(type.IsPublic, typeName + " in " + file);
                    Assert.True(type.GetMember(use.Groups[3].Value, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).Any(), use.Value + " in " + file);
                    checkedMembers++;
                }
            }

            // Fails the test if the patterns match too few references, such as when XAML
            // formatting drifts.
            Assert.True(checkedMembers > 80);
        }
    }
}
