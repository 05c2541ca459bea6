using System.Reflection;

// The version the update check at start compares with the service's version info
[assembly: AssemblyVersion("1.0.0.0")]
