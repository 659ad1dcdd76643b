/*
 * Registers named placeholders that build output file names from the current image. Each token,
 * such as in_width, maps through a delegate to a method that reads the loaded picture, its desired
 * resolution or the selected ratio from the application's main form. Templates such as
 * FF_old_format embed tokens as [%name%], with an optional ;format suffix as in the DateTime
 * token. Every getter returns the parameter it was given when the main form or the state it needs
 * is absent. Numeric values go through FloatAsString for rounding and optional formatting.
 */
using System;
using System.Collections.Generic;
using MilaVia.Classes;
using System.IO;
using MilaVia.Dialogs;

namespace DorteRio
{
    public class MMFileNameFormaters : MMStringFormaters
    {
        // MMFileNameFormaters
        public static string FF_in_filename = "in_filename";
        public static string FF_in_width = "in_width";
        public static string FF_in_height = "in_height";
        public static string FF_ratio_x = "in_ratio_x";
        public static string FF_ratio_y = "in_ratio_y";
        public static string FF_out_width = "out_width";
        public static string FF_out_height = "out_height";
        public static string FF_out_ratio_x = "out_ratio_x";
        public static string FF_out_ratio_y = "out_ratio_y";
        public static string FF_datetime = "DateTime";
        /// <summary>
        /// Ready-made templates. For a file loaded as photo.jpg with output 800x600,
        /// FF_as_input_filename_and_new_width would read photo(800x600) once each token is replaced
        /// with its value. FF_old_format adds an underscore and reads photo_(800x600).
        /// </summary>
        public static string FF_as_input_filename = "[%" + FF_in_filename + "%]";
        public static string FF_as_input_filename_and_new_width = "[%" + FF_in_filename + "%]([%" + FF_out_width + "%]x[%" + FF_out_height + "%])";
        public static string FF_as_input_filename_and_new_ratio = "[%" + FF_in_filename + "%]([%" + FF_out_ratio_x + "%]x[%" + FF_out_ratio_y + "%])";
        /// <summary>
        /// The part after the semicolon travels inside the token, here the date pattern yyyyMMdd,
        /// so the date appears as year, month and day digits.
        /// </summary>
        public static string FF_as_input_filename_and_timestamp = "[%" + FF_in_filename + "%]_[%" + FF_datetime + ";yyyyMMdd%]";
        public static string FF_old_format = "[%" + FF_in_filename + "%]_([%" + FF_out_width + "%]x[%" + FF_out_height + "%])";

        /// <summary>
        /// Uses an as-cast, so it is null when there is no main form or the main form is another
        /// form type; every getter checks for that null before reading from it.
        /// </summary>
        private DorteRioMainForm MainForm
        {
            get
            {
                return MMApplication.GetMainForm() as DorteRioMainForm;
            }
        }

        /// <summary>
        /// Each entry pairs a token name from the fields above with a readable label and the method
        /// that supplies its value.
        /// </summary>
        public MMFileNameFormaters() : base()
        {
            this.Add(new MMStringFormater(FF_in_filename, "Input file name (without extension)", new MMStringFormater.GetFormaterValue(GetInputFileNameWithoutExtension)));
            this.Add(new MMStringFormater(FF_in_width, "Input width(in pixels)", new MMStringFormater.GetFormaterValue(GetInputWidth)));
            this.Add(new MMStringFormater(FF_in_height, "Input height(in pixels)", new MMStringFormater.GetFormaterValue(GetInputHeight)));
            this.Add(new MMStringFormater(FF_ratio_x, "Input x ratio", new MMStringFormater.GetFormaterValue(GetInputXratio)));
            this.Add(new MMStringFormater(FF_ratio_y, "Input y ratio", new MMStringFormater.GetFormaterValue(GetInputYratio)));
            this.Add(new MMStringFormater(FF_out_width, "Output width(in pixels)", new MMStringFormater.GetFormaterValue(GetOutputWidth)));
            this.Add(new MMStringFormater(FF_out_height, "Output height(in pixels)", new MMStringFormater.GetFormaterValue(GetOutputHeight)));
            this.Add(new MMStringFormater(FF_out_ratio_x, "Output x ratio", new MMStringFormater.GetFormaterValue(GetOutputXratio)));
            this.Add(new MMStringFormater(FF_out_ratio_y, "Output y ratio", new MMStringFormater.GetFormaterValue(GetOutputYratio)));
            this.Add(new MMStringFormater(FF_datetime, "The current date and time on this computer", new MMStringFormater.GetFormaterValue(GetFormatedDateTime)));
        }

        /// <summary>
        /// When nothing is loaded it returns the passed parameter, so a template still yields text.
        /// Otherwise folder and extension are stripped, so pics/photo.jpg gives photo.
        /// </summary>
        public string GetInputFileNameWithoutExtension(string parameter, IList<object> arguments, object sender)
        {
            if (this.MainForm != null && !String.IsNullOrEmpty(this.MainForm.PictureBox.LoadedImageFileName))
            {
                return Path.GetFileNameWithoutExtension(this.MainForm.PictureBox.LoadedImageFileName);
            }
            return parameter;
        }
        /// <summary>
        /// Rounds with Convert.ToInt32, which rounds halves to even (2.5 gives 2, 3.5 gives 4).
        /// When arguments are given, only the first is used, as a numeric format string, so "D5"
        /// turns 640 into 00640.
        /// </summary>
        private string FloatAsString(IList<object> arguments, float value)
        {
            int i = Convert.ToInt32(value);
            if (arguments != null && arguments.Count > 0)
                return i.ToString(arguments[0].ToString());
            return i.ToString();
        }
        /// <summary>
        /// The width and height getters need a loaded image and read the source size from
        /// ImageResolution. The ratio getters below only need the PictureBox to exist.
        /// </summary>
        public string GetInputWidth(string parameter, IList<object> arguments, object sender)
        {
            if (this.MainForm != null && this.MainForm.PictureBox.Loaded)
                return FloatAsString(arguments, this.MainForm.PictureBox.ImageResolution.x);
            return parameter;
        }
        public string GetInputHeight(string parameter, IList<object> arguments, object sender)
        {
            if (this.MainForm != null && this.MainForm.PictureBox.Loaded)
                return FloatAsString(arguments, this.MainForm.PictureBox.ImageResolution.y);
            return parameter;
        }
        /// <summary>
        /// Needs only a PictureBox, not a loaded image, so it can report ImageXRatio before
        /// anything is opened.
        /// </summary>
        public string GetInputXratio(string parameter, IList<object> arguments, object sender)
        {
            if (this.MainForm != null && this.MainForm.PictureBox != null)
                return FloatAsString(arguments, this.MainForm.PictureBox.ImageXRatio);
            return parameter;
        }
        public string GetInputYratio(string parameter, IList<object> arguments, object sender)
        {
            if (this.MainForm != null && this.MainForm.PictureBox != null)
                return FloatAsString(arguments, this.MainForm.PictureBox.ImageYRatio);
            return parameter;
        }
        /// <summary>
        /// Output size comes from the picture box's DesiredResolution, so names built after a ratio
        /// change show the new target size rather than the source size.
        /// </summary>
        public string GetOutputWidth(string parameter, IList<object> arguments, object sender)
        {
            if (this.MainForm != null && this.MainForm.PictureBox.Loaded)
                return FloatAsString(arguments, this.MainForm.PictureBox.DesiredResolution.x);
            return parameter;
        }
        public string GetOutputHeight(string parameter, IList<object> arguments, object sender)
        {
            if (this.MainForm != null && this.MainForm.PictureBox.Loaded)
                return FloatAsString(arguments, this.MainForm.PictureBox.DesiredResolution.y);
            return parameter;
        }
        /// <summary>
        /// Reads the ratio chosen on the main form, so 16:9 becomes 16 and 9; fractional custom
        /// values are rounded by FloatAsString.
        /// </summary>
        public string GetOutputXratio(string parameter, IList<object> arguments, object sender)
        {
            if (this.MainForm != null && this.MainForm.SelectedRatioMode != null)
                return FloatAsString(arguments, this.MainForm.SelectedRatioMode.RatioX);
            return parameter;
        }
        public string GetOutputYratio(string parameter, IList<object> arguments, object sender)
        {
            if (this.MainForm != null && this.MainForm.SelectedRatioMode != null)
                return FloatAsString(arguments, this.MainForm.SelectedRatioMode.RatioY);
            return parameter;
        }
    }
}
