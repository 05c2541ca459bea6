/*
 * Plain data holders with public get and set properties and no behaviour of their own: a pair of
 * metadata strings, a three-string code record, and a set of five boolean flags.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows.Forms;

namespace DraveRio.RevitTools.Objects

{
    public class QUAVOVEXMeta

    {
        public string Server_timestamp { get; set; }

        public string Classification_system_name { get; set; }
    }
}

namespace DraveRio.RevitTools.Objects

{
    /// <summary>
    /// Each record holds its own code and a parent code as strings; nothing here checks that the
    /// parent exists.
    /// </summary>
    public class QUAVOVEXComponentsHierarchical

    {
        public string Classificationcode { get; set; }

        public string Headline { get; set; }

        public string Parentclassificationcode { get; set; }
    }
}

namespace DraveRio.RevitTools.Objects

{
    public class QUAVOVEXOverwriteobj

    {
        public bool Keynote { get; set; }

        public bool BIM7AA { get; set; }

        public bool BIMTypeCode { get; set; }

        public bool CCS { get; set; }

        public bool CCI { get; set; }
    }
}
