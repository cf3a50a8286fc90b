/*
 * Test helpers around a glassBar subclass: painting into a 32-bit ARGB bitmap, mouse events at an
 * item's centre, solid images, drawing a lone item, a fixed wait and a colour check with
 * tolerance. Tests in the assembly run one at a time.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using dwmGlassBar;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace dwmGlassBar.Tests
{
    /// <summary>
    /// A real glassBar with a handle, painted into a bitmap and driven through its own paint and
    /// mouse handlers; Repaints counts its invalidations.
    /// </summary>
    class testBar : glassBar {
        public int Repaints;

        public testBar() {
            // Same size as the example form's client area; a 70 high bar puts its middle row at y
            // 35.
            Size = new Size(300, 70);
            CreateControl();
            // Interlocked keeps the count exact even if invalidations arrive from more than one
            // thread.
            Invalidated += delegate { Interlocked.Increment(ref Repaints); };
        }

        public Bitmap PaintBar() {
            Bitmap bmp = new Bitmap(Width, Height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(bmp)) {
                // Calling OnPaint directly also runs LayoutItems, so every visible item has its
                // place after this.
                OnPaint(new PaintEventArgs(g, ClientRectangle));
            }
            return bmp;
        }

        public void Hover(glassBarItem item) { OnMouseMove(At(item, MouseButtons.None)); }
        public void Press(glassBarItem item) { OnMouseDown(At(item, MouseButtons.Left)); }
        public void Release(glassBarItem item) { OnMouseUp(At(item, MouseButtons.Left)); }
        public void LeavePointer() { OnMouseLeave(System.EventArgs.Empty); }

        MouseEventArgs At(glassBarItem item, MouseButtons button) {
            // Painting first lays out the items, so the rectangle read next is the item's real
            // place on the bar.
            PaintBar().Dispose();
            Rectangle r = item.ClientRectangle;
            // One click at the item's centre, with no wheel delta.
            return new MouseEventArgs(button, 1, r.X + r.Width / 2, r.Y + r.Height / 2, 0);
        }

        public static Bitmap Solid(int width, int height, Color color) {
            Bitmap bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(bmp)) {
                g.Clear(color);
            }
            return bmp;
        }

        /// <summary>Draws the item alone on a clear bitmap, as its owner would.</summary>
        public static Bitmap DrawAlone(glassBarItem item) {
            Rectangle r = item.ClientRectangle;
            // Sized to the item's right and bottom edges so the item fits when drawn at its own
            // location.
            Bitmap bmp = new Bitmap(r.Right, r.Bottom, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(bmp)) {
                item.Draw(g);
            }
            return bmp;
        }

        /// <summary>Waits out an item's cross-fade (five 35 ms ticks at the most).</summary>
        public static void Settle() { Thread.Sleep(400); }

        public static void Near(Color expected, Color actual) {
            // Every channel, alpha included, may differ by at most 3.
            Assert.True(System.Math.Abs(expected.A - actual.A) <= 3 && System.Math.Abs(expected.R - actual.R) <= 3
                && System.Math.Abs(expected.G - actual.G) <= 3 && System.Math.Abs(expected.B - actual.B) <= 3,
                "expected " + expected + ", got " + actual);
        }
    }
}
