using System;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("OPC UA Development Kit .NET")]
[assembly: AssemblyDescription("OPC UA Development Kit .NET")]
[assembly: AssemblyCompany("Calrito Industrial Automation GmbH")]
[assembly: AssemblyProduct("OPC UA Development Kit .NET")]
[assembly: AssemblyCopyright("© 2022 Calrito Industrial Automation GmbH")]

// Setting ComVisible to false makes the types in this assembly not visible 
// to COM components.  If you need to access a type in this assembly from 
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]

[assembly: Guid("c68e8f0d-2a4e-46d1-9bf3-611b7940572b")]

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//
[assembly: AssemblyVersion("2.30.0.24763")]
[assembly: AssemblyFileVersion("2.30.0.24763")]
[assembly: AssemblyInformationalVersion("2.30.0.24763")]
[assembly: NeutralResourcesLanguage("en-US")]
