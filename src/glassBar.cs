using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace dwmGlassBar
{
    /// <summary>
    /// The glass tool bar: paints its end caps, its body under the items and a centre piece under
    /// each Main item, then the items, and turns the pointer into the items' states and clicks.
    /// </summary>
    public class glassBar : Control {
        private GlassBarRenderer _renderer;
        private glassBarItemCollection _items;
        private glassBarItem _pressedItem;

        public glassBar() {
            DoubleBuffered = true;
            ResizeRedraw = true;

            _renderer = new GlassBarRenderer(this);
            _items = new glassBarItemCollection(this);
        }

        [Browsable(false)]
        public GlassBarRenderer Renderer { get { return _renderer; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public glassBarItemCollection Items { get { return _items; } }

        /// <summary>
        /// Places the visible items in a row after the left cap, each centred on the bar's height,
        /// and returns where the row ends.
        /// </summary>
        private int LayoutItems() {
            int x = _renderer.MeasureBarPart(BarPart.Left).Width;
            foreach (glassBarItem item in _items) {
                if (item.Visible) {
                    item.Location = new Point(x, (Height - item.Size.Height) / 2);
                    x += item.Size.Width;
                }
            }
            return x;
        }

        private Rectangle PartBounds(BarPart part, int x, int width) {
            Size size = _renderer.MeasureBarPart(part);
            return new Rectangle(x, (Height - size.Height) / 2, width, size.Height);
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            int left = _renderer.MeasureBarPart(BarPart.Left).Width;
            int right = LayoutItems();

            _renderer.DrawBarPart(g, PartBounds(BarPart.Left, 0, left), BarPart.Left);
            _renderer.DrawBarPart(g, PartBounds(BarPart.Thumb, left, right - left), BarPart.Thumb);
            // The renderer centres the right cap's half circle one pixel past its bounds' left
            // edge, so the cap starts a pixel early to meet the body.
            _renderer.DrawBarPart(g, PartBounds(BarPart.Right, right - 1, _renderer.MeasureBarPart(BarPart.Right).Width), BarPart.Right);

            Size center = _renderer.MeasureBarPart(BarPart.Center);
            foreach (glassBarItem item in _items) {
                if (item.Visible && item.Type == GlassBarItemType.Main) {
                    Rectangle r = item.ClientRectangle;
                    _renderer.DrawBarPart(g, PartBounds(BarPart.Center, r.X + (r.Width - center.Width) / 2, center.Width), BarPart.Center);
                }
            }

            foreach (glassBarItem item in _items) {
                if (item.Visible) {
                    item.Draw(g);
                }
            }
        }

        private glassBarItem ItemAt(Point p) {
            LayoutItems();
            foreach (glassBarItem item in _items) {
                if (item.Visible && item.Enabled && item.CanFocus && item.ClientRectangle.Contains(p)) {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Gives the item under the pointer the state and every other enabled item Normal.
        /// </summary>
        private void SetStates(glassBarItem active, DrawState state) {
            foreach (glassBarItem item in _items) {
                if (item.Enabled) {
                    item.CurrentState = (item == active) ? state : DrawState.Normal;
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);
            glassBarItem item = ItemAt(e.Location);
            SetStates(item, (item != null && item == _pressedItem) ? DrawState.Pushed : DrawState.Hot);
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left) {
                _pressedItem = ItemAt(e.Location);
                SetStates(_pressedItem, DrawState.Pushed);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left) {
                glassBarItem item = ItemAt(e.Location);
                glassBarItem pressed = _pressedItem;
                _pressedItem = null;
                SetStates(item, DrawState.Hot);
                if (item != null && item == pressed) {
                    item.FireClickEvent();
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e) {
            base.OnMouseLeave(e);
            _pressedItem = null;
            SetStates(null, DrawState.Normal);
        }
    }
}
