using System;
using System.Diagnostics;
using System.Drawing;
using MonoTouch.CoreGraphics;
using MonoTouch.Design.Server;
using MonoTouch.Foundation;
using MonoTouch.GLKit;
using MonoTouch.ObjCRuntime;
using MonoTouch.UIKit;

namespace MonoTouch.Design
{
    public class PlaceholderView : UIView, IPlaceholder
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlaceholderStyle style;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool fadeBackground;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UILabel subtextLabel;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UILabel textLabel;

        private Type actualType;
        private object actualObject;

        /// <summary>
        /// Passes a null subtext, so no subtitle label is created.
        /// </summary>
        public PlaceholderView (string text, PlaceholderStyle style, Type actualType = null, object actualObject = null)
            : this (text,
                   null,
                   style,
                   actualType,
                   actualObject)
        {
        }

        /// <summary>
        /// Starts at the main screen's bounds, and the flexible autoresizing mask then lets a
        /// superview resize it. Asking a PlaceholderView to stand for another PlaceholderView, by
        /// object or by type, throws.
        /// </summary>
        public PlaceholderView(string text, string subtext, PlaceholderStyle style, Type actualType = null, object actualObject = null)
            : base(UIScreen.MainScreen.Bounds)
        {
            if (actualObject is PlaceholderView || actualType == typeof(PlaceholderView)) {
                throw new ArgumentException("Cannot create PlaceholderView for a PlaceholderView");
            }

            Style = style;
            AutoresizingMask = UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleHeight;
            // The labels are positioned by hand in LayoutSubviews, so they are not resized
            // automatically when the bounds change.
            AutosizesSubviews = false;
            ClipsToBounds = true;

            TextLabel = new UILabel { Text = text };
            AddSubview(TextLabel);

            // The subtitle label exists only for non-empty subtext, which is why LayoutSubviews
            // and ToString test it for null.
            if (!string.IsNullOrEmpty(subtext)) {
                SubtextLabel = new UILabel { Text = subtext };
                AddSubview(SubtextLabel);
            }

            this.actualType = actualType;
            this.actualObject = actualObject;
        }

        public PlaceholderStyle Style {
            get {
                return style;
            }
            set {
                style = value;
            }
        }

        public Type ActualType {
            get {
                return actualType;
            }
        }

        public object ActualObject {
            get {
                return actualObject;
            }
        }

        /// <summary>
        /// When true, the non-inset background is drawn with its alpha set to 0.25.
        /// </summary>
        public bool FadeBackground {
            get {
                return fadeBackground;
            }
            set {
                fadeBackground = value;
            }
        }
  
        private UILabel SubtextLabel {
            get {
                return subtextLabel;
            }
            set {
                subtextLabel = value;
            }
        }

        private UILabel TextLabel {
            get {
                return textLabel;
            }
            set {
                textLabel = value;
            }
        }

        /// <summary>
        /// The Inset style fills the whole bounds with the view-controller colour, using the error
        /// variant when Error is also set. Other styles use the shared background with borders.
        /// Nothing is drawn without a current context.
        /// </summary>
        public override void Draw (RectangleF rect)
        {
            var bounds = Bounds;
            var context = UIGraphics.GetCurrentContext ();
            if (context == null) {
                return;
            }

            if (Style.HasFlag (PlaceholderStyle.Inset)) {
                var backgroundColor = Style.HasFlag (PlaceholderStyle.Error) ? SharedStyles.ViewControllerErrorPlaceholderBackground.ToCGColor () : SharedStyles.ViewControllerPlaceholderBackground.ToCGColor ();
                context.SetFillColor (backgroundColor);
                context.FillRect (bounds);
                if (NativeExtensions.ApplicationUsesLegacyUI) {
                    // An RGB colour takes four components, the last being alpha.
                    var black = new CGColor (CGColorSpace.CreateGenericRgb (), new [] { 0.0f, 0.0f, 0.0f, 1.0f });
                    context.SetStrokeColor (black);
                    context.SetLineWidth (10);
                    // Inflating by 10 on each side puts the 10-point stroke entirely outside the
                    // bounds (for a view at x = 0 it spans x = -15 to -5). Only the blurred
                    // shadows, cast with two opposite offsets, reach the visible edges.
                    bounds.Inflate (10, 10);
                    context.SetShadow (new SizeF (6, 6), 10);
                    context.StrokeRect (bounds);
                    context.SetShadow (new SizeF (-6, -6), 10);
                    context.StrokeRect (bounds);
                }
            } else {
                if (Style.HasFlag (PlaceholderStyle.Error)) {
                    DrawPlaceholderBackground (context, bounds, SharedStyles.ViewErrorPlaceholderBackground, FadeBackground);
                } else {
                    DrawPlaceholderBackground (context, bounds, FadeBackground);
                }
            }
        }
        
        public override void LayoutSubviews ()
        {
            base.LayoutSubviews ();

            var inset = Style.HasFlag (PlaceholderStyle.Inset);

            // The title is 28 points in the Inset style and 14 otherwise. SetLabel gives the label
            // a height measured from its text and a zero width.
            var fontSize = inset ? 28.0f : 14.0f;
            var color = inset ? SharedStyles.ViewControllerPlaceholderText.ToUIColor () : SharedStyles.ViewPlaceholderText.ToUIColor ();
            SetLabel (TextLabel, UIFont.BoldSystemFontOfSize (fontSize), color);

            var textLabelBounds = TextLabel.Frame;
            // The full width is used here. The Y computed here is replaced in both branches below,
            // so only X, width and height carry on.
            textLabelBounds = new RectangleF (0, (int)((Frame.Height - textLabelBounds.Height) / 2), Frame.Width, textLabelBounds.Height);

            // Centres on the key window. The summed Y offsets of this view and its ancestors
            // convert the window's midline into this view's coordinates. With a window height of
            // 480, an offset of 64 and a label height of 34, the centre is 176 and the label's Y
            // is 159.
            if (Style.HasFlag (PlaceholderStyle.CenterViewController)) {
                var y = CalculateYOffset (this);
                var center = UIApplication.SharedApplication.KeyWindow.Frame.Height / 2 - y;

                textLabelBounds = new RectangleF (textLabelBounds.X, (int)(center - textLabelBounds.Height / 2), textLabelBounds.Width, textLabelBounds.Height);
            } else {
                // If neither CenterView nor CenterSuperview is set, the centre stays 0, so the
                // label's middle sits on the top edge.
                var center = 0f;
                if (Style.HasFlag (PlaceholderStyle.CenterView)) {
                    center = Frame.Height / 2;
                } else if (Style.HasFlag (PlaceholderStyle.CenterSuperview)) {
                    // Converts the superview's midline into this view's coordinates. With a
                    // superview height of 400 and Frame.Y of 50, the centre is 150. This needs a
                    // non-null Superview.
                    center = Superview.Frame.Height / 2 - Frame.Y;
                }
                textLabelBounds = new RectangleF (textLabelBounds.X, (int)(center - textLabelBounds.Height / 2), textLabelBounds.Width, textLabelBounds.Height);
            }
            TextLabel.Frame = textLabelBounds;

            // only show 2nd title if explicit
            if (SubtextLabel != null) {
                fontSize = 14.0f;
                color = inset ? SharedStyles.ViewControllerPlaceholderText.ToUIColor () : SharedStyles.ViewPlaceholderText.ToUIColor ();
                SetLabel (SubtextLabel, UIFont.ItalicSystemFontOfSize (fontSize), color);
                SubtextLabel.Frame = new RectangleF (0, TextLabel.Frame.Bottom + 5, Frame.Width, SubtextLabel.Frame.Height);
            }
        }

        /// <summary>
        /// Adds the Frame.Y of the view and of every ancestor up to the root. Each value is in its
        /// own superview's coordinates, so the sum places the view relative to the top-level view.
        /// </summary>
        private static float CalculateYOffset(UIView view)
        {
            float value = 0;
            do
            {
                value += view.Frame.Y;
            }
            while ((view = view.Superview) != null);
            return value;
        }

        /// <summary>
        /// Only the height is meaningful after this call; callers set the frame's origin and width
        /// afterwards. AdjustsFontSizeToFitWidth lets long text shrink to the width it is later
        /// given.
        /// </summary>
        private static void SetLabel (UILabel label, UIFont font, UIColor color)
        {
            var textHeight = new NSString (label.Text).GetStringSize (font).Height;
            label.Frame = new RectangleF (0, 0, 0, textHeight);
            label.Font = font;
            label.TextAlignment = UITextAlignment.Center;
            label.AdjustsFontSizeToFitWidth = true;
            label.TextColor = color;
            label.Opaque = false;
            label.BackgroundColor = UIColor.Clear;
        }

        public override string ToString ()
        {
            // An absent subtitle is shown as an empty string.
            return string.Format ("[PlaceholderView: Style={0}, ActualType={1}: \"{2}\", \"{3}\"]", Style, ActualType, TextLabel.Text, SubtextLabel != null ? SubtextLabel.Text : "");
        }

        /// <summary>
        /// Uses the standard view placeholder background colour.
        /// </summary>
        public static void DrawPlaceholderBackground (CGContext ctx, RectangleF bounds, bool fadeBackground = false)
        {
            DrawPlaceholderBackground (ctx, bounds, SharedStyles.ViewPlaceholderBackground, fadeBackground);
        }

        /// <summary>
        /// Fills the bounds, then strokes a 1-point outer border on the bounds and a 1-point inner
        /// border on bounds.Inset(1, 1), each border in its own colour. When fading, the
        /// four-component background tuple is first passed through SharedStyles.WithAlpha with
        /// 0.25.
        /// </summary>
        public static void DrawPlaceholderBackground (CGContext ctx, RectangleF bounds, Tuple<float,float,float,float> background, bool fadeBackground = false)
        {
            if (fadeBackground) {
                background = SharedStyles.WithAlpha(background, 0.25f);
            }
            var backgroundColor = background.ToCGColor ();
            ctx.SetFillColor (backgroundColor);
            ctx.FillRect (bounds);
            ctx.SetStrokeColor (SharedStyles.ViewPlaceholderOuterBorder.ToCGColor ());
            ctx.StrokeRectWithWidth (bounds, 1);
            ctx.SetStrokeColor (SharedStyles.ViewPlaceholderInnerBorder.ToCGColor ());
            ctx.StrokeRectWithWidth (bounds.Inset (1, 1), 1);
        }
    }

    /// <summary>
    /// Reports GLKView as its actual type and itself as its actual object by delegating both to the
    /// inner PlaceholderView. Because this is not a PlaceholderView, the constructor's guard does
    /// not throw.
    /// </summary>
    public class GLKPlaceholderView : GLKView, IPlaceholder
    {
        PlaceholderView placeholder;

        public GLKPlaceholderView (string text, PlaceholderStyle style)
        {
            placeholder = new PlaceholderView (text, style, typeof (GLKView), this);
            AddSubview (placeholder);
        }

        public Type ActualType {
            get {
                return placeholder.ActualType;
            }
        }

        public object ActualObject {
            get {
                return placeholder.ActualObject;
            }
        }

        public override void LayoutSubviews ()
        {
            base.LayoutSubviews ();
            // The placeholder starts at screen size, so it is refitted to this view's bounds on
            // every layout.
            placeholder.Frame = this.Bounds;
        }
    }

    public class DesignerImageView : UIImageView, IPlaceholder
    {
        /// <summary>
        /// Runs once, before the type is first used, and calls NativeExtensions.RemoveOverride for
        /// the Objective-C "image" selector on this type.
        /// </summary>
        static DesignerImageView ()
        {
            NativeExtensions.RemoveOverride (typeof (DesignerImageView), new Selector ("image"));
        }

        public DesignerImageView ()
        {
        }

        public Type ActualType {
            get {
                return typeof (UIImageView);
            }
        }

        public object ActualObject {
            get {
                return this;
            }
        }

        // UIImageView data
        UIImage userImage;

        public override UIImage Image {
            get {
                return userImage;
            }
            set {
                userImage = value;
                SetPlaceholderImageIfNecessary ();
            }
        }

        /// <summary>
        /// Setting animation images changes HasImage, so the displayed image is refreshed.
        /// </summary>
        public override UIImage [] AnimationImages {
            get {
                return base.AnimationImages;
            }
            set {
                base.AnimationImages = value;
                SetPlaceholderImageIfNecessary ();
            }
        }

        public bool HasImage {
            get {
                return userImage != null || AnimationImages != null;
            }
        }

        /// <summary>
        /// With no user image or animation images, no intrinsic size is reported, so the generated
        /// placeholder does not size the view.
        /// </summary>
        public override SizeF IntrinsicContentSize {
            get {
                return HasImage ? base.IntrinsicContentSize : new SizeF (NoIntrinsicMetric, NoIntrinsicMetric);
            }
        }

        /// <summary>
        /// Each layout regenerates the placeholder at the current bounds size, so it follows
        /// resizing.
        /// </summary>
        public override void LayoutSubviews ()
        {
            base.LayoutSubviews ();
            SetPlaceholderImageIfNecessary ();
        }

        /// <summary>
        /// If only AnimationImages is set, base.Image receives the null userImage, which clears any
        /// placeholder. With empty bounds and no images, base.Image is left unchanged.
        /// </summary>
        void SetPlaceholderImageIfNecessary ()
        {
            if (HasImage) {
                base.Image = userImage;
            } else {
                var bounds = Bounds;
                if (!bounds.IsEmpty) {
                    base.Image = ImageResourceManager.DrawPlaceholder (bounds.Size);
                }
            }
        }
    }

    public class DesignerScrollView : UIScrollView, IPlaceholder
    {
        /// <summary>
        /// Values assigned to Opaque are stored here and returned by its getter. They are not
        /// passed to base.Opaque, which the constructor sets to false.
        /// </summary>
        private bool opaque;

        public DesignerScrollView () : base ()
        {
            base.Opaque = false;
        }

        public Type ActualType {
            get {
                return typeof (UIScrollView);
            }
        }

        public object ActualObject {
            get {
                return this;
            }
        }

        public override bool Opaque {
            get {
                return opaque;
            }
            set {
                opaque = value;
            }
        }

        public override void Draw (RectangleF rect)
        {
            // On iOS 7 and later, each shown scroll indicator is counted so it is excluded from
            // the subview count. With both indicators shown, 2 subviews give showText false and 3
            // give true. The result is passed as the background's fade flag.
            var indicators = ServerParser.AtLeastiOS7 ? (ShowsHorizontalScrollIndicator ? 1 : 0) + (ShowsVerticalScrollIndicator ? 1 : 0) : 0;
            var showText = Subviews.Length > indicators;

            // draw background
            var bounds = Bounds.ToRectangleF ();
            var context = UIGraphics.GetCurrentContext ();
            if (context != null) {
                // Saving and restoring keeps the background's fill and stroke settings from
                // carrying over to the text drawing.
                context.SaveState ();
                PlaceholderView.DrawPlaceholderBackground (context, bounds, showText);
                context.RestoreState ();
            }

            // draw "Scroll View" text in the middle
            var text = new NSString ("Scroll View");
            var font = UIFont.BoldSystemFontOfSize (14);
            var size = text.GetStringSize (font);
            UIColor.White.SetColor ();
            // Centres the caption. In 320×480 bounds, text measuring 70×17 is drawn at (125,
            // 231.5).
            text.DrawStringExtension (new PointF (bounds.Center ().X - size.Width / 2,
                                                  bounds.Center ().Y - size.Height / 2),
                                      font);
        }
    }
}
