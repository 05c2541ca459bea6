using System.Drawing;
using System.Windows.Forms;

namespace DraveRio.RevitTools.QUAVOVEXDataGridView
{
    /// <summary>
    /// An image column whose cells act as buttons that can be disabled one by one.
    /// </summary>
    public class DataGridViewDisableImageColumn : DataGridViewImageColumn
    {
        public DataGridViewDisableImageColumn()
        {
            CellTemplate = new DataGridViewDisableImageCell();
        }
    }

    /// <summary>
    /// An image button cell. A disabled cell draws its image grayed; clicks still reach the grid,
    /// whose handler reads Enabled.
    /// </summary>
    public class DataGridViewDisableImageCell : DataGridViewImageCell
    {
        public bool Enabled { get; set; }

        public DataGridViewDisableImageCell()
        {
            Enabled = true;
        }

        // The grid clones the template for each row, so the state must go with the copy
        public override object Clone()
        {
            DataGridViewDisableImageCell cell = (DataGridViewDisableImageCell)base.Clone();
            cell.Enabled = Enabled;
            return cell;
        }

        // A cell with no value shows its column's image, as the column's Image property promises
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            System.ComponentModel.TypeConverter valueTypeConverter, System.ComponentModel.TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            object formatted = base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
            return formatted ?? (OwningColumn as DataGridViewImageColumn)?.Image;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates elementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            Image image = formattedValue as Image;
            if (Enabled || image == null)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                return;
            }
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);
            if ((paintParts & DataGridViewPaintParts.ContentForeground) != 0)
            {
                ControlPaint.DrawImageDisabled(graphics, image, cellBounds.X, cellBounds.Y + (cellBounds.Height - image.Height) / 2, cellStyle.BackColor);
            }
        }
    }
}
