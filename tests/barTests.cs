/*
 * Paints a testBar into a bitmap and checks, by pixel alpha and colour, where its caps, body,
 * centre piece and items land. It also checks that adding, replacing and removing items sets their
 * owner and size and causes a repaint, and that hidden items take no place in layout or drawing.
 */
using System;
using System.Drawing;
using dwmGlassBar;
using Xunit;

namespace dwmGlassBar.Tests
{
    public class barTests {
        [Fact]
        public void Bar_paints_caps_body_and_centre_piece_then_its_items() {
            testBar bar = new testBar();
            glassBarItem item = new glassBarItem();
            item.Icon = testBar.Solid(8, 8, Color.Red);
            glassBarItem main = new glassBarItem(GlassBarItemType.Main);
            bar.Items.Add(item);
            bar.Items.Add(main);

            using (Bitmap bmp = bar.PaintBar()) {
                int right = main.ClientRectangle.Right;
                // The bar is 70 high, so y 35 is its middle row; x 8 is near the left edge, where
                // the left cap is drawn from x 0.
                Assert.NotEqual(0, bmp.GetPixel(8, 35).A);
                Assert.NotEqual(0, bmp.GetPixel(32, 18).A);
                // The right cap is drawn from one pixel left of the last item's right edge, so
                // right + 8 must fall on it while right + 20 is expected past it and still clear.
                Assert.NotEqual(0, bmp.GetPixel(right + 8, 35).A);
                Assert.Equal(0, bmp.GetPixel(right + 20, 35).A);
                // Only the first item's icon is red, so a red pixel here shows the icon landed on
                // this point of the laid-out item.
                testBar.Near(Color.Red, bmp.GetPixel(32, 35));
                // Above the body only the centre piece lies under the Main item's band.
                Assert.True(bmp.GetPixel(main.ClientRectangle.X + 20, 12).A > ((Bitmap)bar.Renderer.MainStates).GetPixel(20, 3).A);
            }
        }

        [Fact]
        public void Items_are_added_sized_replaced_and_removed_with_a_repaint() {
            testBar bar = new testBar();
            glassBarItem a = new glassBarItem();
            glassBarItem b = new glassBarItem();

            int before = bar.Repaints;
            // Add returns the new item's index and, with no paint yet, already gives the item its
            // owner, its default 32 by 32 size and a repaint.
            Assert.Equal(0, bar.Items.Add(a));
            Assert.Same(bar, a.Owner);
            Assert.Equal(new Size(32, 32), a.ClientRectangle.Size);
            Assert.True(bar.Repaints > before);

            // Setting through the indexer takes the new item into the bar as Add does, giving it
            // the bar as owner.
            bar.Items[0] = b;
            Assert.Same(b, bar.Items[0]);
            Assert.Same(bar, b.Owner);
            bar.PaintBar().Dispose();

            before = bar.Repaints;
            bar.Items.Remove(b);
            Assert.Empty(bar.Items);
            Assert.True(bar.Repaints > before);

            // A null item is refused with an exception rather than stored.
            Assert.Throws<ArgumentNullException>(() => bar.Items.Add(null));
        }

        [Fact]
        public void Hidden_item_takes_no_room_and_is_not_drawn() {
            testBar bar = new testBar();
            glassBarItem a = new glassBarItem();
            glassBarItem hidden = new glassBarItem();
            glassBarItem c = new glassBarItem();
            hidden.Icon = testBar.Solid(32, 32, Color.Red);
            hidden.Visible = false;
            bar.Items.Add(a);
            bar.Items.Add(hidden);
            bar.Items.Add(c);

            using (Bitmap bmp = bar.PaintBar()) {
                // LayoutItems skips invisible items without advancing x, so c starts exactly where
                // a ends.
                Assert.Equal(a.ClientRectangle.Right, c.ClientRectangle.X);
                // LayoutItems never places a hidden item, so its rectangle keeps whatever location
                // it had; OnPaint skips it, so its red icon must not show at its centre.
                Assert.NotEqual(Color.Red.ToArgb(), bmp.GetPixel(hidden.ClientRectangle.X + 16, hidden.ClientRectangle.Y + 16).ToArgb());
            }
        }
    }
}
