/*
 * Main window of a picture cropping tool. It loads one or more image files, or a clipboard image,
 * into a lazily created picture box, lets the user pick a crop method and a target ratio or
 * resolution, and then saves, copies or sets the framed selection as wallpaper. Each change of
 * image, ratio, crop method, rotation or flip is routed into ResetSelections, which recomputes the
 * padding and the desired resolution on the picture box and then refreshes layout and controls.
 * Files chosen together, or found next to the loaded file, form a queue addressed by the 1-based
 * CurrentFileIndex and shown in an editable numeric status label. Longer actions run between
 * BeginUpdate and EndUpdate, and work done by the picture box is awaited by polling in
 * WaitUntilPictureBusy.
 */
using System;
using System.IO;
using System.Drawing;
using MilaVia.Types;
using System.Windows.Forms;
using System.Text;
using System.Drawing.Imaging; // ImageFormat
using System.Collections.Generic;
using System.ComponentModel;

using MilaVia.Classes;
using MilaVia.Dialogs;
using System.Drawing.Drawing2D;
using System.Threading;

namespace DorteRio
{
	public partial class DorteRioMainForm : MMMainForm
    {
        /// <summary>
        /// Chooses where SetDefaultOutputFormat takes the save extension from. fnfk_last_used reads
        /// LastTimeUsedFormat and fnfk_set reads DefaultOutputExtension. fnfk_the_same, or any
        /// other stored number, leaves the extension empty so that it falls back to the loaded
        /// file's extension, or to bmp. The numeric values are persisted as ints, so reordering
        /// members changes the meaning of stored settings.
        /// </summary>
        public enum FileNameFormatKind
        {
            fnfk_the_same,
            fnfk_last_used,
            fnfk_set
        }

        #region Constants

        /// <summary>
        /// English message texts and format strings. Each one passes through Translate before it is
        /// shown, so the literal also acts as the lookup text for translation. The {0} and {1}
        /// placeholders are filled with String.Format at the call site.
        /// </summary>
        private const string SELECTED_DESIRED_RATIO_IS_INVALID = "Selected desired ratio is invalid";
        private const string ALL_SELECTED_PICTURES_HAVE_BEEN_PROCESSED = "All selected pictures have been processed";
        private const string PREVIOUS_SETTINGS_SUCCESSFULLY_RESTORED = "Previous settings successfully restored";
        private const string APPLICATION_STARTED = "Application started";


        private const string PLEASE_SELECT_PICTURES_TO_LOAD = "Please select picture(s) to load";
        private const string FAILED_TO_LOAD_IMAGE = "Load image failed!";
        private const string IMAGE_PASTED_FROM_CLIPBOARD = "Pasted from clipboard";
        private const string PICTURE_COPIED = "Selection copied to clipboard";
        private const string UNABLE_TO_OVERWRITE_EXISTING_FILE = "Unable to overwrite exisiting file!";
        private const string PLEASE_CONFIRM_SELECTION = "Please confirm selection";
        private const string UNABLE_TO_PERFORM_ACTION = "Unable to perform action!";
        private const string PRESS_OK_TO_CONTINUE_AND_SET_SELECTED_IMAGE_AS_DESKTOP_WALLPAPER = "Press [Ok] to continue and set selection as desktop wallpaper";
        private const string CURRENT_SETTINGS_SUCCESSFULLY_STORED = "Actual settings successfully stored";
        private const string PRESS_OK_TO_CONTINUE_AND_SAVE_THE_PICTURE = "Press [OK] to continue and save the picture";
        private const string ICON_SELECTED_NOT_SQUARE = "In order to save to icon file, desired ratio must be 1:1.";
        private const string FILE_s_EXISTS_PRESS_OK_TO_OVERWRITE_IT = "File {0} already exists. Press [OK] to overwrite it";
        private const string SELECTED_OUTPUT_RES_s_IS_THE_SAME_AS_ORG_RES_s_ = "Selected output resolution ({0}) is the same as the original resolution({1})";
        private const string SELECTED_RATIO_s_IS_NOT_THE_SAME_AS_DESKTOP_RATIO_s = "Selected desired ratio{0} is not the same as desktop ratio.";
        private const string PICTURE_s_of_s = "Picture {0} of {1}";
        private const string LOADED_PICTURE_s = "Picture loaded from {0}";
        private const string SAVED_PICTURE_s = "Selection saved in {0}";
        private const string SET_AS_WALLPAPER = "Selection set as desktop wallpaper";
        private const string CANT_CLOSE_WHILE_BUSY = "Application can't be closed while performing some work!";
        private const string PLEASE_WAIT = "Please wait";
        private const string CLICK_HERE_TO_CHANGE_MARGIN_COLOR = "Click here to change bars color";
        private const string CLICK_HERE_TO_ROTATE_IMAGE = "Click here to rotate the photo";
        private const string CLICK_HERE_TO_FLIP_IMAGE = "Click here to flip the photo";

        /// <summary>
        /// Tool tip texts for the four one-pixel move buttons. The shortcuts they name are the
        /// Ctrl+arrow cases handled in DorteRioMainFormKeyDown.
        /// </summary>
        private const string MOVE_SEL_TO_THE_TOP = "Move selection frame one pixel to the top (Ctrl+Up)";
        private const string MOVE_SEL_TO_THE_LEFT = "Move selection frame one pixel to the left (Ctrl+Left)";
        private const string MOVE_SEL_TO_THE_BOTTOM = "Move selection frame one pixel to the bottom (Ctrl+Down)";
        private const string MOVE_SEL_TO_THE_RIGHT = "Move selection frame one pixel to the right (Ctrl+Right)";
        private const string PICTURE_INDEX = "Picture index";

        #endregion


        /// <summary>
        /// Value names used with GetIntValue, SetIntValue and the static settings properties, which
        /// store them under this form's type name. Renaming a key, including the spelling used for
        /// the margin colour, stops previously stored values from being read back.
        /// </summary>
        private const string settingsKey_CUSTOMX = "CustomX";
        private const string settingsKey_CUSTOMY = "CustomY";
        private const string settingsKey_CUSTOMRESX = "CustomResX";
        private const string settingsKey_CUSTOMRESY = "CustomResY";
        private const string settingsKey_CROPMETHOD = "CropMethod";
        private const string settingsKey_RATIOMODE = "RatioMode";
        private const string settingsKey_MARIGINCOLOR = "MariginColor";
        private const string settingsKey_OUTPUTFILEKIND = "OutputFileFormatKind";
        private const string settingsKey_OUTPUTFILEFORMAT = "OutputFileFormat";
        private const string settingsKey_OUTPUTFILENAMEFORMAT = "OutFileNameFormat";
        private const string settingsKey_LASTTIMEUSEDFORMAT = "LastTimeUsedFormat";
        private const string settingsKey_JPGQUAL = "JpgQuality";

        /// <summary>
        /// Registry value read by SaveDialog. A stored 0 selects the plain shared save dialog. Any
        /// other result selects the extended image save dialog that also carries a JPEG quality.
        /// </summary>
        private const string registryKey_USEEXSAVEDLG = "UseSaveExDlg";


        /// <summary>
        /// Queue of full image paths that is navigated by CurrentFileIndex. Null means no queue
        /// exists. It is filled either from a multi-file selection or from the supported files in
        /// one directory.
        /// </summary>
        IList<string> filesInCurrentDirectory = null;
        /// <summary>
        /// True while the shown image came from the clipboard. In that state the file navigation
        /// methods do nothing, CurrentFileIndex does not build a directory queue, and the default
        /// save extension is bmp.
        /// </summary>
        private bool bPastedFromClipboard = false;

        /// <summary>
        /// Registry of target ratio and resolution choices. The same object supplies radio buttons,
        /// menu items and the resolution math that ResetSelections uses.
        /// </summary>
        private MMImageRatios ratios = new MMImageRatios();
        private MMImageCropMethods methods = new MMImageCropMethods();

        /// <summary>
        /// Set by DoOpen when several files were chosen at once. DoSave uses it to step to the next
        /// queued picture after each successful save.
        /// </summary>
        private bool bMultiSelection = false;

        /// <summary>
        /// Registration order of the crop methods and ratios is the order in which their radio
        /// buttons and menu items are created. The two Changed subscriptions make any selection
        /// change re-run ResetSelections.
        /// </summary>
        public DorteRioMainForm()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();

            methods.Add(new MMImageCropMethod(methods, "Truncate", CropMethod.trunc_method));
            methods.Add(new MMImageCropMethod(methods, "Expand with bars", CropMethod.expand_method));
            ratios.Add(new MMImageRatio(ratios, 3, 2, "Photo", RatioMode.ratio_3_2));
            ratios.Add(new IconRatio(ratios, "Icon"));
            ratios.Add(new CurrentDesktopRatio(ratios, "Desktop"));
            ratios.Add(new TotalDesktopRatio(ratios, "All desktops"));
            ratios.Add(new CustomRatio(ratios, "Custom ratio"));
            ratios.Add(new CustomResolution(ratios, "Custom resolution"));
            // The numbers passed here are the starting position of the generated radio buttons
            // inside each group box.
            methods.CreateRadioButtons(cropMethodGroupBox, 10, 16);
            ratios.CreateRadioButtons(ratioGroupBox, 10, 16);
            methods.CreateMenuItems(cropMethodMenuItem);
            ratios.CreateMenuItems(ratioMenuItem);
            methods.Changed += new EventHandler(ResetSelections);
            ratios.Changed += new EventHandler(ResetSelections);
        }

        /// <summary>
        /// Settings are restored only after the base load, so the log messages and the margin
        /// colour setter can reach controls that already exist.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            AddInfoMessage(Translate(APPLICATION_STARTED), null);
            if (LoadSettings())
            {
                AddInfoMessage(Translate(PREVIOUS_SETTINGS_SUCCESSFULLY_RESTORED), null);
            }
        }

        /// <summary>
        /// Runs the base update first, then this form's own enabling and label refresh.
        /// </summary>
        protected override void UpdateControls(object sender, EventArgs e)
        {
            base.UpdateControls(sender, e);
            Photo3x2UpdateControls(sender, e);
        }


        /// <summary>
        /// 1-based position of the shown picture in the queue, read back from the status label's
        /// value. It returns -1 when no queue exists. Setting -1 drops the queue and hides the
        /// label. Setting 0 only makes sure a queue exists and leaves the current picture as it is.
        /// Setting n from 1 upward shows n and opens entry n-1.
        /// </summary>
        public int CurrentFileIndex
        {
            get
            {
                if (filesInCurrentDirectory == null)
                    return -1;

                return Convert.ToInt32(RightStatusLabel.Value);
            }
            set
            {
                if (value == -1)
                {
                    filesInCurrentDirectory = null;
                    RightStatusLabel.Visible = false;
                }
                else
                {
                    BeginUpdate();
                    try
                    {
                        // With no queue yet, a queue is built from the loaded file's directory.
                        // The label then starts at that file's position, for example index 3 is
                        // shown as 4.
                        if (filesInCurrentDirectory == null && !bPastedFromClipboard)
                        {
                            int index = PrepareFileQueue("");
                            if (index >= 0)
                            {
                                RightStatusLabel.Value = index + 1;
                                RightStatusLabel.Prefix = "";
                                RightStatusLabel.Visible = true;
                            }
                        }

                        if (filesInCurrentDirectory != null)
                        {
                            RightStatusLabel.Postfix = "/ " + filesInCurrentDirectory.Count.ToString();

                            // Value 0 stops here. The navigation methods rely on this: they assign
                            // 0 just to create the queue, then read the current position back.
                            if (value > 0)
                            {
                                RightStatusLabel.Value = (value);
                                DoOpen(filesInCurrentDirectory[value - 1]);
                            }
                        }
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }

                // make this manually
                OnResize(null);
            }
        }

        /// <summary>
        /// Handles edits of the status number, wrapping around the ends. Going below 1 (the label
        /// minimum is 0) jumps to the last file. Going past the count, e.g. 8 in a queue of 7,
        /// jumps to the first file. Any value in range opens that file. Changes that arrive while
        /// IsBusy is true are ignored.
        /// </summary>
        public void RightStatusLabelValueChanged(object sender, EventArgs e)
        {
            if (IsBusy)
                return;

            BeginUpdate();
            try
            {
                if (filesInCurrentDirectory != null)
                {
                    int newFileIndex = Convert.ToInt32(RightStatusLabel.Value);

                    if (newFileIndex < 1)
                    {
                        DoLastFile(sender, e);
                    }
                    else if (newFileIndex > filesInCurrentDirectory.Count)
                    {
                        DoFirstFile(sender, e);
                    }
                    else
                    {
                        CurrentFileIndex = newFileIndex;
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        public override void CustomTranslate()
        {
            base.CustomTranslate();
        }

        /// <summary>
        /// Called when an update block starts. It shows a wait message and disables the inputs that
        /// could start another action on the picture.
        /// </summary>
        protected override void OnBeginUpdate()
        {
            StatusBarMessage = Translate(PLEASE_WAIT);

            cropMethodGroupBox.Enabled = false;
            ratioGroupBox.Enabled = false;
            richTextBox.Enabled = false;
            PictureBox.Enabled = false;
            marginColorButton.Enabled = false;
            RightStatusLabel.Enabled = false;
        }

        /// <summary>
        /// Polls the picture box every 100 ms until it is no longer busy. It pumps window messages
        /// so the UI keeps painting and adds one dot to the status message per round. The result is
        /// the picture box's report of whether its last action succeeded.
        /// </summary>
        private bool WaitUntilPictureBusy()
        {
            while (PictureBox.Busy)
            {
                StatusBarMessage += ".";
                Application.DoEvents();
                Thread.Sleep(100);
            }

            return PictureBox.bLastActionOk;
        }

        /// <summary>
        /// Called when an update block ends. It re-enables everything, then disables the picture
        /// and the settings again if no image is loaded. The rich text box is hidden once the first
        /// update has run.
        /// </summary>
        protected override void OnEndUpdate()
        {
            richTextBox.Visible = false;

            PictureBox.Enabled = true;
            PictureBox.Visible = true;

            ratioGroupBox.Enabled = true;
            cropMethodGroupBox.Enabled = true;
            marginColorButton.Enabled = true;
            RightStatusLabel.Enabled = true;

            this.ActiveControl = PictureBox;
            StatusBarMessage = null;

            if (!PictureBox.Loaded)
            {
                PictureBox.Visible = false;

                ratioGroupBox.Enabled = false;
                cropMethodGroupBox.Enabled = false;
                marginColorButton.Enabled = false;
            }
        }

        /// <summary>
        /// Set by DoOpen: true after a multi-file open, false after a single one.
        /// </summary>
        public bool MultiSelection
        {
            get
            {
                return bMultiSelection;
            }
            set
            {
                bMultiSelection = value;
            }
        }


        MMPictureBox pictureBox = null;
        /// <summary>
        /// Created on first access, outside design mode only, and returns null in the designer. The
        /// new box is put in front in the client panel, and the four move buttons are then brought
        /// to front again so they stay above it. Its error, resize and selection-moved events feed
        /// the log, the layout and the stored frame position.
        /// </summary>
        public MMPictureBox PictureBox
        {
            get {
                if (pictureBox == null)
                {
                    if (!this.DesignMode)
                    {
                        pictureBox = new MMPictureBox();
                        pictureBox.Visible = false;
                        pictureBox.TabStop = false;
                        this.clientPanel.Controls.Add(pictureBox);
                        pictureBox.BringToFront();

                        pictureBox.ContextMenuStrip = contextMenuStrip;
                        
                        pictureBox.OnError += new MilaVia.Types.MMOnError(MMForm.AddErrorMessage);

                        pictureBox.SizeChanged += new EventHandler(DoOnResize);

                        pictureBox.OnSelectionFrameMoved += new EventHandler(OnSelectionChanged);

                        moveLeftButton.BringToFront();
                        moveRightButton.BringToFront();
                        moveTopButton.BringToFront();
                        moveDownButton.BringToFront();
                    }
                }

                return pictureBox; 
            }
        }

        /// <summary>
        /// Image format table shared by all instances and created on first use. It drives the
        /// dialog filters and the mapping from extension to format.
        /// </summary>
        public static MMImageFormats _formats = null;
        public static MMImageFormats Formats { get { if (_formats == null) _formats = new MMImageFormats(); return _formats; } }


        /// <summary>
        /// File name formatter shared by all instances and created on first use.
        /// SetDefaultOutputFormat uses it to propose the save name.
        /// </summary>
        private static MMFileNameFormaters fileNameFormaters = null;
        public static MMFileNameFormaters FileNameFormaters { get { if (fileNameFormaters == null) fileNameFormaters = new MMFileNameFormaters(); return fileNameFormaters; } }


        /// <summary>
        /// Wraps the selection held by the crop method registry. Assigning it may raise that
        /// registry's Changed event, which runs ResetSelections.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MMImageCropMethod SelectedCropMethod
        {
            get { return methods.Selected as MMImageCropMethod; }
            set { methods.Selected = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public MMImageRatio SelectedRatioMode
        {
            get { return ratios.Selected; }
            set { ratios.Selected = value; }
        }


        /// <summary>
        /// The padding colour lives in the picture box. The setter also paints the colour button,
        /// so both stay in step whether the colour comes from settings or from the colour dialog.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Color MariginColor
        {
            get
            {
                return PictureBox.MariginColor;
            }
            set
            {
                marginColorButton.BackColor = value;
                PictureBox.MariginColor = value;
            }
        }

        /// <summary>
        /// Last relative frame position along each axis. OnSelectionChanged records it, and
        /// ResetSelections applies it again after the geometry is recomputed, so a ratio or
        /// rotation change keeps the frame at about the same relative place.
        /// </summary>
        private float prevFromLeftRelative = 0.0F;
        private float prevFromTopRelative = 0.0F;

        MMLabelNumericUpDownLabel _rightStatusLabel;
        /// <summary>
        /// Numeric status control created on first access. A minimum of 0 lets the user step below
        /// 1, which RightStatusLabelValueChanged turns into a jump to the last file. It stays
        /// hidden until a queue exists.
        /// </summary>
        public MMLabelNumericUpDownLabel RightStatusLabel
        {
            get
            {
                if (_rightStatusLabel == null)
                {
                    _rightStatusLabel = new MMLabelNumericUpDownLabel();
                    _rightStatusLabel.Prefix = "";
                    _rightStatusLabel.Postfix = "";
                    _rightStatusLabel.Minimum = 0;
                    _rightStatusLabel.Maximum = 1000000;
                    _rightStatusLabel.Value = 1;
                    _rightStatusLabel.Visible = false;
                    _rightStatusLabel.ValueChanged += new EventHandler(this.RightStatusLabelValueChanged);
                }

                return _rightStatusLabel;
            }
        }

        protected override Control MainStatusRightControl
        {
            get { return RightStatusLabel; }
        }

        /// <summary>
        /// Reads the stored int, with 0 as default, and casts it to the enum. The cast itself does
        /// not reject numbers outside the enum, so such a value is returned as is and then matches
        /// neither named kind in SetDefaultOutputFormat.
        /// </summary>
        public static FileNameFormatKind DefaultOutputFileNameFormatKind
        {
            get
            {
                int index = MMApplication.GetSettings().GetIntValue(typeof(DorteRioMainForm).Name, settingsKey_OUTPUTFILEKIND, 0);
                FileNameFormatKind tempMode = FileNameFormatKind.fnfk_the_same;

                try
                {
                    tempMode = (FileNameFormatKind)index;
                } catch (Exception e) {
                    MMApplication.DoAddLogMessage("Photo3x2", e.Message, MMLogMessageType.Error);
                }

                return tempMode;
            }
            set
            {
                MMApplication.GetSettings().SetIntValue(typeof(DorteRioMainForm).Name, settingsKey_OUTPUTFILEKIND, (int)value);
            }
        }

        /// <summary>
        /// Extension of the last successful save, written by DoSave. It is null until the first
        /// save.
        /// </summary>
        public static string LastTimeUsedFormat
        {
            get { return MMApplication.GetSettings().GetStringValue(typeof(DorteRioMainForm).Name, settingsKey_LASTTIMEUSEDFORMAT, null); }
            set { MMApplication.GetSettings().SetStringValue(typeof(DorteRioMainForm).Name, settingsKey_LASTTIMEUSEDFORMAT, value); }
        }



        /// <summary>
        /// Pattern passed to FileNameFormaters.FormatString to build the proposed save name. It
        /// defaults to the formatter's FF_old_format.
        /// </summary>
        public static string DefaultOutputFileNameFormat
        {
            get { return MMApplication.GetSettings().GetStringValue(typeof(DorteRioMainForm).Name, settingsKey_OUTPUTFILENAMEFORMAT, MMFileNameFormaters.FF_old_format); }
            set { MMApplication.GetSettings().SetStringValue(typeof(DorteRioMainForm).Name, settingsKey_OUTPUTFILENAMEFORMAT, value); }
        }


        public static string DefaultOutputExtension
        {
            get { return MMApplication.GetSettings().GetStringValue(typeof(DorteRioMainForm).Name, settingsKey_OUTPUTFILEFORMAT, null); }
            set { MMApplication.GetSettings().SetStringValue(typeof(DorteRioMainForm).Name, settingsKey_OUTPUTFILEFORMAT, value); }
        }

        /// <summary>
        /// Prepares the save dialog's filter, selected format and proposed name. The extension is
        /// resolved in this order: stored choice for the configured kind, then bmp for a clipboard
        /// image, then the loaded file's extension, then bmp. The icon ratio overrides all of these
        /// with ico. Example: kind fnfk_set with a stored png gives png, but with the Icon ratio
        /// selected it gives ico.
        /// </summary>
        public void SetDefaultOutputFormat(string loadedFileName, SaveFileDialog saveDialog)
        {
            saveDialog.Filter = Formats.GetFileDialogFilter(MMFileOperationSupported.operation_Save);
            // These two flags go to the SaveDialog property. In DoSave that is the same dialog
            // object that is passed in.
            this.SaveDialog.OverwritePrompt = true;
            this.SaveDialog.AddExtension = true;

            string extension = null;

            if (DefaultOutputFileNameFormatKind == FileNameFormatKind.fnfk_last_used)
            {
                extension = LastTimeUsedFormat;
            }
            else if (DefaultOutputFileNameFormatKind == FileNameFormatKind.fnfk_set)
            {
                extension = DefaultOutputExtension;
            }

            if (String.IsNullOrEmpty(extension))
            {
                if (this.bPastedFromClipboard)
                {
                    extension = "bmp";
                }
                else if (!String.IsNullOrEmpty(loadedFileName))
                {
                    extension = Path.GetExtension(loadedFileName);
                }
                else
                {
                    extension = "bmp";
                }
            }

            if (this.SelectedRatioMode.RatioMode == RatioMode.ratio_icon)
            {
                extension = "ico";
            }

            {
                // An extension unknown to the format table falls back to bmp. FilterIndex is
                // 1-based while IndexOf is 0-based, hence the +1, so the first format is filter 1.
                MMImageFormat fileFormat = Formats.GetImageFormatFromExtension(extension);
                if (fileFormat == null)
                    fileFormat = Formats.GetImageFormatFromExtension("bmp");

                if (fileFormat != null)
                {
                    saveDialog.FilterIndex = Formats.IndexOf(fileFormat) + 1;
                }
            }

            // A clipboard image has no loaded file name, so the dialog keeps whatever name it held
            // before.
            if (!String.IsNullOrEmpty(loadedFileName))
            {
                saveDialog.FileName =  FileNameFormaters.FormatString(DefaultOutputFileNameFormat, null);
            }
        }

        /// <summary>
        /// Restores the crop method, ratio, custom ratio, custom resolution and margin colour. Each
        /// value has a default: truncate, 3:2, 1:1, 1x1 and the current colour. Setting the
        /// selections can trigger ResetSelections, which returns at once while no image is loaded.
        /// Any exception is logged and makes the method return false, so OnLoad skips its success
        /// message.
        /// </summary>
        private bool LoadSettings()
        {
            try
            {
                SelectedCropMethod = methods.FindDesiredMethod((CropMethod)GetIntValue(settingsKey_CROPMETHOD, Convert.ToInt32(CropMethod.trunc_method)));
                SelectedRatioMode = ratios.FindDesiredRatio((RatioMode)GetIntValue(settingsKey_RATIOMODE, Convert.ToInt32(RatioMode.ratio_3_2)));

                CustomRatio customRatio = ratios.FindDesiredRatio(RatioMode.ratio_custom) as CustomRatio;
                if (customRatio != null)
                {
                    customRatio.SetRatioX(GetIntValue(settingsKey_CUSTOMX, 1));
                    customRatio.SetRatioY(GetIntValue(settingsKey_CUSTOMY, 1));
                }

                CustomResolution customResolution = ratios.FindDesiredRatio(RatioMode.ratio_custom_res) as CustomResolution;
                if (customResolution != null)
                {
                    customResolution.SetResolutionX(GetIntValue(settingsKey_CUSTOMRESX, 1));
                    customResolution.SetResolutionY(GetIntValue(settingsKey_CUSTOMRESY, 1));
                }

                MariginColor = GetColorValue(settingsKey_MARIGINCOLOR, MariginColor);
            }
            catch (Exception e)
            {
                AddErrorMessage(e.Message, e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mirror of LoadSettings. A null selection simply leaves its stored value as it was.
        /// </summary>
        private bool SaveSettings()
        {
            try
            {
                if (SelectedCropMethod != null)
                {
                    SetIntValue(settingsKey_CROPMETHOD, Convert.ToInt32(SelectedCropMethod.CropMethod));
                }

                if (SelectedRatioMode != null)
                {
                    SetIntValue(settingsKey_RATIOMODE, Convert.ToInt32(SelectedRatioMode.RatioMode));
                }

                MMImageRatio customRatio = ratios.FindDesiredRatio(RatioMode.ratio_custom);
                if (customRatio != null)
                {
                    SetIntValue(settingsKey_CUSTOMX, Convert.ToInt32(customRatio.RatioX));
                    SetIntValue(settingsKey_CUSTOMY, Convert.ToInt32(customRatio.RatioY));
                }

                CustomResolution customResolution = ratios.FindDesiredRatio(RatioMode.ratio_custom_res) as CustomResolution;
                if (customResolution != null)
                {
                    SetIntValue(settingsKey_CUSTOMRESX, Convert.ToInt32(customResolution.GetOutputImageResolution().x));
                    SetIntValue(settingsKey_CUSTOMRESY, Convert.ToInt32(customResolution.GetOutputImageResolution().y));
                }

                SetColorValue(settingsKey_MARIGINCOLOR, MariginColor);
            }
            catch (Exception e)
            {
                AddErrorMessage(e.Message, e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Called when the frame is moved. A relative position is stored only for an axis whose
        /// maximum offset is above zero. An axis where the frame cannot move therefore keeps the
        /// value it had before instead of being overwritten.
        /// </summary>
        private void OnSelectionChanged(Object sender, EventArgs e)
        {
            if (PictureBox != null)
            {
                if (PictureBox.MaxFromLeft > 0)
                {
                    prevFromLeftRelative = PictureBox.FromLeftRelative;
                }
                if (PictureBox.MaxFromTop > 0)
                {
                    prevFromTopRelative = PictureBox.FromTopRelative;
                }
            }
        }

        /// <summary>
        /// Recomputes the crop or pad geometry after the image, ratio, crop method, rotation or
        /// flip changes. Exceptions inside go to the log, and layout and control state are still
        /// refreshed in finally.
        /// </summary>
        private void ResetSelections(Object sender, EventArgs e)
        {
            // Nothing can be computed without both selections and an image, e.g. during
            // LoadSettings before anything is opened.
            if (SelectedRatioMode == null || SelectedCropMethod == null || !PictureBox.Loaded)
            {
                return;
            }

            try
            {
                // The ratio registry needs the crop method and the current image size before its
                // desired and output resolutions are queried.
                this.ratios.CropMethod = SelectedCropMethod.CropMethod;
                this.ratios.ImageWidth = PictureBox.ImageResolution.x;
                this.ratios.ImageHeight = PictureBox.ImageResolution.y;

                MMImageRes res = SelectedRatioMode.GetDesiredImageResolution();
                MMImageRes resOut = SelectedRatioMode.GetOutputImageResolution();

                // Rejects results whose pixel area exceeds DorteRio.maxres, e.g. 10000x10000 =
                // 100,000,000 pixels, before any padding is applied.
                if (res.x * res.y > DorteRio.maxres)
                {                   
                    AddErrorMessage(String.Format(Translate("Resolution {0} is not supported"), res.ToString()), null);
                    return;
                }

                // This branch runs when the chosen ratio numbers exceed the image size, which
                // happens with a custom resolution larger than the picture. The image is then
                // drawn with nearest-neighbour sampling, and the size difference on each axis is
                // passed, vertical first, with a zero difference passed as -1. Example: desired
                // 64x64 on a 32x64 image gives ChangeImageProperties(-1, 32, colour).
                if (SelectedRatioMode.RatioX > PictureBox.ImageResolution.x || SelectedRatioMode.RatioY > PictureBox.ImageResolution.y)
                {
                    PictureBox.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;

                    int difference = Convert.ToInt32(res.x - PictureBox.ImageResolution.x);
                    if (difference == 0)
                        difference = -1;

                    int differenceY = Convert.ToInt32(res.y - PictureBox.ImageResolution.y);
                    if (differenceY == 0)
                        differenceY = -1;

                    PictureBox.ChangeImageProperties(differenceY, difference, MariginColor);
                }
                else
                {
                    PictureBox.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;

                    // Expand mode pads only one axis, the one where the desired size exceeds the
                    // image. Example: a 1000x800 image with a desired 1200x800 calls
                    // ChangeImageProperties(0, 200, colour). Otherwise the height difference is
                    // passed.
                    if (SelectedCropMethod.CropMethod == CropMethod.expand_method)
                    {
                        if (res.x > PictureBox.ImageResolution.x)
                        {
                            PictureBox.ChangeImageProperties(0, Convert.ToInt32(res.x - PictureBox.ImageResolution.x), MariginColor);
                        }
                        else
                        {
                            PictureBox.ChangeImageProperties(Convert.ToInt32(res.y - PictureBox.ImageResolution.y), 0, MariginColor);
                        }
                    }
                    else
                    {
                        // Truncate mode calls ChangeImageProperties(0, -1) when top or bottom bars
                        // are present and (-1, 0) when left or right bars are present. Each call
                        // is skipped while the matching bars are absent.
                        if (PictureBox.TopMarigin > 0 || PictureBox.BottomMarigin > 0)
                        {
                            PictureBox.ChangeImageProperties(0, -1, MariginColor);
                        }

                        if (PictureBox.LeftMarigin > 0 || PictureBox.RightMarigin > 0)
                        {
                            PictureBox.ChangeImageProperties(-1, 0, MariginColor);
                        }
                    }
                }

                // A zero or negative dimension, e.g. from a custom ratio with a zero side, means
                // no valid frame exists. The picture is disabled instead of receiving it.
                if (res.x > 0 && res.y > 0)
                {
                    PictureBox.DesiredResolution = res;
                    this.PictureBox.OutputRes = resOut;
                    PictureBox.FromTopRelative = prevFromTopRelative;
                    PictureBox.FromLeftRelative = prevFromLeftRelative;

                    PictureBox.Enabled = true;
                }
                else
                {
                    AddWarningMessage(Translate(SELECTED_DESIRED_RATIO_IS_INVALID), null);
                    PictureBox.Enabled = false;
                }
            }
            catch (Exception exception) { AddErrorMessage(exception.Message, null); }
            finally
            {
                DoOnResize(sender, e);
                UpdateControls();
            }
        }

        /// <summary>
        /// Each move button is enabled only while the frame can still move that way: left needs
        /// FromLeft above 0 and right needs FromLeft below MaxFromLeft, and likewise vertically. A
        /// button is shown only when movement along its axis is possible at all.
        /// </summary>
        private void UpdateMoveButtons(Object sender, EventArgs e)
        {
            bool bShowMoveButtons = PictureBox.Loaded && !IsBusy;

            moveLeftButton.Enabled = bShowMoveButtons && PictureBox.FromLeft > 0;
            moveRightButton.Enabled = bShowMoveButtons && PictureBox.FromLeft < PictureBox.MaxFromLeft;

            moveTopButton.Enabled = bShowMoveButtons && PictureBox.FromTop > 0;
            moveDownButton.Enabled = bShowMoveButtons && PictureBox.FromTop < PictureBox.MaxFromTop;

            if (PictureBox.Loaded)
            {
                moveLeftButton.Visible = PictureBox.IsHorizontalMovePossible;
                moveRightButton.Visible = PictureBox.IsHorizontalMovePossible;
                moveTopButton.Visible = PictureBox.IsVerticalMovePossible;
                moveDownButton.Visible = PictureBox.IsVerticalMovePossible;
            }
            else
            {
                moveLeftButton.Visible = false;
                moveRightButton.Visible = false;
                moveTopButton.Visible = false;
                moveDownButton.Visible = false;
            }
        }

        /// <summary>
        /// Refreshes every piece of state-dependent UI. This includes enabled flags, picture
        /// information labels, the colour button, the visibility of the queue label and the log
        /// view. It runs after the base UpdateControls.
        /// </summary>
        private void Photo3x2UpdateControls(Object sender, EventArgs e)
        {
            bool bEnable = PictureBox.Loaded && !IsBusy;

            loadedPictureGroupBox.Enabled = bEnable;
            cropMethodGroupBox.Enabled = bEnable;
            ratioGroupBox.Enabled = bEnable;
            marginColorButton.Enabled = bEnable;
            rotateButton.Enabled = bEnable;
            mirrorButton.Enabled = bEnable;

            ratios.UpdateControls();
            methods.UpdateControls();


            UpdateMoveButtons(sender, e);

            if (bEnable)
            {
                string fileName = null;

                if (!String.IsNullOrEmpty(PictureBox.LoadedImageFileName))
                {
                    fileName = PictureBox.LoadedImageFileName;
                }
                else
                {
                    fileName = Translate(IMAGE_PASTED_FROM_CLIPBOARD);
                }

                bool bShortened = false;
                // FitText shortens the name to the box width using the "..." marker. The full name
                // is then offered as the tool tip.
                this.fileNameTextBox.Text = MMUtils.FitText(fileName, fileNameTextBox.Width, fileNameTextBox.Font, "...", ref bShortened);

                if (bShortened)
                {
                    toolTip.SetToolTip(fileNameTextBox, fileName);
                }

                imageSizeLabel.Text = Translate("Image size:") + " " + PictureBox.ImageResolution.ToString();
                imageAspectRatioLabel.Text = Translate("Image aspect ratio:") + " " + PictureBox.ImageAspectRatioAsString;
                // Orientation is read in degrees: 90 is shown as right, 270 as left and 180 as
                // upside down. Any other value is shown as original.
                string tempOrientation = Translate("original");
                if (pictureBox.ImageOrientation == 90)
                {
                    tempOrientation = Translate("90 degrees right");
                }
                else if (pictureBox.ImageOrientation == 270)
                {
                    tempOrientation = Translate("90 degrees left");
                }
                else if (pictureBox.ImageOrientation == 180)
                {
                    tempOrientation = Translate("upside down");
                }
                rotateButton.Text = Translate("Image orientation:") + " " + tempOrientation;

                if (pictureBox.Mirrored)
                {
                    mirrorButton.Text = Translate("Flipped horizontally:") + " " + Translate("Yes");
                }
                else
                {
                    mirrorButton.Text = Translate("Flipped horizontally:") + " " + Translate("No");
                }
            }
            if (!PictureBox.Loaded)
            {
                fileNameTextBox.Text = "";
                imageSizeLabel.Text = Translate("Image size:") + " - ";
                imageAspectRatioLabel.Text = Translate("Image aspect ratio:") + " - ";
                rotateButton.Text = Translate("Image orientation:") + " - ";
                mirrorButton.Text = Translate("Flipped horizontally:") + " - ";
                // Zeroing the registry's image size keeps later ratio queries from using the
                // dimensions of a picture that is no longer shown.
                ratios.ImageHeight = 0;
                ratios.ImageWidth = 0;
            }

            if (SelectedCropMethod != null)
            {
                // The colour button matters only in expand mode, where bars are drawn, so it is
                // hidden for truncate.
                marginColorButton.Visible = SelectedCropMethod.CropMethod == CropMethod.expand_method;
            }
            if (marginColorButton.Enabled)
            {
                marginColorButton.BackColor = MariginColor;
            }
            else
            {
                marginColorButton.BackColor = System.Drawing.SystemColors.InactiveBorder;
            }

            // The label is shown only while a queue exists. CurrentFileIndex is then a label
            // value, normally 1 or more.
            if (this.filesInCurrentDirectory != null && CurrentFileIndex >= 0)
            {
                RightStatusLabel.Visible = true;
            }
            else
            {
                RightStatusLabel.Visible = false;
            }

            MMLogView.Enabled = !IsBusy;
        }

        /// <summary>
        /// Tool tips are set again here because the designer assigned untranslated texts.
        /// </summary>
        public override void OnTranslate()
        {
            base.OnTranslate();

            toolTip.SetToolTip(marginColorButton, Translate(CLICK_HERE_TO_CHANGE_MARGIN_COLOR));
            toolTip.SetToolTip(rotateButton, Translate(CLICK_HERE_TO_ROTATE_IMAGE));
            toolTip.SetToolTip(mirrorButton, Translate(CLICK_HERE_TO_FLIP_IMAGE));
            toolTip.SetToolTip(moveLeftButton, Translate(MOVE_SEL_TO_THE_LEFT));
            toolTip.SetToolTip(moveTopButton, Translate(MOVE_SEL_TO_THE_TOP));
            toolTip.SetToolTip(moveRightButton, Translate(MOVE_SEL_TO_THE_RIGHT));
            toolTip.SetToolTip(moveDownButton, Translate(MOVE_SEL_TO_THE_BOTTOM));
        }

        /// <summary>
        /// Lays out once more after the form is first shown, when the panels have their final
        /// sizes.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            OnResize(e);
        }

        /// <summary>
        /// Availability callback named in the menu attribute of DoExit. Closing is offered only
        /// while not busy.
        /// </summary>
        public void CanDoClose(ref UpadateCommandStruct updateCommandStruct)
        {
            updateCommandStruct.enabled = !IsBusy;
        }

        [MMMainMenu("File|{100}Close...", "exit", "CanDoClose")]
        public override void DoExit(Object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Builds the queue from an explicit selection of two or more files, replacing any existing
        /// list, and returns 0. A single file or a null array leaves the queue untouched and
        /// returns -1.
        /// </summary>
        private int PrepareFileQueue(string[] selectedFileNames)
        {
            int index = -1;

            if (selectedFileNames != null && selectedFileNames.Length > 1)
            {
                if (filesInCurrentDirectory == null)
                {
                    filesInCurrentDirectory = new List<string>();
                }

                filesInCurrentDirectory.Clear();

                foreach (string file in selectedFileNames)
                {
                    filesInCurrentDirectory.Add(file);
                }

                index = 0;
            }

            return index;
        }

        /// <summary>
        /// Builds a queue only when none exists. It scans one directory, by default the loaded
        /// file's directory, and keeps files whose extension the format table knows. It returns the
        /// 0-based position of the loaded file, -1 when that file is not found, and -1 on any IO
        /// error.
        /// </summary>
        private int PrepareFileQueue(string startupDirectory)
        {
            int index = -1;

            try
            {
                if (filesInCurrentDirectory == null)
                {
                    if (String.IsNullOrEmpty(startupDirectory) && !String.IsNullOrEmpty(PictureBox.LoadedImageFileName))
                    {
                        FileInfo fileInfo = new FileInfo(PictureBox.LoadedImageFileName);
                        startupDirectory = fileInfo.DirectoryName;
                    }

                    // A clipboard image with no directory given has nothing to scan.
                    if (String.IsNullOrEmpty(startupDirectory))
                        return index;

                    DirectoryInfo dirInfo = new DirectoryInfo(startupDirectory);

                    FileInfo[] filesInfo = dirInfo.GetFiles();
                    filesInCurrentDirectory = new List<string>();

                    foreach (FileInfo fileInfo in filesInfo)
                    {
                        MMFileFormat fileFormat = Formats.GetFileFormatFromExtension(fileInfo.Extension);
                        if (fileFormat != null)
                        {
                            filesInCurrentDirectory.Add(fileInfo.FullName);
                        }

                        if (fileInfo.FullName == PictureBox.LoadedImageFileName)
                        {
                            index = filesInCurrentDirectory.Count - 1;
                        }
                    }
                }

                return index;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Jumps to the first queued file. Through CurrentFileIndex this first builds a queue if
        /// needed. Does nothing for a clipboard image.
        /// </summary>
        public void DoFirstFile(Object sender, EventArgs e)
        {
            if (bPastedFromClipboard)
                return;

            BeginUpdate();
            try
            {
                CurrentFileIndex = 1;
            }
            finally
            {
                EndUpdate();
            }
        }

        public void DoLastFile(Object sender, EventArgs e)
        {
            if (bPastedFromClipboard)
                return;

            BeginUpdate();
            try
            {
                // Assigning 0 only ensures a queue exists, so the count below is available.
                CurrentFileIndex = 0;

                if (filesInCurrentDirectory != null)
                {
                    CurrentFileIndex = filesInCurrentDirectory.Count;
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Steps forward one file, wrapping from the last to the first. Example: with 5 files at
        /// position 5, DoFirstFile opens file 1.
        /// </summary>
        public void DoNextFile(Object sender, EventArgs e)
        {
            if (bPastedFromClipboard)
                return;

            BeginUpdate();
            try
            {
                // After this assignment the getter still returns the current position, because 0
                // creates the queue without changing the label.
                CurrentFileIndex = 0;

                if (filesInCurrentDirectory != null)
                {
                    if (CurrentFileIndex < filesInCurrentDirectory.Count)
                    {
                        CurrentFileIndex++;
                    }
                    else
                    {
                        DoFirstFile(sender, e);
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Steps back one file, wrapping from position 1 to the last file.
        /// </summary>
        public void DoPrevFile(Object sender, EventArgs e)
        {
            if (bPastedFromClipboard)
                return;

            BeginUpdate();
            try
            {
                CurrentFileIndex = 0;

                if (filesInCurrentDirectory != null)
                {
                    if (CurrentFileIndex > 1)
                    {
                        CurrentFileIndex--;
                    }
                    else
                    {
                        DoLastFile(sender, e);
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Several files replace the queue and open the first one, and a single file is opened
        /// directly. The first name is written into the open dialog so it starts there next time.
        /// </summary>
        private void DoOpen(string[] files)
        {
            if (files != null && files.Length > 0)
            {
                MMForm.OpenFileDialog.FileName = files[0];

                if (files.Length > 1)
                {
                    // The queue is dropped first so that the 1 assigned after PrepareFileQueue
                    // opens the new list instead of extending an old one.
                    CurrentFileIndex = -1;
                    PrepareFileQueue(files);
                    CurrentFileIndex = 1;
                    this.MultiSelection = true;
                }
                else
                {
                    DoOpen(MMForm.OpenFileDialog.FileName);
                    this.MultiSelection = false;
                }
            }
        }

        /// <summary>
        /// Loads one file and waits for the picture box to finish. The clipboard flag is cleared
        /// only if an image is actually loaded. ResetSelections then builds the frame. Errors are
        /// logged and EndUpdate always runs.
        /// </summary>
        private void DoOpen(string FileName)
        {
            try
            {
                BeginUpdate();

                if (PictureBox.LoadFromFile(FileName))
                {
                    WaitUntilPictureBusy();

                    if (PictureBox.Loaded)
                    {
                        bPastedFromClipboard = false;
                        AddInfoMessage(String.Format(Translate(LOADED_PICTURE_s), FileName), null);
                    }

                    ResetSelections(null, null);
                }
            }
            catch (Exception e)
            {
                AddErrorMessage(e.Message, null);
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Menu, tool bar and Ctrl+O entry point. The queue is dropped before the selected names
        /// are handed on, so a new selection never mixes with an old directory queue.
        /// </summary>
        [MMMainMenu("File|{10}Open...", "open", "CanDoOpen")]
        [MMMainTool("Open...", "open", "CanDoOpen")]
        public void DoOpen(Object sender, EventArgs e)
        {
            if (this.CanDoOpen())
            {
                try
                {
                    MMForm.OpenFileDialog.Filter = Formats.GetFileDialogFilter(MMFileOperationSupported.operation_Open);
                    MMForm.OpenFileDialog.Title = Translate(PLEASE_SELECT_PICTURES_TO_LOAD);
                    MMForm.OpenFileDialog.CheckFileExists = true;
                    MMForm.OpenFileDialog.CheckPathExists = true;
                    MMForm.OpenFileDialog.Multiselect = true;

                    if (MMForm.OpenFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        CurrentFileIndex = -1;
                        DoOpen(MMForm.OpenFileDialog.FileNames);
                    }
                }
                catch (Exception exception)
                {
                    AddErrorMessage(Translate(FAILED_TO_LOAD_IMAGE) + ", " + exception.Message, null);
                }
            }
        }

        /// <summary>
        /// The CanDo callbacks below are the names given in the menu and tool attributes. Each one
        /// passes the matching private check into the update structure.
        /// </summary>
        public void CanDoOpen(ref UpadateCommandStruct updateCommandStruct)
        {
            updateCommandStruct.enabled = this.CanDoOpen();
        }

        public void CanDoPaste(ref UpadateCommandStruct updateCommandStruct)
        {
            updateCommandStruct.enabled = this.CanDoPaste();
        }

        public void CanDoCopy(ref UpadateCommandStruct updateCommandStruct)
        {
            updateCommandStruct.enabled = this.CanDoCopy();
        }

        public void CanDoSave(ref UpadateCommandStruct updateCommandStruct)
        {
            updateCommandStruct.enabled = this.CanDoSave();
        }

        public void CanDoSetWallpaper(ref UpadateCommandStruct updateCommandStruct)
        {
            updateCommandStruct.enabled = this.CanDoSetWallpaper();
        }

        public void CanDoRestoreWallpaper(ref UpadateCommandStruct updateCommandStruct)
        {
            updateCommandStruct.enabled = this.CanDoRestoreWallpaper();
        }

        /// <summary>
        /// Saving needs an idle form, an enabled ratio choice and a loaded image.
        /// </summary>
        private bool CanDoSave()
        {
            if (IsBusy)
                return false;

            if (SelectedRatioMode == null)
                return false;

            if (!SelectedRatioMode.Enabled)
                return false;

            if (!PictureBox.Loaded)
                return false;

            return true;
        }

        private bool CanDoPaste()
        {
            if (IsBusy)
                return false;

            if (!Clipboard.ContainsImage())
                return false;

            return true;
        }

        private bool CanDoCopy()
        {
            if (IsBusy)
                return false;

            if (!PictureBox.Loaded)
                return false;

            return true;
        }

        private bool CanDoOpen()
        {
            if (IsBusy)
                return false;

            return true;
        }

        /// <summary>
        /// Wallpaper is offered only with the Desktop or All desktops ratio, an idle form and a
        /// loaded image.
        /// </summary>
        private bool CanDoSetWallpaper()
        {
            if (IsBusy)
                return false;

            if (SelectedRatioMode == null)
                return false;

            if (SelectedRatioMode.RatioMode != RatioMode.ratio_desktop_res && SelectedRatioMode.RatioMode != RatioMode.ratio_desktop_total)
                return false;

            if (!PictureBox.Loaded)
                return false;

            return true;
        }

        private bool CanDoRestoreWallpaper()
        {
            if (IsBusy)
                return false;

            return true;
        }

        /// <summary>
        /// Picks the dialog used for saving. A registry value of 0 gives the shared plain dialog.
        /// Otherwise one extended dialog is created on first use, centred on the parent, and its
        /// inner SaveFileDialog is returned, so the filter, name and index set on it are what the
        /// extended dialog shows.
        /// </summary>
        private SaveFileDialog SaveDialog
        {
            get
            {
                if (GetRegistryValue(registryKey_USEEXSAVEDLG, MMRegistry.MMKeyNotFound) == 0)
                {
                    return MMForm.SaveFileDialog;
                }

                if (imageSaveDialog == null)
                {
                    imageSaveDialog = new MMSaveImageFileDialog();
                    imageSaveDialog.StartLocation = AddonWindowLocation.CenterParent;
                }

                return imageSaveDialog.FileDialog as SaveFileDialog;
            }
        }

        private MMSaveImageFileDialog imageSaveDialog = null;

        /// <summary>
        /// Uses the extended dialog once it exists. It loads the stored JPEG quality first and
        /// stores the quality again only when the user confirms with OK.
        /// </summary>
        private DialogResult ShowSaveDialog()
        {
            if (imageSaveDialog != null)
            {
                imageSaveDialog.JpgQuality = GetIntValue(settingsKey_JPGQUAL, imageSaveDialog.JpgQuality);

                DialogResult result = imageSaveDialog.ShowDialog(this);

                if (result == DialogResult.OK)
                {
                    SetIntValue(settingsKey_JPGQUAL, imageSaveDialog.JpgQuality);
                }

                return result;
            }

            return MMForm.SaveFileDialog.ShowDialog();
        }

        /// <summary>
        /// Encoder settings exist only for JPEG and only with the extended dialog, which supplies
        /// the quality. In every other case null is passed to SaveToFile. A new EncoderParameters
        /// holds one slot, which index 0 fills.
        /// </summary>
        private EncoderParameters GetEncoderParameters(ImageFormat format)
        {
            if (imageSaveDialog == null)
                return null;

            if (format == ImageFormat.Jpeg)
            {
                EncoderParameters encoderParams = new EncoderParameters();
                encoderParams.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, imageSaveDialog.JpgQuality);
                return encoderParams;
            }

            return null;
        }

        /// <summary>
        /// Saves the current selection. It asks for confirmation when the output size equals the
        /// source size, requires a square output for icons, replaces the extension with the chosen
        /// format's, asks before overwriting, and logs the result. In a multi-file batch it then
        /// advances to the next picture.
        /// </summary>
        [MMMainTool("Save as...", "save", "CanDoSave")]
        [MMMainMenu("File|{20}Save...", "save", "CanDoSave")]
        public void DoSave(Object sender, EventArgs e)
        {
            if (CanDoSave())
            {
                // MMUtils.CompareAsInt compares the desired and source sizes as integers. Equal
                // sizes mean saving would produce the same resolution as the source, so the user
                // confirms first. Clipboard images skip this check.
                if (!bPastedFromClipboard && MMUtils.CompareAsInt(PictureBox.DesiredResolution.x, PictureBox.ImageResolution.x) && MMUtils.CompareAsInt(PictureBox.DesiredResolution.y, PictureBox.ImageResolution.y))
                {
                    StringBuilder warningMsg = new StringBuilder();
                    warningMsg.AppendLine(String.Format(Translate(SELECTED_OUTPUT_RES_s_IS_THE_SAME_AS_ORG_RES_s_), PictureBox.DesiredResolution.ToString(), PictureBox.ImageResolution.ToString()));
                    warningMsg.AppendLine(Translate(PRESS_OK_TO_CONTINUE_AND_SAVE_THE_PICTURE));

                    if (MessageBox.Show(this, warningMsg.ToString(), Translate(PLEASE_CONFIRM_SELECTION), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                        return;
                }

                SaveDialog.Filter = Formats.GetFileDialogFilter(MMFileOperationSupported.operation_Save);
                SaveDialog.OverwritePrompt = true;
                SaveDialog.AddExtension = true;

                // This runs after the filter is set on the same dialog, and it reselects the
                // format and proposes the file name.
                SetDefaultOutputFormat(pictureBox.LoadedImageFileName, SaveDialog);

                bool bSaved = false;
                if (ShowSaveDialog() == DialogResult.OK)
                {
                    // FilterIndex is 1-based, so filter 1 maps to format 0.
                    MMImageFormat imageFormat = Formats.GetFormatAtIndex(SaveDialog.FilterIndex - 1);

                    // Icons need square output: a desired 32x32 passes, while 48x32 shows an error
                    // and aborts the save.
                    if ((imageFormat.ImageFormat == ImageFormat.Icon) && (PictureBox.DesiredResolution.x != PictureBox.DesiredResolution.y))
                    {
                        MessageBox.Show(this, Translate(ICON_SELECTED_NOT_SQUARE), Translate(UNABLE_TO_PERFORM_ACTION), MessageBoxButtons.OK, MessageBoxIcon.Error);

                        return;
                    }

                    if (imageFormat != null && !String.IsNullOrEmpty(imageFormat.Extension))
                    {
                        try
                        {
                            string newFileName = Path.ChangeExtension(SaveDialog.FileName, imageFormat.Extension);

                            if (File.Exists(newFileName))
                            {
                                // The dialog's overwrite prompt covers only the name as typed, so
                                // an existing file under the changed extension is deleted only
                                // once the user agrees.
                                if (newFileName == SaveDialog.FileName || MessageBox.Show(this, String.Format(Translate(FILE_s_EXISTS_PRESS_OK_TO_OVERWRITE_IT), newFileName), Translate(PLEASE_CONFIRM_SELECTION), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                                    File.Delete(newFileName);
                            }

                            // Reaching here with the file still present means the user declined
                            // the overwrite or deletion did not take effect, and the save is
                            // refused.
                            if (!File.Exists(newFileName))
                            {
                                BeginUpdate();
                                try
                                {
                                    if (PictureBox.SaveToFile(newFileName, imageFormat.ImageFormat, GetEncoderParameters(imageFormat.ImageFormat)))
                                    {
                                        bSaved = true;
                                        // The extension is recorded when SaveToFile accepts the
                                        // job, which happens before the wait below. fnfk_last_used
                                        // picks it up on the next save.
                                        LastTimeUsedFormat = imageFormat.Extension;

                                        if (WaitUntilPictureBusy())
                                        {
                                            AddInfoMessage(String.Format(Translate(SAVED_PICTURE_s), newFileName), null);
                                        }
                                    }
                                }
                                finally
                                {
                                    EndUpdate();
                                }
                            }
                            else
                            {
                                AddErrorMessage(Translate(UNABLE_TO_OVERWRITE_EXISTING_FILE), null);
                                return;
                            }
                        }
                        catch (Exception exception)
                        {
                            AddErrorMessage(exception.Message, null);
                        }
                    }

                    // With a multi-file selection, every save moves on to the next picture, so a
                    // batch is processed by saving repeatedly. Coming back to the first picture
                    // means the last one has just been saved.
                    if (bSaved && this.MultiSelection)
                    {
                        this.DoNextFile(sender, e);
                        if (filesInCurrentDirectory != null && CurrentFileIndex == 1)
                        {
                            AddInfoMessage(Translate(ALL_SELECTED_PICTURES_HAVE_BEEN_PROCESSED), null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the selection to the clipboard and waits for the picture box before the
        /// confirmation is logged.
        /// </summary>
        [MMMainMenu("Edit|{5}Copy", "copy", "CanDoCopy")]
        [MMMainTool("Copy", "copy", "CanDoCopy")]
        public void DoCopy(Object sender, EventArgs e)
        {
            if (CanDoCopy())
            {
                BeginUpdate();
                try
                {
                    if (PictureBox.CopyToClipBoard())
                    {
                        if (WaitUntilPictureBusy())
                        {
                            AddInfoMessage(Translate(PICTURE_COPIED), null);
                        }
                    }
                }
                finally
                {
                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// Pastes a clipboard image. On success it marks the picture as pasted and drops the file
        /// queue, so navigation stops. ResetSelections runs whenever the paste is accepted, even if
        /// the wait reports failure.
        /// </summary>
        [MMMainTool("Paste", "paste", "CanDoPaste")]
        [MMMainMenu("Edit|{10}Paste", "paste", "CanDoPaste")]
        public void DoPaste(Object sender, EventArgs e)
        {
            if (CanDoPaste())
            {
                try
                {
                    BeginUpdate();

                    if (PictureBox.PasteFromClipBoard())
                    {
                        if (WaitUntilPictureBusy())
                        {
                            AddInfoMessage(Translate(IMAGE_PASTED_FROM_CLIPBOARD), null);
                            bPastedFromClipboard = true;
                            CurrentFileIndex = -1;
                        }

                        ResetSelections(sender, e);
                    }
                }
                finally
                {
                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// Compares the selected ratio, with each side rounded to an int, to the Desktop ratio and
        /// then to the All desktops ratio. Example: a selected 16:9 against a desktop 16:9 gives
        /// true. A missing entry or selection gives false.
        /// </summary>
        private bool IsDesktopRatio()
        {
            if(SelectedRatioMode == null)
            {
                return false;
            }

            int selectedX = Convert.ToInt32(SelectedRatioMode.RatioX);
            int selectedY = Convert.ToInt32(SelectedRatioMode.RatioY);

            MMImageRatio desktopRes = ratios.FindDesiredRatio(RatioMode.ratio_desktop_res);
            if (desktopRes == null)
            {
                return false;
            }

            int desktopX = Convert.ToInt32(desktopRes.RatioX);
            int desktopY = Convert.ToInt32(desktopRes.RatioY);

            if (selectedX == desktopX && selectedY == desktopY)
            {
                return true;
            }

            desktopRes = ratios.FindDesiredRatio(RatioMode.ratio_desktop_total);
            if (desktopRes == null)
            {
                return false;
            }

            desktopX = Convert.ToInt32(desktopRes.RatioX);
            desktopY = Convert.ToInt32(desktopRes.RatioY);

            if (selectedX == desktopX && selectedY == desktopY)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the current selection as wallpaper. The picture box receives the settings
        /// directory. A ratio that matches neither desktop entry needs confirmation first.
        /// </summary>
        [MMMainTool("Set as wallpaper", "bitmap", "CanDoSetWallpaper")]
        [MMMainMenu("Edit|{30}Set as wallpaper", "bitmap", "CanDoSetWallpaper")]
        public void DoSetWallpaper(Object sender, EventArgs e)
        {
            if (CanDoSetWallpaper())
            {
                if (!IsDesktopRatio())
                {
                    int selectedX = Convert.ToInt32(SelectedRatioMode.RatioX);
                    int selectedY = Convert.ToInt32(SelectedRatioMode.RatioY);

                    StringBuilder warningMsg = new StringBuilder();
                    warningMsg.AppendLine(String.Format(Translate(SELECTED_RATIO_s_IS_NOT_THE_SAME_AS_DESKTOP_RATIO_s), selectedX.ToString() + ":" + selectedY.ToString()));
                    warningMsg.AppendLine(Translate(PRESS_OK_TO_CONTINUE_AND_SET_SELECTED_IMAGE_AS_DESKTOP_WALLPAPER));

                    if (MessageBox.Show(this, warningMsg.ToString(), Translate(PLEASE_CONFIRM_SELECTION), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                        return;
                }

                BeginUpdate();
                try
                {
                    PictureBox.SetAsWallpaper(MMApplication.GetSettingsDirectory());
                    if (WaitUntilPictureBusy())
                    {
                        AddInfoMessage(Translate(SET_AS_WALLPAPER), null);
                    }
                }
                finally
                {
                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// Opens the settings dialog modally. The static output-format properties above read their
        /// values from the same settings store.
        /// </summary>
        [MMMainTool("Options...", "options")]
        public void DoOptions(Object sender, EventArgs e)
        {
            DorteRioSettingsForm optionsForm = new DorteRioSettingsForm();
            optionsForm.ShowDialog();
        }

        [MMMainMenu("Help|{1}About...", "info")]
        [MMMainTool("About...", "info")]
        public override void DoAbout(Object sender, EventArgs e)
        {
            MMAboutDialog.ShowAbout(null, "contact@photo-tools.example", null, "Photo3x2", null);
        }

        /// <summary>
        /// Enabled states are computed each time the menu opens, so the menu reflects the current
        /// clipboard content and busy state.
        /// </summary>
        private void ContextMenuStripOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            openMenuItem.Enabled = CanDoOpen();
            saveMenuItem.Enabled = CanDoSave();
            copyMenuItem.Enabled = CanDoCopy();
            pasteToolStripMenuItem.Enabled = CanDoPaste();
            setWallpaperMenuItem.Enabled = CanDoSetWallpaper();
            restoreWallpaperToolStripMenuItem.Enabled = CanDoRestoreWallpaper();
        }

        /// <summary>
        /// Settings are written before the busy check, so they are saved even when the close is
        /// cancelled. On an allowed close the log and picture are hidden and an update block is
        /// started, which disables further input while the form goes away.
        /// </summary>
        private void MainFormFormClosing(object sender, FormClosingEventArgs e)
        {
            SaveSettings();

            if (IsBusy)
            {
                AddWarningMessage(Translate(CANT_CLOSE_WHILE_BUSY), null);
                e.Cancel = true;
            }
            else
            {
                MMLogView.Visible = false;
                PictureBox.Visible = false;
                BeginUpdate();
            }
        }

        protected override bool IsMainLogViewVisible()
        {
            return true;
        }

        protected override bool IsMainMenuVisible()
        {
            return false;
        }

        /// <summary>
        /// Drops are refused while busy, so no second load can start during one that is already
        /// running.
        /// </summary>
        protected override bool AllowDragAndDropFiles()
        {
            return !IsBusy;
        }

        protected override bool AllowLanguagesMenu()
        {
            return true;
        }

        /// <summary>
        /// A single dropped directory rebuilds the queue from its supported files and shows the
        /// count. Assigning 0 loads nothing, so no picture is opened until the user navigates. A
        /// single file is opened without a queue. Several items go through DoOpen and become a
        /// multi-selection batch.
        /// </summary>
        protected override void DoOnDropFiles(String[] args)
        {
            if (args != null && args.Length > 0)
            {
                if (args.Length == 1)
                {
                    try
                    {
                        if (Directory.Exists(args[0]))
                        {
                            CurrentFileIndex = -1;
                            PrepareFileQueue(args[0]);
                            CurrentFileIndex = 0;
                        }
                        else if (File.Exists(args[0]))
                        {
                            CurrentFileIndex = -1;
                            DoOpen(args[0]);
                        }
                    }
                    finally
                    {
                        // If an update block is still open here, it is closed so that the controls
                        // are enabled again.
                        if (this.IsBusy)
                        {
                            EndUpdate();
                        }
                    }
                }
                else
                {
                    DoOpen(args);
                }
            }
        }

        /// <summary>
        /// Command-line arguments are handled exactly like dropped items.
        /// </summary>
        public override void DoOnCmdLineArgs(string[] args)
        {
            DoOnDropFiles(args);
        }

        /// <summary>
        /// Places the picture box inside the client panel, with a 30-pixel margin right of the
        /// settings panel and on the other three sides. Each move button (25 pixels) is centred in
        /// that margin and pulled inward by the image's occupied offset. Example: settings right
        /// edge 241 and panel width 656 give picture Left 271 and Width 355, and the left button
        /// sits at 243 plus the offset.
        /// </summary>
        protected void DoOnResize(Object sender, EventArgs e)
        {
            int pictureMargin = 30;
            int moveButtonSize = pictureMargin - 5;

            if (pictureBox != null)
            {
                pictureBox.Left = settingsPanel.Right + pictureMargin;
                pictureBox.Top = pictureMargin;
                pictureBox.Width = clientPanel.Width - pictureBox.Left - pictureMargin;
                pictureBox.Height = clientPanel.Height - pictureBox.Top - pictureMargin;
            }

            if (moveLeftButton != null && pictureBox != null)
            {
                Rectangle occupiedRect = pictureBox.OccupiedRec;
                
                moveLeftButton.Height = moveButtonSize;
                moveLeftButton.Top = pictureBox.Top + (pictureBox.Height - moveButtonSize) / 2;
                moveLeftButton.Left = pictureBox.Left - pictureMargin + (pictureMargin - moveButtonSize) / 2 + occupiedRect.X;
                moveLeftButton.Width = moveButtonSize;

                moveRightButton.Height =  moveButtonSize;
                moveRightButton.Top =  pictureBox.Top + (pictureBox.Height - moveButtonSize) / 2;
                moveRightButton.Left = pictureBox.Right + (pictureMargin - moveButtonSize)/2 - occupiedRect.X;
                moveRightButton.Width = moveButtonSize;

                moveTopButton.Height = moveButtonSize;
                moveTopButton.Width = moveButtonSize;
                moveTopButton.Left = pictureBox.Left + (pictureBox.Width - moveButtonSize) / 2;
                moveTopButton.Top = (pictureMargin - moveButtonSize)/2 + occupiedRect.Y;

                moveDownButton.Height = moveButtonSize;
                moveDownButton.Width = moveButtonSize;
                moveDownButton.Left = pictureBox.Left + (pictureBox.Width - moveButtonSize) / 2;
                moveDownButton.Top = pictureBox.Bottom + (pictureMargin - moveButtonSize) / 2 - occupiedRect.Y;
            }
        }

        /// <summary>
        /// Every form resize also lays out the picture and the move buttons.
        /// </summary>
        [EditorBrowsable]
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            DoOnResize(this, e);
        }

        /// <summary>
        /// Starts the colour dialog at the current colour. Only OK applies the choice, through
        /// MariginColor, to both the button and the picture.
        /// </summary>
        void MarginColorButtonClick(object sender, EventArgs e)
        {
            colorDialog.Color = MariginColor;

            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                MariginColor = colorDialog.Color;
            }
        }

        /// <summary>
        /// Rotates the source image, then rebuilds the frame, because the width and height may have
        /// swapped.
        /// </summary>
        void RotateRightToolStripMenuItemClick(object sender, EventArgs e)
        {
            PictureBox.RotateRight();
            ResetSelections(sender, e);
        }

        /// <summary>
        /// Toggles the horizontal flip and rebuilds the frame for the flipped image.
        /// </summary>
        void MirrorToolStripMenuItemClick(object sender, EventArgs e)
        {
            PictureBox.Mirrored = !PictureBox.Mirrored;
            ResetSelections(sender, e);
        }

        /// <summary>
        /// Each move shifts the frame by one pixel in the named direction. The buttons are
        /// refreshed afterwards because the frame may have reached an edge.
        /// </summary>
        void MoveLeftButtonClick(object sender, EventArgs e)
        {
            PictureBox.MoveSelectionRect(-1, 0);
            UpdateMoveButtons(sender, e);
        }

        void MoveTopButtonClick(object sender, EventArgs e)
        {
            PictureBox.MoveSelectionRect(0, -1);
            UpdateMoveButtons(sender, e);
        }

        void MoveDownButtonClick(object sender, EventArgs e)
        {
            PictureBox.MoveSelectionRect(0, 1);
            UpdateMoveButtons(sender, e);
        }

        void MoveRightButtonClick(object sender, EventArgs e)
        {
            PictureBox.MoveSelectionRect(1, 0);
            UpdateMoveButtons(sender, e);
        }

        /// <summary>
        /// Form-level shortcuts, which KeyPreview delivers before the focused control sees them.
        /// Nothing runs while busy. Enter without modifiers saves only when the status number box
        /// is not focused. Ctrl+S saves as well. Page Down moves to the next file, and Page Up or
        /// Backspace moves to the previous one, with or without Ctrl. Home and End jump to the ends
        /// of the queue.
        /// </summary>
        void DorteRioMainFormKeyDown(object sender, KeyEventArgs e)
        {
            if (IsBusy)
                return;

            if (e.KeyCode == Keys.C && e.Modifiers == Keys.Control)
            {
                this.DoCopy(this, e);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.V && e.Modifiers == Keys.Control)
            {
                this.DoPaste(this, e);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.O && e.Modifiers == Keys.Control)
            {
                this.DoOpen(this, e);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Enter && e.Modifiers == Keys.None && this.ActiveControl != RightStatusLabel || e.KeyCode == Keys.S && e.Modifiers == Keys.Control)
            {
                this.DoSave(this, e);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Space && e.Modifiers == Keys.Control)
            {
                this.RotateRightToolStripMenuItemClick(sender, e);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Space && e.Modifiers == Keys.Alt)
            {
                this.MirrorToolStripMenuItemClick(sender, e);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Left && e.Modifiers == Keys.Control)
            {
                this.MoveLeftButtonClick(sender, e);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Right && e.Modifiers == Keys.Control)
            {
                this.MoveRightButtonClick(sender, e);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Up && e.Modifiers == Keys.Control)
            {
                this.MoveTopButtonClick(sender, e);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Down && e.Modifiers == Keys.Control)
            {
                this.MoveDownButtonClick(sender, e);
                e.Handled = true;
            }
            else if ((e.KeyCode == Keys.Next && e.Modifiers == Keys.Control) || (e.KeyCode == Keys.Next && e.Modifiers == Keys.None))
            {
                this.DoNextFile(this, e);
                e.Handled = true;
            }
            else if ((e.KeyCode == Keys.Prior && e.Modifiers == Keys.Control) || (e.KeyCode == Keys.Prior && e.Modifiers == Keys.None) || (e.KeyCode == Keys.Back && e.Modifiers == Keys.None))
            {
                this.DoPrevFile(this, e);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Home && e.Modifiers == Keys.None)
            {
                this.DoFirstFile(this, e);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.End && e.Modifiers == Keys.None)
            {
                this.DoLastFile(this, e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Passes the clicked link text on to the shared launcher.
        /// </summary>
        void RichTextBoxLinkClicked(object sender, LinkClickedEventArgs e)
        {
            MMAboutDialog.LaunchWWW(e.LinkText);
        }
    }
}
