/*
 * A WinForms control shows a scaled preview of a loaded picture inside a workspace made of the
 * picture plus margins, and lets the user move a fixed-size selection frame over it by dragging,
 * with the wheel, or through MoveSelectionRect. The frame's offset is held in workspace pixels and
 * clamped by the FromLeft and FromTop setters, while painting and hit tests scale it with Ratio
 * and centre it with ScalePicture. Loading, saving, copying, pasting and setting the wallpaper all
 * go through RunBackgroundWork, which sets Busy and runs a handler either on a BackgroundWorker or
 * inline. EndUpdateCallBack then turns any e.Result text into an OnError call and clears Busy.
 * Export builds the crop at OutputRes from the full-size original, applying the stored rotation
 * and mirror only while it draws.
 */
using System;
using System.Windows.Forms;
using MilaVia.Classes;
using System.Drawing;
using MilaVia.Classes.Drawing;
using System.ComponentModel;
using System.IO;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using MilaVia.Types;
using MilaVia.Dialogs;

namespace DorteRio
{
    /// <summary>
    /// Two units are used throughout. Margins, offsets, resolutions and the frame size are in image
    /// pixels, and painting and mouse positions are in control pixels. Ratio converts image pixels
    /// to control pixels by multiplication, and mouse deltas are converted back by dividing by it.
    /// </summary>
    public class MMPictureBox : System.Windows.Forms.UserControl
    {
        #region private statics and constants
        /// <summary>
        /// When this is false, RunBackgroundWork runs every action inline on the calling thread, as
        /// it already does for paste and copy.
        /// </summary>
        private static bool bUseThreads = true;
        /// <summary>
        /// ControlWidth and ControlHeight subtract this from each side length once that length
        /// exceeds 40 pixels.
        /// </summary>
        private const int controlMargin = 15;
        #endregion
        #region private fields
        private string _originalFileName;
        private ToolTip _toolTip;
        /// <summary>
        /// The OriginalBitmap setter sets this flag, and the PreviewImage getter reads and clears
        /// it under the same lock before rebuilding the preview.
        /// </summary>
        private bool bResetPreviewimage = true;
        /// <summary>
        /// The boxed 0 is created once per control, so the setter and the PreviewImage getter lock
        /// on the same object.
        /// </summary>
        private object originalBitmapLock = 0;

        /// <summary>
        /// This is the last frame drawn with DrawReversibleRectangle. A width of 0 marks that no
        /// such frame is on screen, so the next move does not draw over it again.
        /// </summary>
        private Rectangle rectLast = new Rectangle();
        /// <summary>
        /// The press point and the two offsets captured with it are the base of a drag. Each move
        /// adds the total mouse delta to them instead of adding up per-move steps, so rounding does
        /// not drift.
        /// </summary>
        private Point ptOriginal = new Point(0, 0);
        /// <summary>
        /// This starts as the original's size and is turned by RotateRight together with the
        /// preview, so the margins, offsets and frame are measured against it.
        /// </summary>
        private MMImageRes imageResolution = new MMImageRes(0.0f, 0.0f);
        /// <summary>
        /// These are the preview's own pixel sizes. They are used as the source rectangle when the
        /// preview is drawn through image attributes.
        /// </summary>
        private MMImageRes previewResolution = new MMImageRes(0.0f, 0.0f);

        private int FromTopOriginal = 0;
        private int FromLeftOriginal = 0;
        /// <summary>
        /// This is true from a left press inside the frame until the mouse is released. While it is
        /// set, MoveSelectionRect and the wheel do nothing, so the drag's base offsets stay valid.
        /// </summary>
        private bool bHaveMouse = false;
        /// <summary>
        /// DoOnError invokes this with a caption, a message and an object. When it is null, the
        /// message is dropped.
        /// </summary>
        public MMOnError OnError;
        #endregion

        #region images related stuff
        private Image _previewImage;
        /// <summary>
        /// This is raised with null args by MoveSelectionRect, and with the mouse args at the end
        /// of a drag.
        /// </summary>
        public EventHandler OnSelectionFrameMoved;

        private Image originalBitmap ;
        /// <summary>
        /// The setter locks, passes the previous original to MMUtils.DisposeImage, resets the
        /// rotation and mirror, refreshes imageResolution and marks the preview for rebuilding.
        /// Loaded becomes true only for an image with a non-zero width and height.
        /// </summary>
        public Image OriginalBitmap
        {
            get { return originalBitmap; }
            set
            {
                lock (originalBitmapLock)
                {
                    MMUtils.DisposeImage(ref originalBitmap);
                    originalBitmap = value;
                    // The rotation and mirror described the previous image. The preview rebuilt
                    // from the new one starts unrotated and unflipped.
                    currentRotation = RotateFlipType.RotateNoneFlipNone;
                    mirrored = false;
                    if (originalBitmap != null)
                    {
                        imageResolution.x = originalBitmap.Width;
                        imageResolution.y = originalBitmap.Height;
                    }
                    else
                    {
                        imageResolution.x = 0;
                        imageResolution.y = 0;
                    }
                    bResetPreviewimage = true;
                    bLoaded = false;
                    if (originalBitmap != null && originalBitmap.Width > 0 && originalBitmap.Height > 0)
                        bLoaded = true;
                }
            }
        }
        /// <summary>
        /// This scales the original so that the whole workspace fits the screen's working area,
        /// with the factor capped at 1 so the preview is never larger than the original. For
        /// example, a 6000x4000 original with no margins on a 1920x1040 area gives ratioy 0.26 and
        /// ratiox 0.32; the smaller value wins, so the preview is 1560x1040.
        /// </summary>
        private Image GetNewPreviewimage()
        {
            Image result = null;
            if (OriginalBitmap != null)
            {
                float rat = CalcRatio(Screen.FromControl(this).WorkingArea.Width,
                    Screen.FromControl(this).WorkingArea.Height);
                if (rat > 1)
                    rat = 1;
                float width = OriginalBitmap.Width * rat;
                float height = OriginalBitmap.Height * rat;
                // The sized Bitmap constructor already gives the preview its dimensions. DrawImage
                // then paints the whole original into the full target rectangle of that bitmap.
                result = new Bitmap(OriginalBitmap, Convert.ToInt32(width), Convert.ToInt32(height));
                Graphics gr = Graphics.FromImage(result);
                Rectangle source = new Rectangle(0, 0, OriginalBitmap.Width, OriginalBitmap.Height);
                Rectangle target = new Rectangle(0, 0, Convert.ToInt32(width), Convert.ToInt32(height));
                gr.DrawImage(OriginalBitmap, target, source, GraphicsUnit.Pixel);
                gr.Dispose();
            }
            return result;
        }
        /// <summary>
        /// The preview is created lazily and rebuilt after the original changes, when
        /// bResetPreviewimage is set. The original's lock keeps the dispose-and-rebuild step from
        /// overlapping between threads, and from reading an original that is being replaced.
        /// </summary>
        public Image PreviewImage
        {
            get
            {
                lock (originalBitmapLock)
                {
                    if (bResetPreviewimage)
                    {
                    	MMUtils.DisposeImage(ref _previewImage);
                        bResetPreviewimage = false;
                    }
                    if (_previewImage == null)
                    {
                        _previewImage = GetNewPreviewimage();
                        if (_previewImage != null)
                        {
                            previewResolution.x = _previewImage.Width;
                            previewResolution.y = _previewImage.Height;
                        }
                    }
                }
                return _previewImage;
            }
        }

        /// <summary>
        /// This forwards to OnError only when a handler is attached, so background failures are
        /// silent without one.
        /// </summary>
        private void DoOnError(string caption, string error, object obj)
        {
            if (OnError != null)
                OnError.Invoke(caption, error, obj);
        }

        private bool bLoaded = false;
        public bool Loaded { get { return bLoaded; } }

        /// <summary>
        /// RunBackgroundWork, Clear and ChangeImageProperties set this. While it is true, mouse
        /// input is ignored, painting turns gray and further background actions are refused.
        /// </summary>
        private bool busy = false;
        public bool Busy
        {
            get { return busy; }
            set { busy = value; }
        }

        public string LoadedImageFileName
        {
            get { return _originalFileName; }
        }

        public int ImageOrientation
        {
            // currentRotation only ever holds the four states that RotateRight cycles through, so
            // the final else stands for Rotate270FlipNone.
            get
            {
                if (currentRotation == System.Drawing.RotateFlipType.RotateNoneFlipNone)
                    return 0;
                else
                    if (currentRotation == System.Drawing.RotateFlipType.Rotate90FlipNone)
                        return 90;
                    else
                        if (currentRotation == System.Drawing.RotateFlipType.Rotate180FlipNone)
                            return 180;
                        else return 270;
            }
        }

        public MMImageRes ImageResolution
        {
            get { return imageResolution; }
        }

        /// <summary>
        /// Both sides are divided by the value MMUtils.NWD returns for them. With a divisor of
        /// 2000, a 6000x4000 image reads "3:2". With no original the result is an empty string.
        /// </summary>
        public string ImageAspectRatioAsString
        {
            get
            {
                if (OriginalBitmap != null)
                {
                    int gcd = MMUtils.NWD(ImageResolution.x, imageResolution.y);
                    return Convert.ToString(ImageResolution.x / gcd) + ":" +
                       Convert.ToString(ImageResolution.y / gcd);
                }
                else
                    return "";
            }
        }

        /// <summary>
        /// This is the width term of the same reduced ratio, for example 3 for 6000x4000. It is 1
        /// when there is no original.
        /// </summary>
        public float ImageXRatio
        {
            get
            {
                if (OriginalBitmap != null)
                {
                    int gcd = MMUtils.NWD(ImageResolution.x, imageResolution.y);
                    return ImageResolution.x / gcd;
                }
                else
                    return 1;
            }
        }

        /// <summary>
        /// This is the height term of the reduced ratio, for example 2 for 6000x4000. It is 1 when
        /// there is no original.
        /// </summary>
        public float ImageYRatio
        {
            get
            {
                if (OriginalBitmap != null)
                {
                    int gcd = MMUtils.NWD(ImageResolution.x, imageResolution.y);
                    return ImageResolution.y / gcd;
                }
                else
                    return 1;
            }
        }

        /// <summary>
        /// This is the frame size in image pixels and stays null until set. The getter substitutes
        /// a fresh 0x0 value, but CalcCurrentSelectionRect reads the field itself, so no frame is
        /// drawn until a value is set.
        /// </summary>
        MMImageRes _desiredResolution;
        public MMImageRes DesiredResolution
        {
            get
            {
                if (_desiredResolution == null)
                    return new MMImageRes(0, 0);
                else
                    return _desiredResolution;
            }
            set
            {
                // A size whose pixel count exceeds DorteRio.maxres is reported through DoOnError
                // and not stored. A null value passes this check.
                if (value != null && value.x *value.y > DorteRio.maxres)
                {
                    DoOnError("PictureBox", MMApplication.FormatT("Resolution {0} is not supported", value.ToString()), null);
                    return;
                }
                if (_desiredResolution != value)
                {
                    _desiredResolution = value;
                    // Each offset is passed back through its own setter, so it is clamped to the
                    // MaxFromLeft and MaxFromTop of the new frame size.
                    FromLeft = fromLeft;
                    FromTop = fromTop;
                    Invalidate();
                }
            }
        }

        MMImageRes _outputRes;
        /// <summary>
        /// This is the pixel size of the exported bitmap. While it is unset, it follows
        /// DesiredResolution, so the export is at frame size by default.
        /// </summary>
        public MMImageRes OutputRes
        {
            get
            {
                if (_outputRes == null)
                    return DesiredResolution;
                else
                    return _outputRes;
            }
            set { _outputRes = value; }
        }
        #endregion

        #region selection frame, resolution, marigin and positioning related stuff
        private int ControlWidth
        {
            get
            {
                // For example, a width of 300 gives 285, while a width of 40 or less is used as it
                // is.
                if (Width > 40)
                    return Width - controlMargin;
                else
                    return Width;
            }
        }
        private int ControlHeight
        {
            get
            {
                if (Height > 40)
                    return Height - controlMargin;
                else
                    return Height;
            }
        }

        /// <summary>
        /// The margins are in image pixels and are added on both sides of the picture to form the
        /// workspace. ChangeImageProperties keeps top equal to bottom and left equal to right.
        /// </summary>
        int leftMarigin = 0;
        int rightMarigin = 0;
        int topMarigin = 0;
        int bottomMarigin = 0;

        public int LeftMarigin { get { return leftMarigin; } }
        public int RightMarigin { get { return rightMarigin; } }
        public int TopMarigin { get { return topMarigin; } }
        public int BottomMarigin { get { return bottomMarigin; } }

        /// <summary>
        /// This compares the rounded frame height with the image height, without the margins. It
        /// chooses the cursor and the wheel direction.
        /// </summary>
        public bool IsVerticalMovePossible
        {
            get { return Convert.ToInt32(DesiredResolution.y) != ImageResolution.y; }
        }
        public bool IsHorizontalMovePossible
        {
            get { return Convert.ToInt32(DesiredResolution.x) != ImageResolution.x; }
        }
        /// <summary>
        /// A negative argument leaves that pair of margins unchanged. A repaint follows when any
        /// argument differs from the current state, and a negative one counts as different. The
        /// offsets are not clamped again here.
        /// </summary>
        public void ChangeImageProperties(int VerticalMarigin, int HorizontalMarigin, Color marigincolor)
        {
            Busy = true;
            try
            {
                bool bChanged = false;
                if (VerticalMarigin != topMarigin)
                    bChanged = true;
                if (HorizontalMarigin != leftMarigin)
                    bChanged = true;
                if (marigincolor != mariginColor)
                    bChanged = true;
                if (VerticalMarigin >= 0)
                {
                    topMarigin = VerticalMarigin;
                    bottomMarigin = VerticalMarigin;
                }
                if (HorizontalMarigin >= 0)
                {
                    leftMarigin = HorizontalMarigin;
                    rightMarigin = HorizontalMarigin;
                }
                if (bChanged)
                {
                    // The MariginColor setter repaints only when the colour changes, so the
                    // Invalidate below covers changes to the margins alone.
                    MariginColor = marigincolor;
                    Invalidate();
                }
            }
            finally
            {
                     Busy = false;
            }
        }
        private Color mariginColor = Color.White ;
        public Color MariginColor
        {
            get { return mariginColor; }
            set
            {
                if (mariginColor != value)
                {
                    mariginColor = value;
                    Invalidate();
                }
            }
        }

        InterpolationMode interpolationMode;

        public InterpolationMode InterpolationMode
        {
            get { return interpolationMode; }
            set { interpolationMode = value; Invalidate(); }
        }
        
        /// <summary>
        /// This is the image height plus both vertical margins, for example 4000 + 200 + 200 =
        /// 4400.
        /// </summary>
        private int WorkspaceHeight { get { return Convert.ToInt32(ImageResolution.y + TopMarigin + BottomMarigin); } }
        private int WorkspaceWidth { get { return Convert.ToInt32(ImageResolution.x + LeftMarigin + RightMarigin); } }

        /// <summary>
        /// Reads DesiredResolution, which reports 0x0 until a desired resolution is set.
        /// </summary>
        public int MaxFromLeft
        {
            // For example, a workspace 6400 wide with a frame 3000 wide gives 3400. The value is
            // negative when the frame is wider than the workspace.
            get { return Convert.ToInt32(WorkspaceWidth - DesiredResolution.x); }
        }
        /// <summary>
        /// This is the distance in image pixels from the workspace's left edge to the frame's left
        /// edge. The FromLeft setter keeps it within 0..MaxFromLeft.
        /// </summary>
        int fromLeft = 0;
        public int FromLeft
        {
            get { return fromLeft; }
            set
            {
                // The upper clamp runs before the lower one, so a negative MaxFromLeft (frame
                // wider than the workspace) ends at 0. For example, with a maximum of -200, a
                // value of 50 becomes -200 and then 0.
                if (value <= MaxFromLeft)
                    fromLeft = value;
                else
                    fromLeft = MaxFromLeft;
                if (fromLeft < 0)
                    fromLeft = 0;
            }
        }
        /// <summary>
        /// This is the position as a percentage of the possible travel. With MaxFromLeft 3400 and
        /// FromLeft 850 it reads 25, and setting 25 stores 850. When no travel is possible, the
        /// getter returns the raw offset, which the clamp holds at 0.
        /// </summary>
        public float FromLeftRelative
        {
            get
            {
                float val = FromLeft;
                if (MaxFromLeft > 0)
                {
                    val *= 100;
                    val /= MaxFromLeft;
                }
                return val;
            }
            set
            {
                float val = MaxFromLeft;
                val *= value;
                val /= 100;
                FromLeft = Convert.ToInt32(val);
            }
        }

        public int MaxFromTop
        {
            get { return Convert.ToInt32(WorkspaceHeight - DesiredResolution.y); }
        }
        /// <summary>
        /// This is the vertical counterpart of fromLeft, kept within 0..MaxFromTop by the setter
        /// below, with the same clamp order.
        /// </summary>
        int fromTop = 0;
        public int FromTop
        {
            get { return fromTop; }
            set
            {
                if (value <= MaxFromTop)
                    fromTop = value;
                else
                    fromTop = MaxFromTop;
                if (fromTop < 0)
                    fromTop = 0;
            }
        }
        /// <summary>
        /// This is the vertical percentage, computed like FromLeftRelative. For example, with
        /// MaxFromTop 800, setting 50 stores 400.
        /// </summary>
        public float FromTopRelative
        {
            get
            {
                float val = FromTop;
                if (MaxFromTop > 0)
                {
                    val *= 100;
                    val /= MaxFromTop;
                }
                return val;
            }
            set
            {
                float val = MaxFromTop;
                val *= value;
                val /= 100;
                FromTop = Convert.ToInt32(val);
            }
        }

        /// <summary>
        /// This returns the factor that fits the whole workspace into the given box, taking the
        /// smaller of the two axis ratios so both sides fit. It returns 1 when nothing is loaded,
        /// and it can exceed 1 for a small workspace in a large box. For example, a 6400x4400
        /// workspace in 585x385 gives ratiox 0.0914 and ratioy 0.0875, so the result is 0.0875.
        /// </summary>
        private float CalcRatio(float width, float height)
        {
            float result = 1;
            if (Loaded && OriginalBitmap != null)
            {
                float ratioy = height;
                ratioy = ratioy / WorkspaceHeight;
                float ratiox = width;
                ratiox = ratiox / WorkspaceWidth;
                if (ratioy <= ratiox)
                {
                    result = height;
                    result = result / WorkspaceHeight;
                }
                else
                {
                    result = width;
                    result = result / WorkspaceWidth;
                }
            }
            return result;
        }
        /// <summary>
        /// This gives control pixels per image pixel for the current control size and is recomputed
        /// on each read.
        /// </summary>
        private float Ratio { get { return CalcRatio(ControlWidth, ControlHeight); } }

        /// <summary>
        /// This maps the frame from workspace pixels to control pixels. The origin is the centred
        /// workspace corner plus the offset times ratio, and the size is the frame size times
        /// ratio. For example, at 0.0875 with the workspace at x=12, FromLeft 850 gives x=86, and a
        /// 3000-pixel frame gives a width of 262.
        /// </summary>
        private Rectangle CalcCurrentSelectionRect(int fromLeft, int fromTop, float ratio)
        {
            if (_desiredResolution != null)
            {
                Rectangle rcOccupied = ScalePicture(WorkspaceWidth, WorkspaceHeight, ControlWidth, ControlHeight, ratio);
                Rectangle result = new Rectangle(fromLeft, fromTop,
                    Convert.ToInt32(_desiredResolution.x), Convert.ToInt32(_desiredResolution.y));
                result.X = Convert.ToInt32(rcOccupied.X + fromLeft * ratio);
                result.Y = Convert.ToInt32(rcOccupied.Y + fromTop * ratio);
                result.Width = Convert.ToInt32(_desiredResolution.x * ratio);
                result.Height = Convert.ToInt32(_desiredResolution.y * ratio);
                return result;
            }
            else
            {
                return new Rectangle(0, 0, 0, 0);
            }
        }
        private Rectangle CurrentSelectionRect
        {
            get
            {
                return CalcCurrentSelectionRect(FromLeft, FromTop, Ratio);
            }
        }

        /// <summary>
        /// This is the area the workspace covers inside the control, in control pixels.
        /// </summary>
        public Rectangle OccupiedRec
        {
            get { return ScalePicture(WorkspaceWidth, WorkspaceHeight, ControlWidth, ControlHeight, Ratio); }
        }
        #endregion

        #region painting
        public MMPictureBox()
        {
            // Double buffering lets the paint handler redraw the whole control on each Invalidate
            // without drawing straight to the screen.
            DoubleBuffered = true;
            Paint += new PaintEventHandler(DoPaint);
            MouseDown += new MouseEventHandler(DoMouseDown);
            MouseUp += new MouseEventHandler(DoMouseUp);
            MouseMove += new MouseEventHandler(DoMouseMove);
            _toolTip = new ToolTip();
        }

        /// <summary>
        /// The offsets move by image pixels and are clamped by their setters. The call is ignored
        /// during a mouse drag, so it cannot shift the drag's base offsets.
        /// </summary>
        public void MoveSelectionRect(int horizontalToMove, int verticalToMove)
        {
            if (!bHaveMouse)
            {
                FromLeft = FromLeft + horizontalToMove;
                FromTop = FromTop + verticalToMove;
                Invalidate();
                ShowFramePositionToolTip();
                if (OnSelectionFrameMoved != null)
                    OnSelectionFrameMoved(this, null);
            }
        }

        /// <summary>
        /// The steps run in a fixed order. The margin colour fills the whole workspace rectangle,
        /// the preview is drawn into a rectangle of the picture's own size centred in the control,
        /// and then the frame is drawn. Because each margin is equal on both sides, centring the
        /// picture places it exactly inside the margin band.
        /// </summary>
        private void DoPaint(object sender, PaintEventArgs e)
        {
            Graphics gr = e.Graphics;
            if (PreviewImage != null)
            {
                Rectangle recSelection = CurrentSelectionRect;
                Rectangle recWorkspace = ScalePicture(WorkspaceWidth, WorkspaceHeight, ControlWidth, ControlHeight, Ratio);
                Rectangle recWorkspaceOriginal = ScalePicture(Convert.ToInt32(ImageResolution.x),
                        Convert.ToInt32(ImageResolution.y), ControlWidth, ControlHeight, Ratio);
                // Margins are filled only when a top or left margin exists. They are gray while
                // the control is busy or disabled.
                if (TopMarigin > 0 || LeftMarigin > 0)
                {
                    Brush brush = null;
                    if (Busy || !this.Enabled)
                        brush = new SolidBrush(Color.Gray);
                    else
                        brush = new SolidBrush(MariginColor);
                    gr.FillRectangle(brush, recWorkspace);
                    brush.Dispose();
                }
                gr.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                gr.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                // While the control is busy or disabled, the preview is drawn through
                // ImageAttributes. The colour matrix is set only when no drag is active.
                if (Busy || !this.Enabled)
                {
                    ImageAttributes imageAttributes = new ImageAttributes();
                    if (!bHaveMouse)
                    {
                        // Each of the red, green and blue outputs is half the sum of the three
                        // inputs, so the preview appears in gray.
                        ColorMatrix myColorMatrix = new ColorMatrix(new float[][]
                   {
                       new float[] {.5f, .5f, .5f, 0, 0},
                       new float[] {.5f, .5f, .5f, 0, 0},
                       new float[] {.5f, .5f, .5f, 0, 0},
                       new float[] {0, 0, 0, 1, 0, 0},
                       new float[] {0, 0, 0, 0, 1, 0}, 
                       new float[] {0, 0, 0, 0, 0, 1}}
                        );
                        imageAttributes.SetColorMatrix(myColorMatrix);
                    }
                    // The source rectangle is the preview's full pixel size, so the whole preview
                    // is stretched into the target.
                    gr.DrawImage(PreviewImage, recWorkspaceOriginal, 0, 0, 
                        Convert.ToInt32(previewResolution.x), Convert.ToInt32(previewResolution.y), GraphicsUnit.Pixel, imageAttributes);
                    imageAttributes.Dispose();
                }
                else
                    gr.DrawImage(PreviewImage, recWorkspaceOriginal);
                // The frame is drawn only once a desired resolution exists. It is drawn twice,
                // with the second inset by one pixel, which gives a two-pixel border.
                if (recSelection.Width > 0)
                {
                    ControlPaint.DrawLockedFrame(gr, recSelection, !Enabled);
                    recSelection.Inflate(-1, -1);
                    ControlPaint.DrawLockedFrame(gr, recSelection, !Enabled);
                }
            }
        }
        #endregion
        #region mouse handling
        /// <summary>
        /// This ends a drag. The last reversible frame is drawn again, which removes it from the
        /// screen. A repaint then shows the normal frame at the new offsets, and
        /// OnSelectionFrameMoved is raised with the mouse args.
        /// </summary>
        public void DoMouseUp(object sender, MouseEventArgs e)
        {
            if (Busy || !this.Enabled)
                return;
            if (!Loaded)
                return;
            if (bHaveMouse)
            {
                if (rectLast.Width > 0)
                    DrawReversibleRectangle(rectLast);
                rectLast.Width = 0;
                bHaveMouse = false;
                Invalidate();
                if (OnSelectionFrameMoved != null)
                    OnSelectionFrameMoved(sender, e);
            }
        }

        /// <summary>
        /// Every left press records the start point and offsets, but a drag starts only when the
        /// press falls inside the current frame.
        /// </summary>
        public void DoMouseDown(object sender, MouseEventArgs e)
        {
            if (Busy || !this.Enabled)
                return;
            if (!Loaded)
                return;
            if (e.Button != MouseButtons.Left)
                return;
            ptOriginal = new Point(e.X, e.Y);
            FromTopOriginal = FromTop;
            FromLeftOriginal = FromLeft;
            if (CurrentSelectionRect.Contains(ptOriginal))
            {
                bHaveMouse = true;
                Invalidate();
                rectLast = CurrentSelectionRect;
            }
            else
                Invalidate();
        }
        /// <summary>
        /// This shows the position as a percentage at the control's centre for 1000 ms. When both
        /// axes can move, the vertical value is shown because it is assigned last. When neither can
        /// move, the tip is an empty string.
        /// </summary>
        private void ShowFramePositionToolTip()
        {
            Point pt = new Point(Width / 2, Height / 2);
            string str = "";
            if (MaxFromLeft > 0)
            {
                float val = FromLeftRelative;
                str = val.ToString("0.00") + "%";
            }
            if (MaxFromTop > 0)
                str = FromTopRelative.ToString("0.00") + "%";
            _toolTip.Show(str, this, pt, 1000);
        }

        /// <summary>
        /// Without a drag, this only sets the cursor by frame hit and movable axes, and removes the
        /// tooltip unless Ctrl is held. During a drag it removes the previous reversible frame,
        /// recomputes the offsets from the press and draws a new frame.
        /// </summary>
        public void DoMouseMove(object sender, MouseEventArgs e)
        {
            if (Busy || !this.Enabled)
                return;
            if (!Loaded)
                return;
            Point pt = new Point(e.X, e.Y);
            if (!bHaveMouse)
            {
                if (CurrentSelectionRect.Contains(pt))
                {
                    if (IsVerticalMovePossible && IsHorizontalMovePossible)
                        Cursor = Cursors.SizeAll;
                    else
                        if (IsVerticalMovePossible)
                            Cursor = Cursors.SizeNS;
                        else
                            if (IsHorizontalMovePossible)
                                Cursor = Cursors.SizeWE;
                }
                else
                    Cursor = Cursors.Default;
                if (!MMWin32.IsKeyPressed(MMWin32.VirtualKeyStates.VK_CONTROL))
                {
                    _toolTip.RemoveAll();
                    return;
                }
            }
            else
            {
                Cursor = Cursors.Hand;
                if (rectLast.Width > 0)
                {
                    DrawReversibleRectangle(rectLast);
                    rectLast.Width = 0;
                }
                // The mouse delta is converted to image pixels. For example, 35 control pixels at
                // Ratio 0.0875 becomes 400 image pixels.
                int horzMove = Convert.ToInt32((pt.X - ptOriginal.X) / Ratio);
                int vertMove = Convert.ToInt32((pt.Y - ptOriginal.Y) / Ratio);
                FromLeft = FromLeftOriginal + horzMove;
                FromTop = FromTopOriginal + vertMove;
                if (DesiredResolution != null)
                {
                    if (Loaded)
                    {
                        rectLast = CurrentSelectionRect;
                        DrawReversibleRectangle(rectLast);
                    }
                }
                ShowFramePositionToolTip();
            }
        }
        #endregion
        #region save, copy, past stuff
        /// <summary>
        /// This renders the export at OutputRes from the full-size original and returns null
        /// without an original. With margins, the whole picture is drawn shifted by the margin
        /// minus the offset. Without margins, the frame's region of the original is stretched to
        /// the output size.
        /// </summary>
        private Bitmap GetCroppedImageRealSize()
        {
            Bitmap result = null;
            if (OriginalBitmap != null && OutputRes != null)
            {
                result = new Bitmap(
                    Convert.ToInt32(OutputRes.x), Convert.ToInt32(OutputRes.y));
                Graphics gr = Graphics.FromImage(result);
                // The margin colour is painted only when margins exist. Otherwise the pixels not
                // covered by the picture keep the new bitmap's initial contents.
                if (TopMarigin > 0 || LeftMarigin > 0)
                {
                    Brush brush = new SolidBrush(MariginColor);
                    gr.FillRectangle(brush, 0, 0, result.Width, result.Height);
                    brush.Dispose();
                }
                Rectangle targetRect ;
                Rectangle sourceRect;
                if (TopMarigin + LeftMarigin > 0)
                {
                    if (OutputRes.x == DesiredResolution.x && OutputRes.y == DesiredResolution.y)
                    {
                        // When the output equals the frame size, no scaling is needed. For
                        // example, a left margin of 200 with FromLeft 50 draws the picture
                        // starting at x=150.
                        targetRect = new Rectangle(LeftMarigin - FromLeft, TopMarigin - FromTop,
                            Convert.ToInt32(ImageResolution.x), Convert.ToInt32(ImageResolution.y));
                    }
                    else
                    {
                        // The scale depends on which margin exists. With a left margin it is
                        // output height over image height, and otherwise output width over image
                        // width. For example, 1080 / 4000 = 0.27, so a shift of 150 becomes 40.
                        float scaleFactor = 1;
                        if (LeftMarigin > 0)
                        {
                            scaleFactor = OutputRes.y;
                            scaleFactor = scaleFactor / ImageResolution.y;
                        }
                        else
                        {
                            scaleFactor = OutputRes.x;
                            scaleFactor = scaleFactor / ImageResolution.x;
                        }
                        targetRect = new Rectangle(Convert.ToInt32((LeftMarigin - FromLeft) * scaleFactor),
                            Convert.ToInt32((TopMarigin - FromTop) * scaleFactor), Convert.ToInt32(ImageResolution.x * scaleFactor),
                            Convert.ToInt32(ImageResolution.y * scaleFactor));
                    }
                    sourceRect = new Rectangle(0, 0, Convert.ToInt32(ImageResolution.x), Convert.ToInt32(ImageResolution.y));
                }
                else
                {
                    // With no margins the workspace equals the picture, so the frame rectangle is
                    // directly a rectangle in the original's pixels.
                    sourceRect = new Rectangle(FromLeft, FromTop,
                        Convert.ToInt32(DesiredResolution.x), Convert.ToInt32(DesiredResolution.y));
                    targetRect = new Rectangle(0, 0, result.Width, result.Height);
                }
                try
                {
                    // The original is turned, and then flipped, to match the preview, which
                    // RotateRight and Mirrored changed. This way the frame selects the same region
                    // that is shown on screen.
                    if (currentRotation != System.Drawing.RotateFlipType.RotateNoneFlipNone)
                        OriginalBitmap.RotateFlip(currentRotation);
                    if (mirrored)
                        FlipHorizontally(OriginalBitmap);
                    gr.DrawImage(OriginalBitmap, targetRect,
                             sourceRect, GraphicsUnit.Pixel);
                }
                finally
                {
                    // The flip was applied last, so it is undone first; it undoes itself. Then each
                    // rotation is undone by its complement: 90 by 270, 180 by 180, 270 by 90.
                    if (mirrored)
                        FlipHorizontally(OriginalBitmap);
                    if (currentRotation == System.Drawing.RotateFlipType.Rotate90FlipNone)
                        OriginalBitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
                    else
                        if (currentRotation == System.Drawing.RotateFlipType.Rotate180FlipNone)
                            OriginalBitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                        else
                            if (currentRotation == System.Drawing.RotateFlipType.Rotate270FlipNone)
                                OriginalBitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                    gr.Dispose();
                }
            }
            return result;
        }
        #endregion

        #region Methods
        /// <summary>
        /// This returns false only when the control is already busy. In threaded mode it returns
        /// before loading finishes, and a failure arrives later through OnError.
        /// </summary>
        public bool LoadFromFile(string fileName)
        {
            return RunBackgroundWork(new DoWorkEventHandler(LoadImageCallBack), 
                new RunWorkerCompletedEventHandler(EndUpdateCallBack), fileName, false);
        }
        /// <summary>
        /// This refuses while busy. Otherwise it drops the original through its setter, which also
        /// resets the rotation, mirror, preview and Loaded. Busy is false again on every exit.
        /// </summary>
        public bool Clear()
        {
            if (Busy)
                return false;
            try
            {
                try
                {
                    Busy = true;
                    OriginalBitmap = null;
                }
                catch (Exception ex)
                {
                    DoOnError("PictureBox.Clear", ex.Message, ex);
                    return false;
                }
            }
            finally
            {
                Busy = false;
            }
            return true;
        }
        /// <summary>
        /// 16x16 and 32x32 images are written as icons after being passed through a GIF encoding.
        /// Other square images are scaled to 32x32 and saved through the same path. Non-square
        /// images are not written, and the method returns false.
        /// </summary>
        private bool SaveIconToFile(Bitmap img, string fileName)
        {
            // 16x16 and 32x32 pictures are written out from a 32bpp ARGB copy. That copy is
            // decoded from a GIF encoding of the input and has its top-left pixel set to
            // MariginColor.
            if ((img.Width == 16 && img.Height == 16) || (img.Width == 32 && img.Height == 32))
            {
                MemoryStream stream = new MemoryStream();
                img.Save(stream, ImageFormat.Gif);
                stream.Position = 0;
                Bitmap bmp = new Bitmap(stream);
                Bitmap imgToBmp = new Bitmap(img.Width, img.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                Graphics gr = Graphics.FromImage(imgToBmp);
                gr.DrawImage(bmp, 0, 0);
                gr.Dispose();
                imgToBmp.SetPixel(0, 0, MariginColor);
                MMIconHolder iconHolder = MMConverter.BitmapToIconHolder(imgToBmp);
                iconHolder.Save(fileName);
                MMUtils.DisposeBitmap(ref imgToBmp);
                MMUtils.DisposeBitmap(ref bmp);
                stream.Dispose();
            }
            else
                if (img.Width == img.Height)
                {
                    // The 32x32 copy keeps the source pixel format. The recursive call always
                    // takes the first branch, because the copy is 32x32.
                    Bitmap iconBmp = new Bitmap(32, 32, img.PixelFormat);
                    Graphics gr = Graphics.FromImage(iconBmp);
                    gr.DrawImage(img, new Rectangle(0, 0, 32, 32), new Rectangle(0, 0, img.Width, img.Height),
                        GraphicsUnit.Pixel);
                    bool res = SaveIconToFile(iconBmp, fileName);
                    gr.Dispose();
                    MMUtils.DisposeBitmap(ref iconBmp);
                    return res;
            	}
            // This is reached after the first branch, where it is true, or for a non-square
            // picture, where it is false.
            return img.Width == img.Height;
        }

        /// <summary>
        /// These are held in fields because the worker handler receives only the file name as its
        /// argument.
        /// </summary>
        private ImageFormat saveImageFormat ;
        private EncoderParameters saveParameters ;
        public bool SaveToFile(string fileName, ImageFormat format, EncoderParameters encoderParameters)
        {
            saveImageFormat = format ;
            saveParameters = encoderParameters ;
            return RunBackgroundWork(new DoWorkEventHandler(SaveImageCallBack), 
                new RunWorkerCompletedEventHandler(EndUpdateCallBack), fileName, false);
        }

        /// <summary>
        /// This is incremented on every paste attempt, even when the clipboard holds no image, and
        /// it numbers the names given to pasted pictures.
        /// </summary>
        public int clipboardindex = 0;
        /// <summary>
        /// This is set to true when an action starts and to false when its completion carries an
        /// error message. It is only meaningful after the action has ended.
        /// </summary>
        public bool bLastActionOk;
        public bool PasteFromClipBoard()
        {
            // The WinForms Clipboard calls need a single-threaded apartment thread, so paste runs
            // inline on the calling thread.
            return RunBackgroundWork(new DoWorkEventHandler(PasteImageCallBack), 
                new RunWorkerCompletedEventHandler(EndUpdateCallBack), null, true);
        }

        public bool CopyToClipBoard()
        {
            // The clipboard is cleared first, so ContainsImage afterwards reflects this copy only.
            // The copy runs inline, so the result is known when the call returns.
            Clipboard.Clear();
            return (RunBackgroundWork(new DoWorkEventHandler(CopyImageCallBack), 
                new RunWorkerCompletedEventHandler(EndUpdateCallBack), null, true) && Clipboard.ContainsImage());
        }

        /// <summary>
        /// The folder is passed as the worker's argument, and SetAsWallpaperCallBack appends the
        /// file name to it.
        /// </summary>
        public bool SetAsWallpaper(string wallpaperPath)
        {
            return
                RunBackgroundWork(new DoWorkEventHandler(SetAsWallpaperCallBack), 
                new RunWorkerCompletedEventHandler(EndUpdateCallBack), wallpaperPath, false);
        }
        #endregion

        #region other helper methods
        /// <summary>
        /// This is one of the four states RotateRight cycles through, and it is reset when a new
        /// original arrives. It is applied to the original only while an export is drawn.
        /// </summary>
        private RotateFlipType currentRotation = RotateFlipType.RotateNoneFlipNone;
        bool mirrored = false;

        /// <summary>
        /// This scales a size by ratio and centres it in the client area. For example, 6400x4400 at
        /// 0.0875 in 585x385 gives 560x385 at (12, 0). The left or top value is negative when the
        /// scaled size is larger than the client.
        /// </summary>
        private Rectangle ScalePicture(float PictureWidth, float PictureHeight, float ClientWidth, float ClientHeight, float ratio)
        {
            float OutputWidth, OutputHeight;
            float top = 0;
            float left = 0;

            OutputHeight = PictureHeight * ratio;
            top = (ClientHeight - OutputHeight) / 2;
            OutputWidth = PictureWidth * ratio;
            left = (ClientWidth - OutputWidth) / 2;
            return new Rectangle(Convert.ToInt32(left), Convert.ToInt32(top),
                Convert.ToInt32(OutputWidth), Convert.ToInt32(OutputHeight));
        }

        /// <summary>
        /// ControlPaint.DrawReversibleFrame works in screen coordinates and inverts pixels on the
        /// screen, so drawing the same frame twice restores what was there. The points may come in
        /// either order; the rectangle is normalised so its width and height are not negative.
        /// </summary>
        private void DrawReversibleRectangle(Point p1, Point p2)
        {
            Rectangle rc = new Rectangle();
            p1 = PointToScreen(p1);
            p2 = PointToScreen(p2);
            if (p1.X < p2.X)
            {
                rc.X = p1.X;
                rc.Width = p2.X - p1.X;
            }
            else
            {
                rc.X = p2.X;
                rc.Width = p1.X - p2.X;
            }
            if (p1.Y < p2.Y)
            {
                rc.Y = p1.Y;
                rc.Height = p2.Y - p1.Y;
            }
            else
            {
                rc.Y = p2.Y;
                rc.Height = p1.Y - p2.Y;
            }
            ControlPaint.DrawReversibleFrame(rc, Color.Transparent, FrameStyle.Thick);
        }
        private void DrawReversibleRectangle(Rectangle rec)
        {
            // The inset keeps the reversible frame inside the two-pixel border that DoPaint draws.
            rec.Inflate(-1, -1);
            DrawReversibleRectangle(new Point(rec.X, rec.Y), new Point(rec.Right, rec.Bottom));
        }

        /// <summary>
        /// The rotation advances None to 90 to 180 to 270 and back to None, but only when a preview
        /// exists. The offsets and margins are kept as they were, and a repaint is requested in
        /// every case.
        /// </summary>
        public void RotateRight()
        {
            if (PreviewImage != null)
            {
                if (currentRotation == System.Drawing.RotateFlipType.RotateNoneFlipNone)
                    currentRotation = System.Drawing.RotateFlipType.Rotate90FlipNone;
                else
                    if (currentRotation == System.Drawing.RotateFlipType.Rotate90FlipNone)
                        currentRotation = System.Drawing.RotateFlipType.Rotate180FlipNone;
                    else
                        if (currentRotation == System.Drawing.RotateFlipType.Rotate180FlipNone)
                            currentRotation = System.Drawing.RotateFlipType.Rotate270FlipNone;
                        else
                            currentRotation = System.Drawing.RotateFlipType.RotateNoneFlipNone;
                // Only the preview bitmap and the resolutions rotate here; the original is rotated
                // just while the crop is being produced, and flipped after that. A flipped preview
                // therefore turns the other way.
                PreviewImage.RotateFlip(mirrored ? System.Drawing.RotateFlipType.Rotate270FlipNone : System.Drawing.RotateFlipType.Rotate90FlipNone);
                ImageResolution.RotateRight();
                previewResolution.RotateRight();
            }
            Invalidate();
        }

        /// <summary>
        /// Mono's libgdiplus leaves a plain RotateNoneFlipX undone on an image that has been
        /// drawn, so the flip is made of a turn with a flip and a turn back.
        /// </summary>
        private static void FlipHorizontally(Image image)
        {
            image.RotateFlip(RotateFlipType.Rotate90FlipX);
            image.RotateFlip(RotateFlipType.Rotate90FlipNone);
        }

        public bool Mirrored
        {
            get { return mirrored; }
            set
            {
            // The preview is flipped only when the value changes and there is a preview, so it
            // stays in step with the flag.
            if (mirrored != value && PreviewImage != null)
                FlipHorizontally(PreviewImage);
                mirrored = value;
            }
        }
        #endregion

        #region background workers
        /// <summary>
        /// The control repaints on resize unless it is busy. Ratio is then recomputed from the new
        /// size during painting.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (!Busy)
                Invalidate();
        }

        /// <summary>
        /// The wheel delta is converted to image pixels; for example, 120 at Ratio 0.0875 moves
        /// 1371 pixels. A positive delta moves the frame left if horizontal movement is possible,
        /// and up otherwise.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (!bHaveMouse)
            {
                int positionChange = Convert.ToInt32(e.Delta / Ratio);
                if (IsHorizontalMovePossible)
                    MoveSelectionRect(-positionChange, 0);
                else
                    MoveSelectionRect(0, -positionChange);
            }
        }

        /// <summary>
        /// The file is tried as an icon first, and the Icon constructor's failure on other files is
        /// swallowed before falling back to Bitmap. The old original is released before decoding
        /// starts. The file name is stored only after decoding succeeds, and a failure leaves its
        /// message in e.Result.
        /// </summary>
        private void LoadImageCallBack(object sender, DoWorkEventArgs e)
        {
            string fileName = null;
            if (e != null)
                fileName = MMUtils.GetAsString(e.Argument);
            if (String.IsNullOrEmpty(fileName))
                return ;
            try
            {
                OriginalBitmap = null ;
                Image bmp = null ;
                try
                {
                    Icon icon = new Icon(fileName);
                    bmp = icon.ToBitmap();
                    icon.Dispose();
                }
                catch{}
                if (bmp == null)
                    bmp = new Bitmap(fileName);
                _originalFileName = fileName;
                OriginalBitmap = bmp;
            }
            catch (Exception ex) 
            {
                OriginalBitmap = null;
                e.Result = "Unable to load '" + fileName + "' " + ex.Message;
            }
        }

        /// <summary>
        /// The early returns leave e.Result null, so the completion handler reports nothing for a
        /// missing format or file name.
        /// </summary>
        private void SaveImageCallBack(object sender, DoWorkEventArgs e)
        {
            string fileName = null;
            if (saveImageFormat == null)
                return;
            if (e != null)
                fileName = MMUtils.GetAsString(e.Argument);
            if (String.IsNullOrEmpty(fileName))
                return;
            Bitmap bmp = null ;
            try
            {
                bmp = GetCroppedImageRealSize();
                if (saveImageFormat == ImageFormat.Icon)
                {
                    if (!SaveIconToFile(bmp, fileName))
                        e.Result = "Save image exception, an icon needs a square picture";
                }
                else
                    if (saveParameters != null)
                        bmp.Save(fileName, MMUtils.GetEncoder(saveImageFormat), saveParameters);
                    else
                        bmp.Save(fileName, saveImageFormat);
            }
            catch(Exception ex)
            {
                e.Result = "Save image exception, " + ex.Message;
            }
            finally
            {
               MMUtils.DisposeBitmap(ref bmp); 
            }
        }

        private void CopyImageCallBack(object sender, DoWorkEventArgs e)
        {
            Bitmap bmp = null;
            try
            {
                bmp = GetCroppedImageRealSize();
                if (bmp != null)
                {
                    // The cropped bitmap goes straight to the clipboard, and any exception is
                    // reported through e.Result.
                    Clipboard.SetImage(bmp);
                    // Mono's clipboard keeps the picture itself rather than a copy, so it is not
                    // disposed here.
                    bmp = null;
                }
            }
            catch (Exception ex)
            {
                e.Result = "Copy image exception, " + ex.Message;
            }
            finally
            {
                MMUtils.DisposeBitmap(ref bmp);
            }
        }

        private void PasteImageCallBack(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The counter increases before the check, so a paste that finds no image still
                // uses up a number.
                clipboardindex++;
                if (Clipboard.ContainsImage())
                {
                    Image img = Clipboard.GetImage();
                    if (img != null)
                    {
                        // The name is set before the original, because the setter does not touch
                        // the file name.
                        _originalFileName = "Clipboard" + clipboardindex.ToString();
                        OriginalBitmap = img;
                    }
                }
            }
            catch (Exception ex)
            {
                e.Result = "Paste image exception" + ex.Message;
            }
        }

        /// <summary>
        /// The wallpaper file name is appended to the folder given to SetAsWallpaper.
        /// </summary>
        const string photoWallDir = "Photo3x2" ;
        const string wallPaperName = "photo3x2_wallpaper.bmp" ;

        private void SetAsWallpaperCallBack(object sender, DoWorkEventArgs e)
        {
            string savePath = null; 
            if (e != null)
                savePath = MMUtils.GetAsString(e.Argument);
            if (String.IsNullOrEmpty(savePath))
                return;
            Bitmap bmp = null;
            try
            {
                // The final path is the given folder combined with wallPaperName.
                // MMUtils.SetAsWallpaper receives the bitmap, that path and the two string
                // arguments as they stand.
                bmp = GetCroppedImageRealSize();
                if (bmp != null)
                {
                    string wallPaperPath = null;
                    if (String.IsNullOrEmpty(savePath))
                        wallPaperPath = Path.Combine(Application.LocalUserAppDataPath, photoWallDir);
                    else
                        wallPaperPath = savePath;
                    wallPaperPath = Path.Combine(wallPaperPath, wallPaperName);
                    MMUtils.SetAsWallpaper(bmp, wallPaperPath, "1", "0");
                }
            }
            catch (Exception ex)
            {
                e.Result = "Set as wallpaper exception, " + ex.Message;
            }
            finally
            {
                MMUtils.DisposeBitmap(ref bmp);
            }
        }

        /// <summary>
        /// Any non-null Result is treated as an error message. OnError is called before Busy is
        /// cleared, so the handler still sees the control as busy.
        /// </summary>
        private void EndUpdateCallBack(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Result != null)
            {
                bLastActionOk = false;
                DoOnError("PictureBox", MMUtils.ToString(e.Result), null);
            }
            Busy = false;
        }

        /// <summary>
        /// This returns false only when the control is busy. The threaded path returns as soon as
        /// the worker starts. The inline path runs both the handler and the completion before
        /// returning, so Busy is already clear.
        /// </summary>
        private bool RunBackgroundWork(DoWorkEventHandler doWorkHandler, RunWorkerCompletedEventHandler workCompleteHandler, object startupArgument, bool forceMainThread)
        {
            if (Busy)
                return false;
            Busy = true;
            bLastActionOk = true;
            if (bUseThreads && !forceMainThread)
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.WorkerReportsProgress = false;
                worker.WorkerSupportsCancellation = false;

                worker.DoWork += doWorkHandler;

                worker.RunWorkerCompleted += workCompleteHandler;
                worker.RunWorkerAsync(startupArgument);
            }
            else
            {
                // Application.DoEvents processes pending window messages before the handler
                // occupies the calling thread.
                Application.DoEvents();
                DoWorkEventArgs doArgs = new DoWorkEventArgs(startupArgument);
                string errorMsg = null;
                try
                {
                    doWorkHandler(this, doArgs);
                }
                catch (System.Exception ex)
                {
                    errorMsg = ex.Message;
                }
                // An exception from the inline handler, or else the e.Result message set by the
                // handler itself, becomes the Result of the completion args, so EndUpdateCallBack
                // reports both the same way.
                RunWorkerCompletedEventArgs workCompletedArgs = new RunWorkerCompletedEventArgs(errorMsg != null ? errorMsg : doArgs.Result, null, false);
                workCompleteHandler(this, workCompletedArgs);
            }
            return true;
        }

        #endregion
    }
}
