using System.Reflection;

[assembly: AssemblyTitle("Bug Pad")]
[assembly: AssemblyVersion("1.0.0.0")]
