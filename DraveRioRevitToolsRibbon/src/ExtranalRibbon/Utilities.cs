using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace DraveRio.RevitTools.ExtranalRibbon
{
    public static class Utilities
    {
        public static string appPath;
        public static string AppPath
        {
            get
            {
                // The path is worked out once and then cached; CodeBase is a file URI, so it is
                // unescaped to give a local path with spaces restored.
                if (appPath == null)
                {
                    string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                    Uri uri = new Uri(codeBase);
                    appPath = Uri.UnescapeDataString(uri.LocalPath);
                }
                return appPath;
            }
        }

        // Get the types when worked with the not-selfdefine dlls which the methods called the environment variables.
        internal static IEnumerable<Type> GetTypesSafely(Assembly assembly)
        {
            IEnumerable<Type> availableTypes;
            try
            {
                // GetTypes throws ReflectionTypeLoadException when some types cannot load, for
                // example because a dependency is not found.
                availableTypes = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                StackTrace st = new StackTrace(ex, true);

                // 利用 StackTrace 的 GetFrame 方法取得錯誤發生時的堆疊框架
                StackFrame frame = st.GetFrame(0);

                // 再利用 StackFrame 的方法取得檔名與行號
                int line = frame.GetFileLineNumber();

                Utilities.SaveToLog(ex.Message + "Line: " + line.ToString());
                // Keeps the types that did load; the failed ones appear as null entries in
                // ex.Types.
                availableTypes = ex.Types.Where(x => x != null);
            }

            return availableTypes;
        }

        /// <summary>
        /// Invoke the method in user-defined classes with the strCommandName variable passed in
        /// </summary>
        internal static Result Invoke(ExternalCommandData commandData,
          ElementSet elements, string strCommandName)
        {
            var location = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
            UriBuilder uri = new UriBuilder(location);
            string addinFolder = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));

            string path = String.Format("{0}\\{1}", addinFolder, "DraveRioRevitTools.dll");
            var uriBuilder = new UriBuilder(path);
            string dllPath = Uri.UnescapeDataString(uriBuilder.Path);

            // Check the dll type
            // Reads and loads the library again on every command run, so each call gets a new
            // assembly instance.
            var dllBytes = File.ReadAllBytes(dllPath);
            var asm = Assembly.Load(dllBytes);

            var availableTypes = GetTypesSafely(asm);

            // It looks like the Class Name
            var commandType = availableTypes.FirstOrDefault(x => x.Name == strCommandName);

            // FirstOrDefault gives null when no type matches, and an unknown command name fails.
            if (commandType != null && commandType.IsClass && string.Equals(commandType.Name, strCommandName, StringComparison.OrdinalIgnoreCase))
            {

                Object commandInstance = Activator.CreateInstance(commandType);
                // The target Execute must take the command data, the add-in folder and the element
                // set, in this order.
                object[] args = {commandData, addinFolder,elements };
                return (Result)commandType.InvokeMember("Execute",
                  BindingFlags.InvokeMethod, null, commandInstance, args);
            }
            return Result.Failed;
        }

        internal static string GetAppDllPath()
        {
            var executingAssembly = Assembly.GetExecutingAssembly();
            var location = Assembly.GetExecutingAssembly().CodeBase;
            UriBuilder uri = new UriBuilder(location);

            // Builds the path from this assembly's own module file name inside its own folder.
            string path = String.Format("{0}\\{1}", Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path)),
              executingAssembly.ManifestModule.ScopeName);

            var uriBuilder = new UriBuilder(path);
            return Uri.UnescapeDataString(uriBuilder.Path);
        }

        internal static void InvokeQA(ExternalCommandData commandData,
          ElementSet elements, string strCommandName)
        {

            var location = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
            UriBuilder uri = new UriBuilder(location);
            string addinFolder = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));

            string path = String.Format("{0}\\{1}", addinFolder, "DraveRioRevitTools.dll");
            var uriBuilder = new UriBuilder(path);
            string dllPath = Uri.UnescapeDataString(uriBuilder.Path);

            // Check the dll type
            var dllBytes = File.ReadAllBytes(dllPath);
            var asm = Assembly.Load(dllBytes);

            var availableTypes = GetTypesSafely(asm);

            // String Name for QA
            string strCommandFullName = "DraveRio.RevitTools.CommandApplicationQualityassurance+" + strCommandName;

            // It looks like the Class Name
            var commandType = availableTypes.FirstOrDefault(x => x.FullName == strCommandFullName);

            if (commandType != null && commandType.IsClass && string.Equals(commandType.FullName, strCommandFullName, StringComparison.OrdinalIgnoreCase))
            {

                Object commandInstance = Activator.CreateInstance(commandType);
                object[] args = { commandData, addinFolder, elements };
                commandType.InvokeMember("Execute",
                  BindingFlags.InvokeMethod, null, commandInstance, args);
            }
        }

        /// <summary>
        /// Method for writing events to Logfile in Resources folder in the DraveRioRevitTools installationfolder
        /// </summary>
        /// <param name="text"></param>
        internal static void SaveToLog(string text)
        {
            // The name from the current User
            string strUserName = System.Environment.UserName;

            // The current Path from the dll Resources folder
            // Each Windows user gets a separate log named after the user, kept in a Resources
            // folder next to this assembly.
            string filePath = Path.GetDirectoryName(AppPath) + @"\Resources\";
            string logFileName = strUserName + ".log";
            try
            {
                if (!Directory.Exists(filePath))
                    Directory.CreateDirectory(filePath);
                // AppendText creates the file when it is absent and otherwise adds to its end.
                using (StreamWriter file = File.AppendText(filePath + logFileName))
                {
                    file.WriteLine(string.Format(@"[{0}] ExtranalRibbon: {1}", DateTime.Now.ToString(), text));
                    file.Dispose();
                    file.Close();
                }
            }
            catch (Exception)
            {

            }

        }
        internal static void ErrorMessageSaveToLog()
        {
            // Shows a modal dialog, which blocks the calling Revit event until the user closes it.
            SavetologForm savetologForm = new SavetologForm();
            savetologForm.ShowDialog();
        }


    }
}
