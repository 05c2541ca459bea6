/*
 * Turns the body of a Revit schedule view into JSON-like text, with one keyed object per body row
 * that pairs each column heading with that row's cell text. StreamSchedule reads the field order
 * and table data, keeps the fields that are not hidden, and builds the text in a StringBuilder.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using DraveRio.RevitTools.Objects;
using System.Text;
using System.Linq;
using ScheduleField = DraveRio.RevitTools.Objects.ScheduleField;

namespace DraveRio.RevitTools

{
    class ScheduleExporter

    {
        private readonly ViewSchedule theSchedule;
        public const string quote = "\"";
        public const string objectStart = "{"; //OPEN CURLY BRACKET
        public const string objectEnd = "}"; //CLOSE CURLY BRACKET
        public const string objectSeparator = ",";
        public const string indent1 = "  ";
        public const string indent2 = "    ";

        static public char[] separators = {'\x0009'}; //Tabuleringskommand, tab

        internal string StreamSchedule(ViewSchedule vs)

        {

            // Order in which the schedule definition lists its fields; each id is resolved to a
            // field below.
            IList<ScheduleFieldId> _fieldIds = vs.Definition.GetFieldOrder();

            TableSectionData data = vs.GetTableData().GetSectionData(SectionType.Body);
            int nRows = data.NumberOfRows;
            int nColumns = data.NumberOfColumns;


            // Fields marked hidden are dropped, and the remaining list is indexed by column number
            // j to find each heading.
            var wantedFields = _fieldIds.Select(fieldid => new

           ScheduleField(vs.Definition.GetField(fieldid)))

             .Where(x => !x.InternalScheduleField.IsHidden).ToList();

            StringBuilder builder = new StringBuilder();
            builder.Append(objectStart);

            // fRow and fColumn are the body section's first row and column; fColumn picks the cell
            // used as each row's key.
            int fRow = data.FirstRowNumber, fColumn = data.FirstColumnNumber;
            bool showHeaders = vs.Definition.ShowHeaders;
            // Shown column headings take the first body row, which is not a record
            for (int i = showHeaders ? fRow + 1 : fRow; i < nRows; i++)
            {
                string itemNumber = vs.GetCellText(SectionType.Body, i, fColumn);
                // An empty key cell falls back to the row index, so a blank first cell in row 4
                // gives the key 4.
                if (String.IsNullOrEmpty(itemNumber)) { itemNumber = i.ToString(); }
                builder.Append(indent1 + Quoted(itemNumber) + ":" + "\n");
                builder.Append(indent1 + objectStart + "\n");
                for (int j = 0; j < nColumns; j++)
                {

                    string heading = wantedFields[j].InternalScheduleField.ColumnHeading;
                    string item = vs.GetCellText(SectionType.Body, i, j);
                    
                    // Members are comma-separated: with 3 columns, j = 0 and j = 1 end in a comma
                    // and j = 2 does not.
                    if (j < nColumns - 1)
                    {
                        //Not last
                        builder.Append(indent2 + Quoted(heading) + " : " + Quoted(item) + "," + "\n");
                    }
                    if (j == (nColumns - 1))
                    {
                        //Last
                        builder.Append(indent2 + Quoted(heading) + " : " + Quoted(item) + "\n");
                    }
                }
                // Row objects follow the same rule, and only the row at index nRows - 1 closes
                // without a comma.
                if (i < (nRows - 1))
                {
                    //Not last
                    builder.Append(indent1 + objectEnd + objectSeparator + "\n");
                } 
                if (i == (nRows - 1))
                {
                    //Last
                    builder.Append(indent1 + objectEnd + "\n");
                }
            }
            builder.Append(objectEnd);
            return builder.ToString();
        }

    public ScheduleExporter(ViewSchedule input) 
        {
            // Pointer to identify what it is that we will work with
            theSchedule = input;
        }
        /// <summary>
        /// Used for every key, heading and cell value, so all escaping and quoting is decided by
        /// Utilities.EscapeString.
        /// </summary>
        public static string Quoted(string value)
        {
        return Utilities.EscapeString(value);
        }
    }
}
