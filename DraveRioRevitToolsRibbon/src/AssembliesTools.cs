/*
 * Finds the folder that holds the DraveRioRevitToolsRibbon assembly and loads neighbouring or
 * embedded assemblies from raw bytes. Every folder lookup goes through
 * Impl_GetFolderOfDll_DraveRioRevitToolsRibbon. That method loads the ribbon assembly by name and
 * calls its public static Impl_GetExecutingAssemblyFolder by reflection, so the answer depends on
 * whichever copy of the ribbon assembly the runtime resolves. The named GetAssembly_ helpers pass
 * a fixed file name to GetQUAVOVEXAssembly, which joins it onto that folder, checks that the file
 * exists and loads it. GetAssemblyFromResource works separately, pulling a .dll out of the
 * manifest resources of a given object's assembly.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using System;
using System.IO;
using System.Reflection;

namespace DraveRio.RevitTools
{
    /// <summary>
    /// Locates and loads the add-in's companion assemblies. Folder lookups go through the loaded
    /// DraveRioRevitToolsRibbon assembly, so every caller gets that assembly's folder, not its own.
    /// </summary>
    public static class AssembliesTools
    {
        //******************************************************************
        #region Hjælpefunktioner til at finde og loade andre Assemblies/dll 
        public static string GetAssemblyFolder()
        {
            // Resolved through reflection into DraveRioRevitToolsRibbon, so the result is the same
            // whichever assembly calls it.
            return Impl_GetFolderOfDll_DraveRioRevitToolsRibbon();
        }
        /// <summary>
        /// Builds "&lt;ribbon folder&gt;\&lt;executing assembly name&gt;.dll". The folder comes
        /// from DraveRioRevitToolsRibbon while the file name comes from the assembly running this
        /// code, so the two can differ.
        /// </summary>
        public static string GetExecutingAssemblyPath(bool uriBuilderFormat= true, bool fromScopeName = false)
        {
            string NBSassemblyFolder = Impl_GetFolderOfDll_DraveRioRevitToolsRibbon();
            string executingAssemblyName = Assembly.GetExecutingAssembly().GetName().Name;

            string AssemblyPath = $@"{NBSassemblyFolder}\{executingAssemblyName}.{"dll"}";

            // Example: folder C:\Addins\Tools and executing assembly RestService give
            // C:\Addins\Tools\RestService.dll. The UriBuilder branch returns the forward-slash
            // form C:/Addins/Tools/RestService.dll, and the Uri branch returns the backslash
            // LocalPath. Both unescape percent sequences such as %20 back to the original
            // characters.
            if (uriBuilderFormat == true)
            {
                UriBuilder uri = new UriBuilder(AssemblyPath);
                return Uri.UnescapeDataString(uri.Path);
                
            }
            else
            {
                var uri = new Uri(AssemblyPath);
                return Uri.UnescapeDataString(uri.LocalPath);
            }
        }
        public static Assembly GetAssembly_DraveRioRevitTools()
        {
            // The out values are thrown away here; use the overload below to get the folder and
            // the full path that were probed.
            return GetQUAVOVEXAssembly($@"{"DraveRioRevitTools"}.{"dll"}", out _, out _);
        }
        public static Assembly GetAssembly_DraveRioRevitTools(out string folder, out string dll)
        {
            return GetQUAVOVEXAssembly($@"{"DraveRioRevitTools"}.{"dll"}", out folder, out dll);
        }
        public static Assembly GetAssembly_BSToDraveRio()
        {
            return GetQUAVOVEXAssembly($@"{"BSToDraveRio"}.{"dll"}", out _, out _);
        }
        public static Assembly GetAssembly_DraveRioRevitToolsRibbonCommands()
        {
            return GetQUAVOVEXAssembly($@"{"DraveRioRevitToolsRibbonCommands"}.{"dll"}", out _, out _);
        }

        public static Assembly GetAssembly_DraveRioRevitToolsRibbon()
        {
            return GetQUAVOVEXAssembly($@"{"DraveRioRevitToolsRibbon"}.{"dll"}", out _, out _);
        }

        #endregion
        //******************************************************************

        #region Embedded dll
        /// <summary>
        /// Gets and loads the embedded .dll from the assembly
        /// </summary>
        /// <param name="assemblyName">Assembly name with dll</param>
        /// <param name="requestingAssemblyName">Custom assembly name with dll (from event)</param>
        /// <param name="currentclass">currentclass parameter parsed</param>
        /// <returns></returns>
        public static Assembly GetAssemblyFromResource(string assemblyName, string requestingAssemblyName, object currentclass)
        {
            // A null requester ends the lookup at once, before any resource is searched.
            if (requestingAssemblyName == null)
            {
                return null;
            }

            // AssemblyName reduces a full display name such as "Newtonsoft.Json, Version=...,
            // Culture=neutral" to its simple Name, so only "Newtonsoft.Json.dll" is searched for.
            var requestedAssemblyName = new AssemblyName(assemblyName);

            string name = requestedAssemblyName.Name + ".dll";

            string[] allowedRequesters = new string[] { "DraveRioRevitTools", "BSRestSharp", "RestService", "BSNewtonsoft.Json", "ColorSplasher" };
            string[] otherAllowedRequesters = new string[] { "BouncyCastle.Crypto", "ColorSplasher", "DraveRioRevitTools", "DraveRioRevitToolsRibbon", "DraveRioRevitToolsRibbonCommands", "Newtonsoft.Json", "RestService", "RestSharp" };

            // The requester must match an entry in either list, compared case-insensitively. A
            // name in neither list returns null without touching the resources.
            if (Array.Find(allowedRequesters, x => x.ToLower() == requestingAssemblyName.ToLower()) != null || Array.Find(otherAllowedRequesters, x => x.ToLower() == requestingAssemblyName.ToLower()) != null)
            {
                // Resources are searched in the assembly of currentclass's runtime type, not this
                // class's. The first manifest name ending in the file name wins, e.g.
                // "Some.Namespace.Newtonsoft.Json.dll" matches "Newtonsoft.Json.dll". Because only
                // the suffix is checked, a resource ending in "BSNewtonsoft.Json.dll" also matches
                // that name, and whichever comes first in GetManifestResourceNames is taken.
                string resourceName = Array.Find(currentclass.GetType().Assembly.GetManifestResourceNames(), element => element.EndsWith(name));

                if (resourceName != null)
                {
                    var resourceStream = currentclass.GetType().Assembly.GetManifestResourceStream(resourceName);

                    using (resourceStream)
                    {
                        // The whole resource is copied into a byte array sized from the stream
                        // length, then loaded from memory.
                        var assemblyBytes = new byte[resourceStream.Length];
                        resourceStream.Read(assemblyBytes, 0, assemblyBytes.Length);

                        return Assembly.Load(assemblyBytes);
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        #endregion
        //******************************************************************

        //-----------------------------------------------------------------------

        #region Tools
        private static Assembly GetQUAVOVEXAssembly(string dllFileName, out string folder, out string dll)
        {
            // The folder is the ribbon assembly's folder, found through reflection, whichever
            // assembly asked.
            folder = GetAssemblyFolder();

            // dll goes back through the out parameter in its backslash form, before the UriBuilder
            // conversion below.
            dll = $@"{folder}\{dllFileName}"; 

            UriBuilder uri = new UriBuilder(dll);
            string path = Uri.UnescapeDataString(uri.Path);


            // A missing file yields null rather than an exception, so callers of every
            // GetAssembly_ helper must check for null.
            if (!File.Exists(path))
            {
                return null;
            }

            // ReadAllBytes closes the file once it has read it, and the assembly is then loaded
            // from the in-memory copy.
            byte[] AssemblyBytes = File.ReadAllBytes(path);

            return Assembly.Load(AssemblyBytes);
        }


        private static string Impl_GetFolderOfDll_DraveRioRevitToolsRibbon()
        {
            // Loads by simple name, so this throws if DraveRioRevitToolsRibbon cannot be resolved.
            var DraveRioRevitToolsRibbon = Assembly.Load("DraveRioRevitToolsRibbon");
            // The type and method are looked up by string. Renaming AssembliesTools, its namespace
            // or Impl_GetExecutingAssemblyFolder, or making that method non-public or non-static,
            // makes GetType or GetMethod return null and the Invoke line throw.
            var assembliesToolsType = DraveRioRevitToolsRibbon.GetType("DraveRio.RevitTools.AssembliesTools");
            var getFoldermethod = assembliesToolsType.GetMethod("Impl_GetExecutingAssemblyFolder", BindingFlags.Static | BindingFlags.Public);
            return getFoldermethod.Invoke(null, null).ToString();
        }


        /// <summary>
        /// Must stay public and static under this exact name, because
        /// Impl_GetFolderOfDll_DraveRioRevitToolsRibbon finds it by reflection; run inside the
        /// ribbon assembly, it reports that assembly's folder.
        /// </summary>
        public static string Impl_GetExecutingAssemblyFolder()
        {
            var codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
            var uri = new UriBuilder(codeBase);
            return System.IO.Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
        }
        #endregion
        //******************************************************************
    }
}
