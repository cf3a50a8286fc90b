/*
 * Drives a testBar through hover, press, release and leave at item centres and checks the states
 * and Click counts that glassBar's mouse handlers produce. A click needs press and release on the
 * same item. A disabled item and a separator never become the target of ItemAt.
 */
using dwmGlassBar;
using Xunit;

namespace dwmGlassBar.Tests
{
    public class pointerTests {
        [Fact]
        public void Hover_press_and_release_click_the_item_and_leaving_resets_it() {
            testBar bar = new testBar();
            glassBarItem a = new glassBarItem();
            glassBarItem b = new glassBarItem();
            bar.Items.Add(a);
            bar.Items.Add(b);
            int clicks = 0;
            a.Click += delegate { clicks++; };

            bar.Hover(a);
            Assert.Equal(DrawState.Hot, a.CurrentState);
            Assert.Equal(DrawState.Normal, b.CurrentState);
            bar.Press(a);
            Assert.Equal(DrawState.Pushed, a.CurrentState);
            // OnMouseUp sets the released item Hot and fires Click because it is also the item
            // that was pressed.
            bar.Release(a);
            Assert.Equal(DrawState.Hot, a.CurrentState);
            Assert.Equal(1, clicks);

            bar.Hover(b);
            // SetStates resets every other enabled item, so moving onto b returns a to Normal.
            Assert.Equal(DrawState.Normal, a.CurrentState);
            Assert.Equal(DrawState.Hot, b.CurrentState);
            // OnMouseLeave clears the pressed item and sets every enabled item Normal.
            bar.LeavePointer();
            Assert.Equal(DrawState.Normal, b.CurrentState);
        }

        [Fact]
        public void Release_over_another_item_clicks_neither() {
            testBar bar = new testBar();
            glassBarItem a = new glassBarItem();
            glassBarItem b = new glassBarItem();
            bar.Items.Add(a);
            bar.Items.Add(b);
            int clicks = 0;
            a.Click += delegate { clicks++; };
            b.Click += delegate { clicks++; };

            bar.Press(a);
            // ItemAt gives b, which is not the pressed a, so no Click fires; SetStates makes b Hot
            // and a Normal.
            bar.Release(b);
            Assert.Equal(0, clicks);
            Assert.Equal(DrawState.Normal, a.CurrentState);
            Assert.Equal(DrawState.Hot, b.CurrentState);
        }

        [Fact]
        public void Disabled_and_separator_items_neither_light_up_nor_click() {
            testBar bar = new testBar();
            glassBarItem disabled = new glassBarItem();
            glassBarItem separator = new glassBarItem();
            separator.Text = "-";
            bar.Items.Add(disabled);
            bar.Items.Add(separator);
            disabled.Enabled = false;
            int clicks = 0;
            disabled.Click += delegate { clicks++; };
            separator.Click += delegate { clicks++; };

            foreach (glassBarItem item in new[] { disabled, separator }) {
                bar.Press(item);
                bar.Release(item);
            }
            Assert.Equal(0, clicks);
            // SetStates skips disabled items, so this one keeps Disabled; the separator staying
            // Normal shows ItemAt found no item under the pointer over it.
            Assert.Equal(DrawState.Disabled, disabled.CurrentState);
            Assert.Equal(DrawState.Normal, separator.CurrentState);
        }
    }
}
