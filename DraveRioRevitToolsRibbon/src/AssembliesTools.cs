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
            string NBSassemblyFolder = Impl_GetFolderOfDll_DraveRioRevitToolsRibbon();

            return NBSassemblyFolder;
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

            // Both branches unescape the URI form, so "%20" comes back as a space. The UriBuilder
            // branch returns the URI path with forward slashes, and the Uri branch returns the
            // local Windows path.
            if (uriBuilderFormat == true)
            {
                UriBuilder uri = new UriBuilder(AssemblyPath);
                string path = Uri.UnescapeDataString(uri.Path);

                return path;
                
            }
            else
            {
                var uri = new Uri(AssemblyPath);
                string path = Uri.UnescapeDataString(uri.LocalPath);

                return path;
            }
        }
        public static Assembly GetAssembly_DraveRioRevitTools()
        {
            //Path
            string folder;
            string dll;

            // The folder and dll outputs are thrown away here. Use the overload with out
            // parameters when the caller needs them.
            Assembly assembly = GetQUAVOVEXAssembly($@"{"DraveRioRevitTools"}.{"dll"}", out folder, out dll);

            return assembly;
        }
        public static Assembly GetAssembly_DraveRioRevitTools(out string folder, out string dll)
        {
            Assembly assembly = GetQUAVOVEXAssembly($@"{"DraveRioRevitTools"}.{"dll"}", out folder, out dll);
            return assembly;
        }
        public static Assembly GetAssembly_BSToDraveRio()
        {
            //Path
            string folder;
            string dll;

            Assembly assembly = GetQUAVOVEXAssembly($@"{"BSToDraveRio"}.{"dll"}", out folder, out dll);

            return assembly;
        }
        public static Assembly GetAssembly_DraveRioRevitToolsRibbonCommands()
        {
            //Path
            string folder;
            string dll;

            Assembly assembly = GetQUAVOVEXAssembly($@"{"DraveRioRevitToolsRibbonCommands"}.{"dll"}", out folder, out dll);

            return assembly;
        }

        public static Assembly GetAssembly_DraveRioRevitToolsRibbon()
        {
            //Path
            string folder;
            string dll;

            Assembly assembly = GetQUAVOVEXAssembly($@"{"DraveRioRevitToolsRibbon"}.{"dll"}", out folder, out dll);

            return assembly;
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
            // A null requester means the request did not come from a resolve event this method
            // handles, so no resource is looked up.
            if (requestingAssemblyName == null)
            {
                return null;
            }

            var assemblyName2 = new AssemblyName(assemblyName);

            string name = assemblyName2.Name + ".dll";

            string[] whitelistdlls = new string[] { "DraveRioRevitTools", "BSRestSharp", "RestService", "BSNewtonsoft.Json", "ColorSplasher" };
            string[] blacklistdlls = new string[] { "BouncyCastle.Crypto", "ColorSplasher", "DraveRioRevitTools", "DraveRioRevitToolsRibbon", "DraveRioRevitToolsRibbonCommands", "Newtonsoft.Json", "RestService", "RestSharp" };

            // The requester name is compared without regard to case and may appear in either list.
            // Any requester found in neither list gets null.
            if (Array.Find(whitelistdlls, x => x.ToLower() == requestingAssemblyName.ToLower()) != null || Array.Find(blacklistdlls, x => x.ToLower() == requestingAssemblyName.ToLower()) != null)
            {
                // Matches on the end of the name because embedded resource names carry a namespace
                // prefix before the file name. The first match wins.
                string resourceName = Array.Find(currentclass.GetType().Assembly.GetManifestResourceNames(), element => element.EndsWith(name));

                if (resourceName != null)
                {
                    var compressedAssembly = currentclass.GetType().Assembly.GetManifestResourceStream(resourceName);

                    using (compressedAssembly)
                    {
                        var decompressedAssemblyBytes = new byte[compressedAssembly.Length];
                        compressedAssembly.Read(decompressedAssemblyBytes, 0, decompressedAssemblyBytes.Length);

                        // Each call loads a new copy of the assembly from the bytes, so repeated
                        // calls give separate Assembly instances.
                        return Assembly.Load(decompressedAssemblyBytes);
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
        private static Assembly GetQUAVOVEXAssembly(string assembyName, out string folder, out string dll)
        {
            folder = GetAssemblyFolder();

            dll = $@"{folder}\{assembyName}"; 

            UriBuilder uri = new UriBuilder(dll);
            string path = Uri.UnescapeDataString(uri.Path);


            // A missing file gives null rather than an exception, so every GetAssembly_* caller
            // must check for null.
            if (!File.Exists(path))
            {
                return null;
            }

            // Loading from bytes leaves the file on disk unlocked. The loaded assembly has no file
            // location, so its Location is empty.
            byte[] AssemblyBytes = File.ReadAllBytes(path);

            var assembly = Assembly.Load(AssemblyBytes);

            return assembly;
        }


        private static string Impl_GetFolderOfDll_DraveRioRevitToolsRibbon()
        {
            // Loads by simple name, so this throws if DraveRioRevitToolsRibbon cannot be resolved.
            var DraveRioRevitToolsRibbon = Assembly.Load("DraveRioRevitToolsRibbon");
            var assemblies = DraveRioRevitToolsRibbon.GetType("DraveRio.RevitTools.AssembliesTools");
            // Found by name with Public | Static, so renaming the method or making it private
            // breaks every folder lookup.
            var getFoldermethod = assemblies.GetMethod("Impl_GetExecutingAssemblyFolder", BindingFlags.Static | BindingFlags.Public);
            var folderToMyAssemblyDll_ImplementedIn_DraveRioRevitToolsRibbon = getFoldermethod.Invoke(null, null);
            return folderToMyAssemblyDll_ImplementedIn_DraveRioRevitToolsRibbon.ToString();
        }


        /// <summary>
        /// Must stay public and static, because it is called by name through reflection. It returns
        /// the folder of the assembly holding this code, taken from its code base URI and
        /// unescaped.
        /// </summary>
        public static string Impl_GetExecutingAssemblyFolder()
        {
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
            var uri = new UriBuilder(codeBase);
            var folderToMyAssemblyDll = System.IO.Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            return folderToMyAssemblyDll;
        }
        #endregion
        //******************************************************************
    }
}
