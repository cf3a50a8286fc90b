/*
 * Paints every visual piece of the glass bar with GDI+. It draws the background parts (a centre
 * image, rounded left and right caps and a stretched thumb strip), item backgrounds, separators
 * and icons. Item backgrounds come from embedded PNG strips holding four stacked state frames.
 * These are loaded once in the constructor and looked up by item type. Colour matrices passed
 * through ImageAttributes give fades by scaling alpha and give the disabled greyscale look. Each
 * drawing method uses the caller's Graphics and disposes the brushes and pens it makes, while a
 * SeparatorWidth change repaints the owning bar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;


namespace dwmGlassBar
{
    public class GlassBarRenderer : Component {
        /// <summary>
        /// Owning control, invalidated by AlertChanged; when it is null, property changes repaint
        /// nothing.
        /// </summary>
        private glassBar _glassBar;
        private int _seperatorWidth = 1;
        private Image _mainImg;
        private Image _mainStates;

        private Image _normalStates;

        private Image _backItem;

        /// <summary>
        /// Used by DrawImage for any state carrying the Disabled flag.
        /// </summary>
        private ColorMatrix _mGreyscale;

        /// <summary>
        /// Only Normal and Main are keys, so a lookup with any other GlassBarItemType throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<GlassBarItemType, Image> _imageForType;

        /// <summary>
        /// The dark pair forms the inner stroke gradient and the thumb's inner lines, and the light
        /// pair forms the outer ones; alpha comes first in FromArgb, so all five colours are
        /// translucent.
        /// </summary>
        protected Color _topDarkColor = Color.FromArgb(132, 97, 98, 104);
        protected Color _btmDarkColor = Color.FromArgb(102, 121, 116, 128);
        protected Color _topLiteColor = Color.FromArgb(66, 217, 213, 226);
        protected Color _btmLiteColor = Color.FromArgb(85, 226, 223, 230);
        protected Color _fillColor = Color.FromArgb(65, 219, 231, 239);

        public GlassBarRenderer(glassBar owner) {
            _glassBar = owner;

            // Each output colour channel becomes 0.299R + 0.587G + 0.114B, the standard luma
            // weights, so pixels turn grey, and alpha is cut to 30% so the image also looks faded.
            _mGreyscale = new ColorMatrix(
                new float[][]
                  {
                     new float[] { 0.299f, 0.299f, 0.299f, 0, 0 },
                     new float[] {0.587f, 0.587f, 0.587f, 0, 0},
                     new float[] {0.114f, 0.114f, 0.114f, 0, 0},
                     new float[] {     0,      0,      0, 0.3f, 0},
                     new float[] {     0,      0,      0, 0, 1}
                  });

            // Images load in the constructor, so the type dictionary exists before any item asks
            // its owner for a background size.
            LoadImages();

        }

        void LoadImages() {
             MainImage = GetImage("Main.png");
             MainStates = GetImage("MainItem.png");
             NormalStates = GetImage("Item.png");
             _backItem = GetImage("ItemBack.png");
           
            // The dictionary captures the images as they are now, so assigning NormalStates or
            // MainStates later does not change what item backgrounds draw or measure.
            this._imageForType = new Dictionary<GlassBarItemType, Image> {
                { GlassBarItemType.Normal, NormalStates },
                { GlassBarItemType.Main, MainStates }
            };
        }


        //methods

        internal static Image GetImage(string name) {
            // Resources are found by their full manifest name, so an image must be embedded under
            // dwmGlassBar.Images with this exact file name; a missing one yields null.
            Assembly asm = typeof(glassBar).Assembly;

            Stream s = asm.GetManifestResourceStream("dwmGlassBar.Images." + name);
            if (s != null) {
                // The stream stays open, as GDI+ needs it for the lifetime of an Image created
                // from it.
                return Image.FromStream(s);
            }
            return null;
        }



        public Size GetItemBackgroundSize(GlassBarItemType Type) {
            // Strips hold four frames stacked vertically, so a 40x132 image yields a 40x33 item
            // size; a null strip from a missing resource throws here.
            Image bi = _imageForType[Type];
            return new Size(bi.Width, bi.Height / 4);
        }

        public Image MainImage { get { return _mainImg; } set { _mainImg = value; } }
        public Image MainStates { get { return _mainStates; } set { _mainStates = value; } }
        public Image NormalStates { get { return _normalStates; } set { _normalStates = value; } }

        [Browsable(false)]
        public ColorMatrix GreyscaleColorMatrix { get { return _mGreyscale; } set { _mGreyscale = value; } }

        public virtual void DrawItemSeparator(Graphics graphics, Rectangle bounds) {
            // Insets 2 pixels at the top and 4 at the bottom, then centres: bounds X=10, Y=0,
            // 20x33 become a line at X=20, Y=2, 1 wide and 27 high.
            bounds.Y += 2;
            bounds.Height -= 6;
            // Moves to the middle of the item first, then gives the line its width.
            bounds.X += bounds.Width / 2;
            bounds.Width = SeparatorWidth;

            using (Brush strokeBrush = CreateBarStrokeBrush(bounds.Size)) {
                graphics.FillRectangle(strokeBrush, bounds);
            }
        }

        public virtual void DrawItemBackground(Graphics graphics, GlassBarItemType type, DrawState state, float opacity, Rectangle bounds) {
            // Throws for a type not in the dictionary; a null strip just skips drawing.
            Image backitem = _imageForType[type];

            if (backitem != null) {
                using (ImageAttributes atr = new ImageAttributes()) {
                    ColorMatrix mCurrent = new ColorMatrix();
                    mCurrent.Matrix00 = 1f;
                    mCurrent.Matrix11 = 1f;
                    mCurrent.Matrix22 = 1f;
                    // Matrix33 scales alpha, so opacity 0.5 halves every pixel's alpha while the
                    // colours pass unchanged.
                    mCurrent.Matrix33 = opacity;
                    mCurrent.Matrix44 = 1f;

                    atr.SetColorMatrix(mCurrent);

                    // The source Y picks the frame as bounds.Height times the state's integer
                    // value, so bounds must be exactly one frame high, as GetItemBackgroundSize
                    // gives, for the right frame to show.
                    graphics.DrawImage(backitem, bounds, 0, bounds.Height * (int)state, backitem.Width, bounds.Height, GraphicsUnit.Pixel, atr);
                }
            }
        }

        public void DrawBarPart(Graphics graphics, Rectangle bounds, BarPart part) {
            switch (part) {
                case BarPart.Center:
                    DrawImage(graphics, MainImage, DrawState.Normal, bounds);
                    break;
                case BarPart.Left:
                case BarPart.Right:
                    // Both caps share one drawer; the flag only picks which half-circle is
                    // painted.
                    DrawBackgroundBarPart(graphics, bounds, (part == BarPart.Right));
                    break;

                case BarPart.Thumb:
                    // For a height of 33, the fill covers rows 1 to 30, dark lines land on rows 1
                    // and 31 and light lines on rows 0 and 32, drawn after the fill so they stay
                    // on top.
                    Rectangle fillRect = bounds;
                    fillRect.Y += 1;
                    fillRect.Height -= 3;

                    using (Brush fillBrush = CreateBarFillBrush(fillRect.Size)) {
                        graphics.FillRectangle(fillBrush, fillRect);
                    }

                    DrawLine(graphics, _topDarkColor, bounds.Left, bounds.Top + 1, bounds.Right, bounds.Top + 1);
                    DrawLine(graphics, _btmDarkColor, bounds.Left, bounds.Bottom - 2, bounds.Right, bounds.Bottom - 2);

                    DrawLine(graphics, _topLiteColor, bounds.Left, bounds.Top, bounds.Right, bounds.Top);
                    DrawLine(graphics, _btmLiteColor, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);


                    break;

            }
        }

        [DefaultValue(1)]
        [Category("Separator")]
        public int SeparatorWidth {
            get { return _seperatorWidth; }
            set {
                // Only an actual change repaints the bar.
                if (_seperatorWidth != value) {
                    _seperatorWidth = value;

                    AlertChanged();
                }
            }
        }
        private void DrawBackgroundBarPart(Graphics graphics, Rectangle bounds, bool isRight) {
            // GDI+ angles run clockwise from the x axis, so a 180 degree sweep from 90 paints the
            // left half of the circle and one from 270 paints the right half.
            float arcangle = 90;
            bounds.X -= 1;
            bounds.Height -= 1;
            // The ellipse is squared from the part's height so each cap is a half-circle: a height
            // of 33 gives a 32x32 circle.
            bounds.Width = bounds.Height;

            if (isRight) {
                arcangle = 270;
                // Shifting left by half the width (16 for a 32 circle) plus 1 brings the right
                // half into the part's slot, where the left half already lands.
                bounds.X -= (bounds.Width / 2);
                bounds.X += 1;
            }

            // The fill and inner arc sit one pixel in from the top and left; the outer arc uses
            // the larger bounds around them.
            Rectangle fillrect = bounds;
            fillrect.X += 1;
            fillrect.Y += 1;

            fillrect.Height -= 2;

            if (isRight) {
                // Widens only the outer arc of the right cap, after fillrect was copied, so the
                // fill is unaffected.
                bounds.Width += 2;
            }

            using (Brush fill = CreateBarFillBrush(fillrect.Size)) {
                graphics.FillPie(fill, fillrect, arcangle, 180);
            }

            // A pen does not own the brush it was made from, so each gradient brush is disposed
            // with its pen.
            using (Brush strokeBrush = CreateBarStrokeBrush(fillrect.Size))
            using (Pen strokePen = new Pen(strokeBrush)) {
                graphics.DrawArc(strokePen, fillrect, arcangle, 180);
            }

            using (Brush outerStrokeBrush = CreateBarOuterStrokeBrush(bounds.Size))
            using (Pen outerStrokePen = new Pen(outerStrokeBrush)) {
                graphics.DrawArc(outerStrokePen, bounds, arcangle, 180);
            }
        }

        protected static void DrawLine(Graphics graphics, Color color, int left, int top, int right, int bottom) {
            using (Pen p = new Pen(color)) {
                graphics.DrawLine(p, left, top, right, bottom);
            }
        }

        /// <summary>
        /// Gradient rectangles sit at the origin with the given size and run vertically from the
        /// top colour to the bottom one.
        /// </summary>
        protected virtual Brush CreateBarStrokeBrush(Size size) {
            return new LinearGradientBrush(
                new Rectangle(0, 0, size.Width, size.Height),
                _topDarkColor,
                _btmDarkColor,
                LinearGradientMode.Vertical);
        }

        protected virtual Brush CreateBarOuterStrokeBrush(Size size) {
            return new LinearGradientBrush(
                new Rectangle(0, 0, size.Width, size.Height),
                _topLiteColor,
                _btmLiteColor,
                LinearGradientMode.Vertical);
        }

        /// <summary>
        /// The size is ignored here; an override may use it.
        /// </summary>
        protected virtual Brush CreateBarFillBrush(Size size) {
            return new SolidBrush(_fillColor);
        }

        public void DrawImage(Graphics graphics, Image image, DrawState state, Rectangle bounds) {
            DrawImage(graphics, image, state, 1f, bounds);
        }
        public virtual void DrawImage(
            Graphics graphics, Image image, DrawState state, float opacity, Rectangle bounds) {
            if (image == null) {
                return;
            }

            ImageAttributes atr = new ImageAttributes();

            // Disabled is tested as a flag bit, and when it is set the fixed greyscale matrix
            // applies and opacity is ignored.
            if ((state & DrawState.Disabled) == DrawState.Disabled) {
                atr.SetColorMatrix(GreyscaleColorMatrix);
            } else {
                ColorMatrix mCurrent = new ColorMatrix();
                mCurrent.Matrix00 = 1f;
                mCurrent.Matrix11 = 1f;
                mCurrent.Matrix22 = 1f;
                mCurrent.Matrix33 = opacity;
                mCurrent.Matrix44 = 1f;

                atr.SetColorMatrix(mCurrent);
            }


            // The whole image is scaled into bounds, so callers pass the image's own size to draw
            // it unscaled.
            graphics.DrawImage(image,
                bounds,
               0, 0,
               image.Width, image.Height,
               GraphicsUnit.Pixel, atr);

            atr.Dispose();
        }

        protected void AlertChanged() {
            if (_glassBar != null) {
                _glassBar.Invalidate();
            }
        }



        /// <summary>
        /// Sizes are fixed pixel values, not read from the images; any other part yields
        /// Size.Empty.
        /// </summary>
        public Size MeasureBarPart(BarPart part) {
            switch (part) {
                case BarPart.Left:
                case BarPart.Right:
                    return new Size(16, 33);
                case BarPart.Center:
                    return new Size(40, 51);
                case BarPart.Thumb:
                    return new Size(1, 33);
                default:
                    return Size.Empty;
            }
        }

    }
}
