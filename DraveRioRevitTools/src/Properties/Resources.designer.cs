namespace DraveRio.RevitTools.Properties
{
    using System.Diagnostics;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Globalization;
    using System.Resources;
  
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0"), DebuggerNonUserCode]
    public class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    ResourceManager temp = new ResourceManager("DraveRio.RevitTools.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        private static System.Drawing.Bitmap GetBitmap(string name)
        {
            object obj = ResourceManager.GetObject(name, resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }

        private static byte[] GetBytes(string name)
        {
            object obj = ResourceManager.GetObject(name, resourceCulture);
            return ((byte[])(obj));
        }

        public static System.Drawing.Bitmap About16x16 { get { return GetBitmap("About16x16"); } }

        public static System.Drawing.Bitmap About32x32 { get { return GetBitmap("About32x32"); } }

        public static System.Drawing.Bitmap BSSpinner { get { return GetBitmap("BSSpinner"); } }

        public static byte[] ColorSplasher_dll { get { return GetBytes("ColorSplasher.dll"); } }

        public static System.Drawing.Bitmap colorsplasher16x16 { get { return GetBitmap("colorsplasher16x16"); } }

        public static System.Drawing.Bitmap colorsplasher32x32 { get { return GetBitmap("colorsplasher32x32"); } }

        public static System.Drawing.Bitmap document16x16 { get { return GetBitmap("document16x16"); } }

        public static System.Drawing.Bitmap document32x32 { get { return GetBitmap("document32x32"); } }

        public static System.Drawing.Bitmap Done_16x16 { get { return GetBitmap("Done_16x16"); } }

        public static System.Drawing.Bitmap Done_32x32 { get { return GetBitmap("Done_32x32"); } }

        public static System.Drawing.Bitmap Error { get { return GetBitmap("Error"); } }

        public static System.Drawing.Bitmap Error_gray { get { return GetBitmap("Error_gray"); } }

        public static System.Drawing.Icon favicon
        {
            get
            {
                object obj = ResourceManager.GetObject("favicon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static System.Drawing.Bitmap filter16x16 { get { return GetBitmap("filter16x16"); } }

        public static System.Drawing.Bitmap filter32x32 { get { return GetBitmap("filter32x32"); } }

        public static System.Drawing.Bitmap Find { get { return GetBitmap("Find"); } }

        public static System.Drawing.Bitmap Folder { get { return GetBitmap("Folder"); } }

        public static System.Drawing.Bitmap help16x16 { get { return GetBitmap("help16x16"); } }

        public static System.Drawing.Bitmap help32x32 { get { return GetBitmap("help32x32"); } }

        public static System.Drawing.Bitmap Item_Add { get { return GetBitmap("Item_Add"); } }

        public static System.Drawing.Bitmap Item_Add_2 { get { return GetBitmap("Item_Add_2"); } }

        public static System.Drawing.Bitmap lca_16x16 { get { return GetBitmap("lca_16x16"); } }

        public static System.Drawing.Bitmap lca_32x32 { get { return GetBitmap("lca_32x32"); } }

        public static System.Drawing.Bitmap LinkElements_16x16 { get { return GetBitmap("LinkElements_16x16"); } }

        public static System.Drawing.Bitmap LinkElements_32x32 { get { return GetBitmap("LinkElements_32x32"); } }

        public static System.Drawing.Bitmap LinkSelectedElement_16x16 { get { return GetBitmap("LinkSelectedElement_16x16"); } }

        public static System.Drawing.Bitmap LinkSelectedElement_32x32 { get { return GetBitmap("LinkSelectedElement_32x32"); } }

        public static System.Drawing.Bitmap LinkToDocuments16x16 { get { return GetBitmap("LinkToDocuments16x16"); } }

        public static System.Drawing.Bitmap LinkToDocuments32x32 { get { return GetBitmap("LinkToDocuments32x32"); } }

        public static System.Drawing.Bitmap Loading_icon { get { return GetBitmap("Loading_icon"); } }

        public static System.Drawing.Bitmap Loading_icon_16x16 { get { return GetBitmap("Loading_icon_16x16"); } }

        public static System.Drawing.Bitmap Match_16x16 { get { return GetBitmap("Match_16x16"); } }

        public static System.Drawing.Bitmap Match_32x32 { get { return GetBitmap("Match_32x32"); } }

        public static System.Drawing.Bitmap messagebox_error { get { return GetBitmap("messagebox_error"); } }

        public static System.Drawing.Bitmap na16x16 { get { return GetBitmap("na16x16"); } }

        public static System.Drawing.Bitmap na32x32 { get { return GetBitmap("na32x32"); } }

        public static byte[] QUAVOVEX_Nordic_Plugin_Help { get { return GetBytes("QUAVOVEX_Nordic_Plugin_Help"); } }

        public static System.Drawing.Bitmap DraveRio_logo_16x16 { get { return GetBitmap("DraveRio_logo_16x16"); } }

        public static System.Drawing.Bitmap DraveRio_logo_300x90 { get { return GetBitmap("DraveRio_logo_300x90"); } }

        public static System.Drawing.Bitmap DraveRio_logo_32x32 { get { return GetBitmap("DraveRio_logo_32x32"); } }

        public static string DraveRioSharedParameters
        {
            get
            {
                return ResourceManager.GetString("DraveRioSharedParameters", resourceCulture);
            }
        }

        public static byte[] NewtonsoftJson { get { return GetBytes("NewtonsoftJson"); } }

        public static System.Drawing.Bitmap ProdLib_16 { get { return GetBitmap("ProdLib_16"); } }

        public static System.Drawing.Bitmap ProdLib_32 { get { return GetBitmap("ProdLib_32"); } }

        public static System.Drawing.Bitmap puzzle16x16 { get { return GetBitmap("puzzle16x16"); } }

        public static System.Drawing.Bitmap puzzle32x32 { get { return GetBitmap("puzzle32x32"); } }

        public static System.Drawing.Bitmap ReloadKeynote_16x16 { get { return GetBitmap("ReloadKeynote_16x16"); } }

        public static System.Drawing.Bitmap ReloadKeynote_32x32 { get { return GetBitmap("ReloadKeynote_32x32"); } }

        public static byte[] RestService { get { return GetBytes("RestService"); } }

        public static byte[] RestSharp { get { return GetBytes("RestSharp"); } }

        public static System.Drawing.Bitmap SamplesQA16x16 { get { return GetBitmap("SamplesQA16x16"); } }

        public static System.Drawing.Bitmap SamplesQA32x32 { get { return GetBitmap("SamplesQA32x32"); } }

        public static System.Drawing.Bitmap Settings16x16 { get { return GetBitmap("Settings16x16"); } }

        public static System.Drawing.Bitmap Settings32x32 { get { return GetBitmap("Settings32x32"); } }

        public static System.Drawing.Bitmap SyncNow16x16 { get { return GetBitmap("SyncNow16x16"); } }

        public static System.Drawing.Bitmap SyncNow32x32 { get { return GetBitmap("SyncNow32x32"); } }

        public static System.Drawing.Bitmap SyncSchedule16x16 { get { return GetBitmap("SyncSchedule16x16"); } }

        public static System.Drawing.Bitmap SyncSchedule32x32 { get { return GetBitmap("SyncSchedule32x32"); } }

        public static System.Drawing.Bitmap table16x16 { get { return GetBitmap("table16x16"); } }

        public static System.Drawing.Bitmap table32x32 { get { return GetBitmap("table32x32"); } }

        public static System.Drawing.Bitmap Tree_View { get { return GetBitmap("Tree_View"); } }

        public static System.Drawing.Bitmap Undo { get { return GetBitmap("Undo"); } }
    }
}
