using System.Drawing;
using System.Windows.Forms;

namespace DraveRio.RevitTools
{
    /// <summary>
    /// Radio buttons used as the headers of expanding sections: the arrow in the button's right
    /// padding points down when the section is open and right when it is closed.
    /// </summary>
    public static class ArrowToggleButton_Helper
    {
        public static void ArrowToggleButton_Init(RadioButton button)
        {
            // A header is not one of a group of choices: clicking it only toggles its section
            button.AutoCheck = false;
            button.Cursor = Cursors.Hand;
            // The form's Click handler toggles the section first; then the arrow is drawn anew
            button.Click += (sender, e) => button.Invalidate();
        }

        public static void ArrowToggleButton_Paint(object sender, PaintEventArgs e, bool expanded)
        {
            Control button = (Control)sender;
            int size = 8;
            int x = button.Width - button.Padding.Right + (button.Padding.Right - size) / 2;
            int y = (button.Height - size) / 2;
            Point[] arrow = expanded
                ? new[] { new Point(x, y + 2), new Point(x + size, y + 2), new Point(x + size / 2, y + size - 1) }
                : new[] { new Point(x + 2, y), new Point(x + size - 1, y + size / 2), new Point(x + 2, y + size) };
            e.Graphics.FillPolygon(Brushes.Black, arrow);
        }
    }
}
