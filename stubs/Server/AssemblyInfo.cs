// Assembly info of the file server stand-in.
using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("Server")]
[assembly: AssemblyDescription("File server for the DORVANEX clients")]
[assembly: AssemblyProduct("DORVANEX")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
