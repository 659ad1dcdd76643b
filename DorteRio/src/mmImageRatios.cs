/*
 * Models aspect-ratio choices shown as GUI items and works out the resolution an image gets under
 * each. MMImageRatios holds the source image size and the crop method, and changing any of them
 * calls UpdateControls. Each MMImageRatio reads those values through its parent and passes them,
 * with its own ratio, to GetNewImageSizes. It keeps the expanded or the reduced size depending on
 * the crop method. Subclasses replace the ratio or the output size: a fixed icon size, the current
 * screen, the union of all screens, or values the user types into NumericUpDown boxes that
 * CreateRadioButton adds.
 */
using System;
using MilaVia.Types;
using MilaVia.Dialogs;
using System.Windows.Forms;
using MilaVia.Classes;
using System.Drawing;

namespace DorteRio
{
    public class MMImageRatio : MMGuiItem
    {
        /// <summary>
        /// Null when the item's parent is not an MMImageRatios. GetDesiredImageResolution and
        /// GetResolutionString read the image size and crop method through it.
        /// </summary>
        protected MMImageRatios Parent
        {
            get
            {
                return parent as MMImageRatios;
            }
        }
        /// <summary>
        /// Stored values returned by the base getters. Subclasses that override RatioX or RatioY
        /// may compute other values, while SetRatioX and SetResolutionX still write these fields.
        /// </summary>
        protected float ratioX;
        public virtual float RatioX
        {
            get
            {
                return ratioX;
            }
        }
        protected float ratioY;
        public virtual float RatioY
        {
            get
            {
                return ratioY;
            }
        }

        private RatioMode ratioMode;
        public RatioMode RatioMode
        {
            get
            {
                return this.ratioMode;
            }
            set
            {
                this.ratioMode = value;
            }
        }

        public MMImageRatio(MMGuiItems parent, float X, float Y, string displayName, RatioMode ratioMode) : base(parent, displayName)
        {
            this.ratioX = X;
            this.ratioY = Y;
            this.ratioMode = ratioMode;
        }

        /// <summary>
        /// Returns two candidate sizes with the target aspect: expanded grows one side to fit and
        /// reduced shrinks one side. All four outputs start as the image size and stay that way
        /// when the aspects are exactly equal as floats. Example: 800x600 to 16:9 takes the last
        /// branch, giving reduced 800x450 and expanded about 1066.7x600.
        /// </summary>
        public static void GetNewImageSizes(float imageWidth, float imageHeight, float WIDTH_RATIO, float HEIGHT_RATIO, out float expanded_width, out float expanded_height, out float reduced_width, out float reduced_height)
        {
            reduced_width = imageWidth;
            reduced_height = imageHeight;
            expanded_width = imageWidth;
            expanded_height = imageHeight;
            float AspectRatio = imageWidth / imageHeight;
            float AspectRatioPP = WIDTH_RATIO / HEIGHT_RATIO;
            if (AspectRatio == AspectRatioPP)
            {
                return;
            }
            else if (AspectRatio <= 1 && AspectRatioPP <= 1 ||
                AspectRatio >= 1 && AspectRatioPP <= 1)
            {
                // Reached whenever the target ratio is at most 1, since the two tests reduce to
                // that for any non-NaN image aspect. Height is kept for the reduced size and width
                // for the expanded size. For 600x800 to 1:1 this gives reduced 800x800 and
                // expanded 600x600, which the swap below reverses.
                reduced_width = imageHeight * AspectRatioPP;	// znam hgt + aprp
                reduced_height = imageHeight;
                expanded_width = imageWidth;
                expanded_height = imageWidth / AspectRatioPP;
                // The swap keeps expanded as the larger of the two sizes.
                if (expanded_height < reduced_height)
                {
                    MMUtils.ReplaceValues(ref expanded_width, ref reduced_width);
                    MMUtils.ReplaceValues(ref expanded_height, ref reduced_height);
                }

            }
            else
            {
                // Target ratio above 1: width is kept for the reduced size and height for the
                // expanded size, then the two are swapped the same way when needed.
                reduced_width = imageWidth;
                reduced_height = imageWidth / AspectRatioPP;	// znam wdt + aprp
                expanded_width = imageHeight * AspectRatioPP;
                expanded_height = imageHeight;
                if (expanded_width < reduced_width)
                {
                    MMUtils.ReplaceValues(ref expanded_width, ref reduced_width);
                    MMUtils.ReplaceValues(ref expanded_height, ref reduced_height);
                }
            }
            // When either ratio term exceeds the matching image side, the ratio numbers themselves
            // become every result. A 10x10 image at 16:9 yields 16x9 for both sizes.
            if (WIDTH_RATIO > imageWidth || HEIGHT_RATIO > imageHeight)
            {
                reduced_width = WIDTH_RATIO;
                reduced_height = HEIGHT_RATIO;
                expanded_width = WIDTH_RATIO;
                expanded_height = HEIGHT_RATIO;
            }
        }
        /// <summary>
        /// Size shown in the item's label. Subclasses override it with fixed or user-entered sizes,
        /// while the desired resolution still follows the ratio fit.
        /// </summary>
        public virtual MMImageRes GetOutputImageResolution()
        {
            return GetDesiredImageResolution();
        }
        /// <summary>
        /// The result is 0x0 when the item has no parent or the crop method is neither
        /// expand_method nor trunc_method. With 800x600 at 16:9 it is about 1066.7x600 for expand
        /// and 800x450 for trunc.
        /// </summary>
        public virtual MMImageRes GetDesiredImageResolution()
        {
            MMImageRes result = new MMImageRes(0, 0);
            if (parent != null)
            {
                float expanded_width, expanded_height, reduced_width, reduced_height;
                GetNewImageSizes(Parent.ImageWidth, Parent.ImageHeight, RatioX, RatioY, out expanded_width,
                    out expanded_height, out reduced_width, out reduced_height);
                if (this.Parent.CropMethod == CropMethod.expand_method)
                {
                    result = new MMImageRes(expanded_width, expanded_height);
                } else if (this.Parent.CropMethod == CropMethod.trunc_method)
                {
                    result = new MMImageRes(reduced_width, reduced_height);
                }
            }
            return result;
        }
        /// <summary>
        /// Returns an empty string while the first coordinate or either parent image side is not
        /// positive, so unloaded images and 0x0 results show no size.
        /// </summary>
        public string GetResolutionString(MMImageRes imageRes)
        {
            if (imageRes.x > 0 && Parent.ImageWidth > 0 && Parent.ImageHeight > 0)
            {
                return imageRes.ToString();
            }
            return "";
        }
        /// <summary>
        /// Builds the translated name, then "16:9" from the rounded virtual ratio, then ", " and
        /// the size; the comma is added only when the size string is not empty.
        /// </summary>
        public override string GetDisplayName()
        {
            string res = GetResolutionString(GetOutputImageResolution());
            if (!String.IsNullOrEmpty(res))
                res = ", " + res;

            res = MMApplication.DoTranslate(DisplayName) + ", " + 
                Convert.ToInt32(RatioX).ToString() + ":" + Convert.ToInt32(RatioY).ToString() + 
                res;
            return res;
        }
    }

    public class MMImageRatios : MMGuiItems
    {
        private CropMethod cropMethod;

        public MMImageRatios() : base()
        {
        }

        /// <summary>
        /// Typed view of the base selection; it is null if the selected item is not an
        /// MMImageRatio.
        /// </summary>
        public MMImageRatio Selected
        {
            get
            {
                return base.Selected as MMImageRatio;
            } 
            set
            {
                base.Selected = value;
            }
        }

        public CropMethod CropMethod
        {
            get
            {
                return this.cropMethod;
            }
            set
            {
                this.cropMethod = value;
                UpdateControls();
            }
        }

        /// <summary>
        /// Each setter calls UpdateControls at once, so setting width and then height refreshes the
        /// controls twice.
        /// </summary>
        private float imageWidth;
        private float imageHeight;
        public float ImageWidth
        {
            get
            {
                return imageWidth;
            }
            set
            {
                imageWidth = value;
                UpdateControls();
            }
        }
        public float ImageHeight
        {
            get
            {
                return imageHeight;
            }
            set
            {
                imageHeight = value;
                UpdateControls();
            }
        }

        /// <summary>
        /// With no selection the image's own size is returned, so no resize is implied.
        /// </summary>
        public MMImageRes GetDesiredImageResolution()
        {
            if (Selected != null)
            {
                return Selected.GetDesiredImageResolution();
            }
            return new MMImageRes(imageWidth, imageHeight);
        }
        /// <summary>
        /// Matches on each item's desired resolution, not its output resolution, after rounding
        /// both sides to int, and returns the first match or null. So 1066.7 and 1067 match.
        /// </summary>
        public MMImageRatio FindDesiredRatio(float desiredWidth, float desiredHeight)
        {
            foreach (MMImageRatio imageRatio in this)
            {
                MMImageRes imageRes = imageRatio.GetDesiredImageResolution();
                if (Convert.ToInt32(imageRes.x) == Convert.ToInt32(desiredWidth) &&
                    Convert.ToInt32(imageRes.y) == Convert.ToInt32(desiredHeight))
                    return imageRatio;
            }
            return null;
        }
        /// <summary>
        /// Returns the first item with that mode, or null. A CustomResolution answers to
        /// ratio_custom_res, not ratio_custom.
        /// </summary>
        public MMImageRatio FindDesiredRatio(RatioMode ratioMode)
        {
            foreach (MMImageRatio imageRatio in this)
            {
                if (imageRatio.RatioMode == ratioMode)
                    return imageRatio;
            }
            return null;
        }
    }

    /// <summary>
    /// A 1:1 item whose displayed output is always 32x32, whatever the image; its desired
    /// resolution still comes from the 1:1 fit.
    /// </summary>
    public class IconRatio : MMImageRatio
    {
        public IconRatio(MMGuiItems parent, string displayName) :
            base(parent, 1, 1, displayName, RatioMode.ratio_icon)
        {
        }
        public override MMImageRes GetOutputImageResolution()
        {
            return new MMImageRes(32, 32);
        }
    }
    public class CurrentDesktopRatio : MMImageRatio
    {
        public CurrentDesktopRatio(MMGuiItems parent, string displayName) :
            base(parent, 1, 1, displayName, RatioMode.ratio_desktop_res)
        {
        }
        /// <summary>
        /// Bounds of the screen holding the main form. Each read queries Screen again, so moving
        /// the window to another monitor changes the result.
        /// </summary>
        public Size ScreenSize
        {
            get
            {
                Form f = MMApplication.GetMainForm();
                Screen screen = Screen.FromControl(f);
                return screen.Bounds.Size;
            }
        }
        /// <summary>
        /// Cache for the MMUtils.NWD value. -1 means it has not been computed yet, and the X and Y
        /// fields record the screen size it was computed for.
        /// </summary>
        private int desktopNWD = -1;
        private int desktopNWDX = -1;
        private int desktopNWDY = -1;
        public int DesktopNWD
        {
            get
            {
                // Any change in width or height since the last read clears the cache, so the value
                // is recomputed for the new size.
                if (ScreenSize.Width != desktopNWDX)
                    desktopNWD = -1;
                else if (ScreenSize.Height != desktopNWDY)
                    desktopNWD = -1;
                if (desktopNWD == -1)
                {
                    desktopNWDX = ScreenSize.Width;
                    desktopNWDY = ScreenSize.Height;
                    desktopNWD = MMUtils.NWD(desktopNWDX, desktopNWDY);
                }
                return desktopNWD;
            }
        }
        public override float RatioX
        {
            get
            {
                // Both operands are int, so the division truncates before the result is returned
                // as a float.
                return ScreenSize.Width / DesktopNWD;
            }
        }
        public override float RatioY
        {
            get
            {
                return ScreenSize.Height / DesktopNWD;
            }
        }
        /// <summary>
        /// Output is the screen size itself, not a fit of the image.
        /// </summary>
        public override MMImageRes GetOutputImageResolution()
        {
            return new MMImageRes(ScreenSize.Width, ScreenSize.Height);
        }
    }

    public class TotalDesktopRatio : MMImageRatio
    {
        public TotalDesktopRatio(MMGuiItems parent, string displayName) :
            base(parent, 1, 1, displayName, RatioMode.ratio_desktop_total)
        {
        }
        /// <summary>
        /// Union of all screen bounds. The seed's left and top are Int32.MaxValue, so the first
        /// screen's left and top replace them.
        /// </summary>
        public Size TotalScreenSize
        {
            get
            {
                Rectangle boundsRect = new Rectangle(Int32.MaxValue, Int32.MaxValue, Int32.MinValue, Int32.MinValue);
                foreach (Screen scr in Screen.AllScreens)
                {
                    boundsRect = Rectangle.Union(boundsRect, scr.Bounds);
                }
                return new Size(boundsRect.Width, boundsRect.Height);
            }
        }
        /// <summary>
        /// Counts screens only up to two and enables the item only when there is more than one. It
        /// runs after the base update, so it sets Enabled last.
        /// </summary>
        public override void UpdateControls()
        {
            base.UpdateControls();
            int screenCount = 0;
            foreach (Screen scr in Screen.AllScreens)
            {
                screenCount++;
                if (screenCount > 1) break;
            }
            
            base.Enabled = screenCount > 1;
        }
        private int desktopNWD = -1;
        private int desktopNWDX = -1;
        private int desktopNWDY = -1;
        /// <summary>
        /// Same cache scheme as CurrentDesktopRatio.DesktopNWD, keyed on the combined size;
        /// TotalScreenSize is rebuilt on each read.
        /// </summary>
        public int DesktopNWD
        {
            get
            {
                if (TotalScreenSize.Width != desktopNWDX)
                    desktopNWD = -1;
                else if (TotalScreenSize.Height != desktopNWDY)
                    desktopNWD = -1;
                if (desktopNWD == -1)
                {
                    desktopNWDX = TotalScreenSize.Width;
                    desktopNWDY = TotalScreenSize.Height;
                    desktopNWD = MMUtils.NWD(desktopNWDX, desktopNWDY);
                }
                return desktopNWD;
            }
        }
        public override float RatioX
        {
            get
            {
                return TotalScreenSize.Width / DesktopNWD;
            }
        }
        public override float RatioY
        {
            get
            {
                return TotalScreenSize.Height / DesktopNWD;
            }
        }
        public override MMImageRes GetOutputImageResolution()
        {
            return new MMImageRes(TotalScreenSize.Width, TotalScreenSize.Height);
        }
    }

    /// <summary>
    /// Ratio typed by the user into two boxes created along with the radio button. Before the boxes
    /// exist, the stored values apply (1:1 from the constructor).
    /// </summary>
    public class CustomRatio : MMImageRatio
    {
        public CustomRatio(MMGuiItems parent, string displayName) :
            base(parent, 1, 1, displayName, RatioMode.ratio_custom)
        {
        }
        public override float RatioX
        {
            get
            {
                if (xControl != null)
                {
                    return Convert.ToSingle(xControl.Value);
                }
                else
                {
                    return base.RatioX;
                }
            }
        }
        /// <summary>
        /// Writes both the box and the field so the value is kept until the boxes are created.
        /// NumericUpDown throws when a value falls outside its Minimum..Maximum range, here 1 to
        /// 1000.
        /// </summary>
        public void SetRatioX(float value)
        {
            if (xControl != null) xControl.Value = Convert.ToDecimal(value);
            this.ratioX = value;
        }
        public override float RatioY
        {
            get
            {
                if (yControl != null)
                {
                    return Convert.ToSingle(yControl.Value);
                }
                else
                {
                    return base.RatioY;
                }
            }
        }
        public void SetRatioY(float value)
        {
            if (yControl != null) yControl.Value = Convert.ToDecimal(value);
            this.ratioY = value;
        }
        protected NumericUpDown xControl;
        protected NumericUpDown yControl;
        private System.Windows.Forms.Label xyLabel;

        /// <summary>
        /// Places the boxes under the radio button's label at a fixed left of 40, not at the x
        /// argument. It reports itemHeight as label height plus box height, replacing the base
        /// value.
        /// </summary>
        public override Control CreateRadioButton(Control parent, int x, int y, out int itemHeight)
        {
            Control rb = base.CreateRadioButton(parent, x, y, out itemHeight);
            
            Control radioButtonLabel = this.RadioButtonLabel;
            xControl = new NumericUpDown();
            xControl.Left = 40;
            xControl.Top = radioButtonLabel.Bottom + 5;
            xControl.Width = 50;
            xControl.Parent = parent;
            // Limits are set before Value, and base.RatioX reads the stored field rather than the
            // box. Value is assigned before ValueChanged is hooked, so filling the box raises no
            // state change.
            xControl.Minimum = 1;
            xControl.Maximum = 1000;
            xControl.Value = Convert.ToDecimal(base.RatioX);
            xControl.TextAlign = HorizontalAlignment.Center;
            xControl.ValueChanged += new EventHandler(InternalStateChanged);
            parent.Controls.Add(xControl);


            xyLabel = new Label();
            xyLabel.Left = xControl.Right + 5;
            xyLabel.Top = xControl.Top;
            xyLabel.AutoSize = true;
            xyLabel.Text = ":";
            xyLabel.Parent = parent;
            parent.Controls.Add(xyLabel);

            yControl = new NumericUpDown();
            yControl.Left = xyLabel.Right + 5;
            yControl.Top = xyLabel.Top;
            yControl.Width = 50;
            yControl.Parent = parent;
            yControl.Minimum = 1;
            yControl.Maximum = 1000;
            yControl.Value = Convert.ToDecimal(base.RatioY);
            yControl.TextAlign = HorizontalAlignment.Center;
            yControl.ValueChanged += new EventHandler(InternalStateChanged);
            parent.Controls.Add(yControl);

            itemHeight = radioButtonLabel.Height + xControl.Height;
            return rb;
        }
        /// <summary>
        /// Box changes are passed on as if the radio button had raised them, so the base handler
        /// receives the radio button as sender.
        /// </summary>
        protected override void InternalStateChanged(object sender, EventArgs e)
        {
            if (sender is NumericUpDown)
                base.InternalStateChanged(RadioButtonControl, e);
            else
                base.InternalStateChanged(sender, e);
        }
        /// <summary>
        /// The boxes and the colon label are enabled only while this item's radio button is
        /// checked. The guard skips this until CreateRadioButton has built them.
        /// </summary>
        public override void UpdateControls()
        {
            base.UpdateControls();
            if (RadioButtonControl != null && xControl != null && yControl != null && xyLabel != null)
            {
                xyLabel.Enabled = RadioButtonControl.Checked;
                xControl.Enabled = RadioButtonControl.Checked;
                yControl.Enabled = RadioButtonControl.Checked;
            }
        }
    }

    /// <summary>
    /// Uses the same boxes, but they hold a pixel size, and the ratio is derived from it instead of
    /// being typed in.
    /// </summary>
    public class CustomResolution : CustomRatio
    {
        public CustomResolution(MMGuiItems parent, string displayName) :
            base(parent, displayName)
        {
            // Replaces the ratio_custom mode set by the CustomRatio constructor, so mode lookups
            // can tell the two apart.
            RatioMode = RatioMode.ratio_custom_res;
        }

        public override Control CreateRadioButton(Control parent, int x, int y, out int itemHeight)
        {
            Control rb = base.CreateRadioButton(parent, x, y, out itemHeight);
            // Widened to 1..10000 after the base has built the boxes with 1..1000 limits and
            // filled them.
            xControl.Minimum = 1;
            xControl.Maximum = 10000;
            yControl.Minimum = 1;
            yControl.Maximum = 10000;
            return rb;
        }

        /// <summary>
        /// Box values rounded to int; the result is 1x1 until the boxes exist.
        /// </summary>
        public override MMImageRes GetOutputImageResolution()
        {
            if (xControl != null && yControl != null)
                return new MMImageRes(Convert.ToInt32(xControl.Value), Convert.ToInt32(yControl.Value));
            return new MMImageRes(1, 1);
        }

        /// <summary>
        /// Cached ratio derived from the size. prevImageRes starts at -1x-1, so the first CalcRatio
        /// computes it.
        /// </summary>
        private int calculatedRatioX = 1;
        private int calculatedRatioY = 1;
        public MMImageRes prevImageRes = new MMImageRes(-1, -1);
        public override float RatioX
        {
            get
            {
                CalcRatio();
                return calculatedRatioX;
            }
        }
        public override float RatioY
        {
            get
            {
                CalcRatio();
                return calculatedRatioY;
            }
        }
        /// <summary>
        /// The field is written as well, because CustomRatio.CreateRadioButton fills the box from
        /// the stored field; a size set before the boxes exist becomes their starting value.
        /// </summary>
        public void SetResolutionX(float value)
        {
            if (xControl != null) xControl.Value = Convert.ToDecimal(value);
            this.ratioX = value;
        }
        public void SetResolutionY(float value)
        {
            if (yControl != null) yControl.Value = Convert.ToDecimal(value);
            this.ratioY = value;
        }
        /// <summary>
        /// When the output size differs from the last one seen, divides both sides by the same
        /// MMUtils.NWD value and converts the results to int. prevImageRes is updated either way.
        /// </summary>
        private void CalcRatio()
        {
            MMImageRes imageRes = GetOutputImageResolution();
            if (prevImageRes.x != imageRes.x ||
                prevImageRes.y != imageRes.y)
            {
                int nwd = MMUtils.NWD(Convert.ToInt32(imageRes.x), Convert.ToInt32(imageRes.y));
                calculatedRatioX = Convert.ToInt32(imageRes.x / nwd);
                calculatedRatioY = Convert.ToInt32(imageRes.y / nwd);
            }
            prevImageRes = imageRes;
        }
    }

}
