/*
 * Loads the DraveRioRevitTools library from this assembly's folder as raw bytes, then passes
 * Revit's startup and shutdown calls to its DraveRio.RevitTools.Application type, which must
 * implement IExternalApplication. Each call reads the file again, loads it from memory, creates an
 * instance by reflection and forwards the UIControlledApplication. Any exception is logged with
 * its line number, a dialog is shown and Result.Failed goes back to Revit.
 */
using System;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.IO;
using System.Reflection;
using System.Diagnostics;

namespace DraveRio.RevitTools.ExtranalRibbon
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]


    public class Application : IExternalApplication
    {

        // Load Dll Event
        // Content from 
        // https://forums.autodesk.com/t5/Revit-API-Forum/InitializeComponent-How-do-I-collect-resource-objects-that-are/m-p/8147562
        public Result OnStartup(UIControlledApplication application)
        {
            Result result = Result.Succeeded;

            try
            {
                // The library must sit beside this assembly; if it is missing, ReadAllBytes throws
                // and the catch returns Failed before anything is logged.
                var dllFile = @Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\DraveRioRevitTools.dll";
                var dllBytes = File.ReadAllBytes(dllFile);

                Utilities.SaveToLog("File.Exists: " + File.Exists(@Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\DraveRioRevitTools.dll").ToString());

                var asm = Assembly.Load(dllBytes);

                Utilities.SaveToLog("Assembly.Load");

                // GetTypes resolves every type in the loaded library, so a missing dependency
                // shows up here as a ReflectionTypeLoadException rather than later.
                asm.GetTypes();

                Utilities.SaveToLog("Assembly.GetTypes");

                var applicationType = (Assembly.Load(dllBytes)).GetType("DraveRio.RevitTools.Application");

                Utilities.SaveToLog("DraveRioApplicationType");

                // If the type does not implement IExternalApplication, as gives null and the
                // OnStartup call below throws into the catch; a null type makes CreateInstance
                // throw instead.
                IExternalApplication toolsApplication = Activator.CreateInstance(applicationType)
                    as IExternalApplication;

                Assembly.GetExecutingAssembly().GetTypes();

                Utilities.SaveToLog("RibType");

                toolsApplication.OnStartup(application);

                Utilities.SaveToLog("OnStartup");
            }
            catch (Exception ex)
            {
                // Frame 0 is where the exception was thrown; without debug symbols the line number
                // is 0.
                StackTrace st = new StackTrace(ex, true);

                // 利用 StackTrace 的 GetFrame 方法取得錯誤發生時的堆疊框架
                StackFrame frame = st.GetFrame(0);

                // 再利用 StackFrame 的方法取得檔名與行號
                int line = frame.GetFileLineNumber();

                Utilities.SaveToLog(ex.Message + "Line: " + line.ToString());

                Utilities.ErrorMessageSaveToLog();
                result = Result.Failed;
            }

            return result;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            Result result = Result.Succeeded;

            try
            {
                var dllFile = @Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\DraveRioRevitTools.dll";
                var dllBytes = File.ReadAllBytes(dllFile);
                // Shutdown is forwarded to a newly created instance from a fresh load of the file.
                var applicationType = (Assembly.Load(dllBytes)).GetType("DraveRio.RevitTools.Application");
                IExternalApplication toolsApplication = Activator.CreateInstance(applicationType) as IExternalApplication;
                toolsApplication.OnShutdown(application);
            }
            catch (Exception ex)
            {
                StackTrace st = new StackTrace(ex, true);

                // 利用 StackTrace 的 GetFrame 方法取得錯誤發生時的堆疊框架
                StackFrame frame = st.GetFrame(0);

                // 再利用 StackFrame 的方法取得檔名與行號
                int line = frame.GetFileLineNumber();

                Utilities.SaveToLog(ex.Message + "Line: " + line.ToString());
                Utilities.ErrorMessageSaveToLog();
                result = Result.Failed;
            }

            return result;
        }
    }
}
