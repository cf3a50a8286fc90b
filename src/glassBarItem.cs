/*
 * A clickable bar item that cross-fades its background between draw states. Setting CurrentState
 * records the previous state, picks a fade direction and starts a 35 ms System.Timers.Timer. Each
 * tick moves _alpha and invalidates the item, and Draw blends the old and new state frames by that
 * value until the timer stops itself. The item's size comes from the owner's renderer when Owner
 * is set and grows to fit the icon, so an owner with a renderer must be set before Draw runs.
 * Items whose text is "-" are separators and draw as a thin line.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

using System.Drawing.Imaging;

using System.Windows.Forms;

using System.Drawing.Drawing2D;



using System.Drawing.Text;

using System.Timers;



namespace dwmGlassBar
{
    [ToolboxItem(false)]
    [ToolboxBitmap(typeof(glassBarItem), "dwmGlassBar.Images.GTItem.png")]
    [TypeConverter(typeof(TypeConverter))]
    public class glassBarItem : Component {
        private glassBar _parent;

        private Image _icon;
        
        private Image _overlay;

        private DrawState _currectState;
        private DrawState _lastState;

        private float _alpha;
        private GlassBarItemType _type;

        public event EventHandler Click;

        public void FireClickEvent() { if (Click != null) { Click(this, EventArgs.Empty); } }

        public glassBarItem() : this(GlassBarItemType.Normal) { }

        private string _text = string.Empty;
        private string _oldtext = string.Empty;

        private Rectangle _clientrect = new Rectangle();
        private bool _visible = true;
        private bool _enabled = true;

        public glassBarItem(GlassBarItemType t){
            // The timer starts disabled, and because AutoReset defaults to true it keeps ticking
            // until OnAnimTicked turns it off; Elapsed is raised on a thread-pool thread.
            _animTimer = new System.Timers.Timer(35);
            _animTimer.Elapsed += new ElapsedEventHandler(_animTimer_Elapsed);

            _type = t;
        }

        void _animTimer_Elapsed(object sender, ElapsedEventArgs e) {
            OnAnimTicked(this, null);
        }

        public glassBarItem(GlassBarItemType t, Image overlay){
            _animTimer = new System.Timers.Timer(35);
            _animTimer.Elapsed += new ElapsedEventHandler(_animTimer_Elapsed);
            
            _overlay= overlay;

            _type = t;
        }
        
        private System.Timers.Timer _animTimer;

        private void OnAnimTicked(object sender, EventArgs e) {
            _endAnim = false;

            // Forward adds 0.25 per tick and reverse subtracts 0.2: from 0 forward the values are
            // 0.25, 0.5, 0.75, 1 and 1.25, and the last is clamped to 1, so the fade ends after
            // five ticks, about 175 ms.
            _alpha += _animReverse ? -0.2f : 0.25f;

            if (_alpha > 1 || _alpha < 0) {
                _endAnim = true;
                //stop the anim
                _alpha =  _animReverse ? 0f : 1;
            }
            // Each tick invalidates only this item's rectangle.
            AlertChanged(true);

            // Turning the timer off ends the fade, and the next Draw sees it off and paints only
            // the current state at full opacity.
            _animTimer.Enabled = !_endAnim;
        }

        private bool _animReverse;
        private bool _endAnim;

        [Browsable(false)]
        internal Point Location {
            get { return _clientrect.Location; }
            set { _clientrect.Location = value; }
        }

        [Browsable(false)]
        internal Size Size {
            get { return _clientrect.Size; }
        }

        [DefaultValue(null)]
        [Category("Appearance")]
        public Image Icon {
            get { return _icon; }
            set {
                _icon = value;

                if (_icon != null) {
                    // Only Main items grow taller, while every type grows wider to fit the icon;
                    // nothing here ever shrinks the item.
                    if (_type == GlassBarItemType.Main) {
                        if (_icon.Height > _clientrect.Height) {
                            _clientrect.Height = _icon.Height;
                        }
                    }

                    if (_icon.Width > _clientrect.Width) {
                        _clientrect.Width = _icon.Width;
                    }
                }
            }
        }

        [DefaultValue("")]
        [Category("Appearance")]
        public string Text {
            get { return _text; }
            set {
                if (_text != value) {
                    _text = value;
                    // Separator text fixes the width at 3, and other text re-runs the Icon setter
                    // only to re-grow the size; changing the text does not itself repaint.
                    if (IsSeparator) {
                        _clientrect.Width = 3;
                    } else {
                        Icon = Icon;//resize if needed
                    }
                    
                }
            }
        }

        [Browsable(false)]
        public Rectangle ClientRectangle { get { return _clientrect; } }

        [Browsable(false)]
        internal DrawState CurrentState {
            get { return _currectState; }
            set {
                if (_currectState != value) {

                    // The direction depends on the old state: from Normal it reverses only into
                    // Pushed, from Hot only into Normal, and from Pushed always; from any other
                    // state the previous direction is kept. _alpha is not reset, so a new fade
                    // continues from its current value.
                    switch (_currectState) {
                        case DrawState.Normal:
                            _animReverse = (value == DrawState.Pushed);
                            break;
                        case DrawState.Hot:
                            _animReverse = (value == DrawState.Normal);
                            break;
                        case DrawState.Pushed:
                            _animReverse = true;
                            break;
                    }

                    _lastState = _currectState;
                    _currectState = value;
                    _animTimer.Enabled = true;
                    AlertChanged();
                }
            }
        }

        [Browsable(false)]
        public GlassBarItemType Type { get { return _type; } }

        [DefaultValue(false)]
        [Category("Appearance")]
        public bool IsSeparator {
            get {
                return (_text == "-");
            }
            set {
                //draw a separator
                if (value) {
                    // Setting true saves the text, gives the item the separator text "-" and
                    // repaints the bar.
                    _oldtext = Text;
                    Text = "-";
                    AlertChanged(false);
                } else { 
                    // Restores the saved text; if true was set twice, the saved text is already
                    // "-" and the item stays a separator.
                    Text = _oldtext;
                }
            }
        }

        [Browsable(false)]
        public bool CanFocus { get { return !IsSeparator; } }

        [DefaultValue(true)]
        [Category("Appearance")]
        public bool Visible { // hide/show this item
            get {
                return _visible;
            }
            set {
                _visible = value;
            }
        }

        [DefaultValue(true)]
        [Category("Appearance")]
        public bool Enabled {
            get {
                return _enabled;
            }
            set {
                _enabled = value;
                // Enabling always lands on Normal, even from Hot, and starts a fade like any other
                // state change.
                CurrentState = (value ? DrawState.Normal : DrawState.Disabled);
            }
        }
        [DefaultValue(null)]
        [Category("Toolbar")]
        public glassBar Owner {
            get { return _parent; }
            set {
                _parent = value;
                if (_parent == null) {
                    return;
                }

                // The owner must already have a renderer, and the size is reset from its strip
                // image; a null owner only detaches the item.
                _clientrect.Size = _parent.Renderer.GetItemBackgroundSize(_type);

                // Only the width is re-grown here; unlike the Icon setter, a Main item's height is
                // not raised to the icon's height.
                if (_icon != null) {
                    // check if the icon is wider than the item
                    if (_icon.Width > _clientrect.Width) {
                        _clientrect.Width = _icon.Width;
                    }
                }
            }
        }

        
        /// <summary>
        /// returns the old state value from 0 to 1 where:
        /// 1 = opacity 100% (full old state)
        /// 0 = opacity   0% (full new state)
        /// </summary>
        /// <returns></returns>
        private float GetOldAlpha() {
            //correct alpha
            if (_alpha > 1) {
                _alpha = 1;
            }
            if (_alpha < 0) {
                _alpha = 0;
            }

            // Example: forward at _alpha 0.75 returns 0.25 for the old frame, while reverse at 0.8
            // returns 0.8.
            if (_animReverse) {
                return _alpha;
            } else {
                return 1 - _alpha;
            }
        }

        public void Draw(Graphics graphics) {
            // Throws when no owner is set.
            GlassBarRenderer renderer = _parent.Renderer;
            if (IsSeparator) {
                renderer.DrawItemSeparator(graphics, _clientrect);
                return;
            }

            float alpha = 1f;
            //draw back states first
            if (_animTimer.Enabled) {
                float oldalpha = GetOldAlpha();

                // The new frame gets the complement, so the two opacities always sum to 1.
                alpha = Math.Abs(1 - oldalpha);

                renderer.DrawItemBackground(graphics, Type, _lastState, oldalpha, _clientrect);
            }

            // Without a running fade, alpha stays 1 and only the current frame is drawn.
            renderer.DrawItemBackground(graphics, Type, _currectState, alpha, _clientrect);
           

            if (_icon != null) {
                // Centres the icon on the rectangle: a 32-wide icon in a 40-wide item starts 4
                // pixels in.
                Point p = new Point(ClientRectangle.X - ((_icon.Size.Width - ClientRectangle.Width) / 2),
                    ClientRectangle.Y - ((_icon.Size.Height - ClientRectangle.Height) / 2));
                // Drawn at full opacity, and greyscaled when the state has the Disabled flag.
                renderer.DrawImage(graphics, _icon, _currectState,  new Rectangle(p, _icon.Size));
            }


            if (_overlay != null) {
                // The overlay shows only in Hot or Pushed and fades in with the new state's alpha.
                if (_currectState == DrawState.Hot || _currectState == DrawState.Pushed) {
                    Point p = new Point(ClientRectangle.X - ((_overlay.Size.Width - ClientRectangle.Width) / 2),
                        ClientRectangle.Y - ((_overlay.Size.Height - ClientRectangle.Height) / 2));
            
                    renderer.DrawImage(graphics, _overlay, _currectState, alpha, new Rectangle(p, _overlay.Size));
                }
            }
        }

        protected void AlertChanged() {
            AlertChanged(true);
        }

        /// <summary>
        /// True invalidates just this item's rectangle, and false invalidates the whole bar.
        /// </summary>
        protected void AlertChanged(bool onlyThis) {
            if (_parent != null) {
                if (onlyThis) {
                    _parent.Invalidate(_clientrect);// just redraw the region
                } else {
                    _parent.Invalidate();
                }
            }
        }
    }
}
