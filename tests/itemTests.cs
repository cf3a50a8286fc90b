/*
 * Draws single items, alone or inside a testBar, and checks their pixels against the renderer's
 * strip images. The tests cover the icon centred in the band, one strip band per state, a fade
 * that ends, sizes driven by the icon, the separator text, the greyscale disabled icon and the
 * Main overlay. Each state change is followed by Settle, so the cross-fade has finished before
 * pixels are read.
 */
using System.Drawing;
using System.Drawing.Imaging;
using dwmGlassBar;
using Xunit;

namespace dwmGlassBar.Tests
{
    public class itemTests {
        [Fact]
        public void Item_draws_its_band_with_the_icon_centred() {
            testBar bar = new testBar();
            glassBarItem item = new glassBarItem();
            item.Icon = testBar.Solid(8, 8, Color.Red);
            bar.Items.Add(item);

            // Nothing paints the bar here, so the coordinates below treat the item's corner as the
            // bitmap's corner.
            using (Bitmap bmp = testBar.DrawAlone(item)) {
                // An 8 by 8 icon centred in a 32 wide item starts at (32 - 8) / 2 = 12 and ends at
                // 19, so these are its first and last pixels.
                testBar.Near(Color.Red, bmp.GetPixel(12, 12));
                testBar.Near(Color.Red, bmp.GetPixel(19, 19));
                // Pixel 11 lies just outside the icon and must show the Normal band, which starts
                // at row 0 of the strip.
                testBar.Near(((Bitmap)bar.Renderer.NormalStates).GetPixel(0, 0), bmp.GetPixel(11, 11));
            }
        }

        [Fact]
        public void Each_state_draws_its_own_band_of_the_strip() {
            testBar bar = new testBar();
            glassBarItem item = new glassBarItem();
            bar.Items.Add(item);

            // In this order each assignment differs from the state before it: Normal to Hot, Hot
            // to Pushed, Pushed to Normal, Normal to Disabled.
            foreach (DrawState state in new[] { DrawState.Hot, DrawState.Pushed, DrawState.Normal, DrawState.Disabled }) {
                item.CurrentState = state;
                testBar.Settle();
                using (Bitmap bmp = testBar.DrawAlone(item)) {
                    // Each band is 32 rows high, so state s is read at strip row 32 * s: Hot at
                    // 32, Pushed at 64, Disabled at 96.
                    testBar.Near(((Bitmap)bar.Renderer.NormalStates).GetPixel(0, 32 * (int)state), bmp.GetPixel(5, 5));
                }
            }
        }

        [Fact]
        public void A_state_change_fades_over_several_ticks_then_the_timer_stops() {
            testBar bar = new testBar();
            glassBarItem item = new glassBarItem();
            bar.Items.Add(item);

            int before = bar.Repaints;
            item.CurrentState = DrawState.Hot;
            testBar.Settle();
            int faded = bar.Repaints;
            // The fade is expected to repaint the bar on at least five ticks.
            Assert.True(faded - before >= 5, "repaints while fading: " + (faded - before));
            // A second wait must add no repaints, which shows the fade's timer has stopped.
            testBar.Settle();
            Assert.Equal(faded, bar.Repaints);
        }

        [Fact]
        public void Icon_widens_any_item_but_heightens_only_a_Main_item() {
            testBar bar = new testBar();
            glassBarItem normal = new glassBarItem();
            glassBarItem main = new glassBarItem(GlassBarItemType.Main);
            bar.Items.Add(normal);
            bar.Items.Add(main);

            normal.Icon = testBar.Solid(40, 40, Color.Red);
            main.Icon = testBar.Solid(48, 60, Color.Red);
            // The 40 wide icon widens the normal item, but its height stays 32, while the Main
            // item takes both sides of its 48 by 60 icon.
            Assert.Equal(new Size(40, 32), normal.ClientRectangle.Size);
            Assert.Equal(new Size(48, 60), main.ClientRectangle.Size);
        }

        [Fact]
        public void IsSeparator_gives_the_item_the_separator_text_and_false_restores_it() {
            glassBarItem item = new glassBarItem();
            item.Text = "Copy";
            item.IsSeparator = true;
            Assert.True(item.IsSeparator);
            Assert.Equal("-", item.Text);
            // Turning the flag off gives back the text that was set before it was turned on.
            item.IsSeparator = false;
            Assert.Equal("Copy", item.Text);
        }

        [Fact]
        public void Disabled_icon_is_drawn_through_the_greyscale_matrix() {
            testBar bar = new testBar();
            glassBarItem item = new glassBarItem();
            item.Icon = testBar.Solid(32, 32, Color.Red);
            bar.Items.Add(item);
            item.Enabled = false;
            testBar.Settle();

            using (Bitmap bmp = testBar.DrawAlone(item)) {
                Color grey = bmp.GetPixel(16, 16);
                // A grey pixel has equal red, green and blue, within Near's tolerance of 3; alpha
                // below half is expected as well.
                testBar.Near(Color.FromArgb(grey.A, grey.R, grey.R, grey.R), grey);
                Assert.True(grey.A < 128);
            }

            // A new ColorMatrix is the identity, so with it the disabled icon keeps its red.
            bar.Renderer.GreyscaleColorMatrix = new ColorMatrix();
            using (Bitmap bmp = testBar.DrawAlone(item)) {
                testBar.Near(Color.Red, bmp.GetPixel(16, 16));
            }
        }

        [Fact]
        public void Overlay_shows_only_while_Hot_or_Pushed() {
            testBar bar = new testBar();
            glassBarItem main = new glassBarItem(GlassBarItemType.Main, testBar.Solid(10, 10, Color.Red));
            bar.Items.Add(main);

            using (Bitmap bmp = testBar.DrawAlone(main)) {
                // The overlay is the only red image, so red at this point shows whether it is
                // drawn; in the Normal state it must not be.
                Assert.NotEqual(Color.Red.ToArgb(), bmp.GetPixel(20, 25).ToArgb());
            }
            // Pushed is set directly on the item here, not through the bar's pointer handlers.
            main.CurrentState = DrawState.Pushed;
            testBar.Settle();
            using (Bitmap bmp = testBar.DrawAlone(main)) {
                testBar.Near(Color.Red, bmp.GetPixel(20, 25));
            }
        }
    }
}
