using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Reads what a control painted.
/// </summary>
static class Pixels {
    public static Bitmap Render(Control c) {
        Bitmap bmp = new Bitmap(c.Width, c.Height);
        c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
        return bmp;
    }

    /// <summary>
    /// Whether a pixel within one of (x, y) has the colour.
    /// </summary>
    public static bool Near(Bitmap bmp, int x, int y, Color color) {
        for (int dx = -1; dx <= 1; dx++)
            for (int dy = -1; dy <= 1; dy++)
                if (bmp.GetPixel(x + dx, y + dy).ToArgb() == color.ToArgb()) return true;
        return false;
    }

    /// <summary>
    /// The centre of the place where text stands as the control draws it, in its Font and
    /// ForeColor on its BackColor, or null where it does not stand.
    /// </summary>
    public static Point? Find(Bitmap bmp, Control c, string text) {
        Size size;
        using (Graphics g = Graphics.FromImage(bmp)) size = g.MeasureString(text, c.Font).ToSize();
        using (Bitmap t = new Bitmap(size.Width + 1, size.Height + 1)) {
            using (Graphics g = Graphics.FromImage(t)) {
                g.Clear(c.BackColor);
                using (Brush b = new SolidBrush(c.ForeColor)) g.DrawString(text, c.Font, b, 0, 0);
            }
            // The ink's bounds: the template is compared on those alone.
            Rectangle ink = Rectangle.Empty;
            for (int x = 0; x < t.Width; x++)
                for (int y = 0; y < t.Height; y++)
                    if (t.GetPixel(x, y).ToArgb() != c.BackColor.ToArgb())
                        ink = ink.IsEmpty ? new Rectangle(x, y, 1, 1) : Rectangle.Union(ink, new Rectangle(x, y, 1, 1));
            for (int ox = 0; ox + ink.Width <= bmp.Width; ox++)
                for (int oy = 0; oy + ink.Height <= bmp.Height; oy++)
                    if (Matches(bmp, t, ink, ox, oy)) return new Point(ox + ink.Width / 2, oy + ink.Height / 2);
        }
        return null;
    }

    static bool Matches(Bitmap bmp, Bitmap t, Rectangle ink, int ox, int oy) {
        for (int x = 0; x < ink.Width; x++)
            for (int y = 0; y < ink.Height; y++)
                if (bmp.GetPixel(ox + x, oy + y) != t.GetPixel(ink.X + x, ink.Y + y)) return false;
        return true;
    }
}
