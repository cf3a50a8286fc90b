/*
 * Paints a testBar holding a separator or a Main item to check two renderer settings: the width
 * and place of the separator's line, and the image drawn as the centre piece.
 */
using System.Drawing;
using dwmGlassBar;
using Xunit;

namespace dwmGlassBar.Tests
{
    public class rendererTests {
        [Fact]
        public void SeparatorWidth_repaints_and_sets_the_width_of_the_line_in_the_middle() {
            testBar bar = new testBar();
            glassBarItem separator = new glassBarItem();
            separator.Text = "-";
            bar.Items.Add(separator);

            int before = bar.Repaints;
            bar.Renderer.SeparatorWidth = 4;
            Assert.True(bar.Repaints > before);

            using (Bitmap bmp = bar.PaintBar()) {
                Rectangle r = separator.ClientRectangle;
                int y = r.Y + r.Height / 2;
                // The pixel at X + 1 is taken as the body colour; every pixel on the middle row
                // that differs from it counts as line.
                Color body = bmp.GetPixel(r.X + 1, y);
                int line = 0, first = -1;
                for (int x = r.X; x < r.Right; x++) {
                    // line++ == 0 is true only for the first differing pixel, so first records
                    // where the line begins.
                    if (bmp.GetPixel(x, y) != body && line++ == 0) {
                        first = x;
                    }
                }
                Assert.Equal(4, line);
                // The line begins at the item's middle, for example X + 16 for a 32 wide item.
                Assert.Equal(r.X + r.Width / 2, first);
            }
        }

        [Fact]
        public void MainImage_is_the_centre_piece_under_a_Main_item() {
            testBar bar = new testBar();
            glassBarItem main = new glassBarItem(GlassBarItemType.Main);
            bar.Items.Add(main);
            bar.Renderer.MainImage = testBar.Solid(40, 51, Color.Red);

            using (Bitmap bmp = bar.PaintBar()) {
                // The centre piece is drawn before the item, so the red must show through the
                // item's band at this point.
                Color c = bmp.GetPixel(main.ClientRectangle.X + 20, main.ClientRectangle.Y + 3);
                Assert.True(c.R - c.G > 100, "centre piece: " + c);
            }
        }
    }
}
