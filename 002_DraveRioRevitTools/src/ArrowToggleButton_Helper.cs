using System.Drawing;
using System.Windows.Forms;

namespace DraveRio.RevitTools
{
    /// <summary>
    /// The expander headers of the settings dialogs: a radio button shown as a flat button, with
    /// an arrow drawn in its right padding that points down while its panel is expanded and right
    /// while it is collapsed.
    /// </summary>
    public static class ArrowToggleButton_Helper
    {
        public static void ArrowToggleButton_Init(RadioButton button)
        {
            // The dialog's Click handler toggles the panel, so the button never checks itself
            button.AutoCheck = false;
            button.Appearance = Appearance.Button;
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 0;
            button.FlatAppearance.CheckedBackColor = SystemColors.Control;
            button.TextAlign = ContentAlignment.MiddleLeft;
        }

        public static void ArrowToggleButton_Paint(object sender, PaintEventArgs e, bool expanded)
        {
            Control button = (Control)sender;
            int size = 8;
            int x = button.Width - button.Padding.Right + (button.Padding.Right - size) / 2;
            int y = (button.Height - size) / 2;
            Point[] arrow = expanded
                ? new[] { new Point(x, y + 2), new Point(x + size, y + 2), new Point(x + size / 2, y + size - 2) }
                : new[] { new Point(x + 2, y), new Point(x + size - 2, y + size / 2), new Point(x + 2, y + size) };
            using (SolidBrush brush = new SolidBrush(button.ForeColor))
            {
                e.Graphics.FillPolygon(brush, arrow);
            }
        }
    }
}
