/*
 * A settings dialog that reads the output defaults from static properties on DorteRioMainForm,
 * shows them, and ButtonOkClick writes the user's choices back. Three choices are edited: the
 * output format kind (same, set, or last used), the image extension picked from a list, and a file
 * name format string. The file name text box and four preset radio buttons mirror each other: each
 * preset keeps its format string in its Tag, and the text box handler checks whichever preset
 * matches the text exactly. OnLoad fills the controls before it attaches the text box handlers,
 * then runs the text handler once by hand.
 */
using System.Windows.Forms;
using MilaVia.Classes;
using MilaVia.Dialogs;
using System;

namespace DorteRio
{
    public partial class DorteRioSettingsForm : MMDialog
    {
        /// <summary>
        /// Holds designer-created components; Dispose releases them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private RadioButton defaultOutputFormatLastTimeUsedRadioButton;
        private RadioButton formatInputFileNameAndTimeStampRadioButton;
        private RadioButton formatInputFileNameAndRatioRadioButton;
        private RadioButton formatInputFileNameAndSizeRadioButton;
        private RadioButton formatCustom;
        private RadioButton formatInputFilenameRadioButton;
        /// <summary>
        /// Holds the file name format string; its three-dots button opens the format editor.
        /// </summary>
        private MMTextBox3DotsButton defaultOutputFilenameTextBox;
        private GroupBox defaultOutputFileNameFormat;
        private RadioButton defaultOutputFormatSetRadioButton;
        private RadioButton defaultOutputFormatSameRadioButton;
        private ComboBox defaultOutputFormatComboBox;
        private GroupBox defaultOutputFormat;

        public DorteRioSettingsForm()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            MMForm.AllignButtonsInCenter(bottomPanel);
            // Skipped while hosted in the designer, so design views never read DorteRioMainForm's
            // shared settings.
            if (!DesignMode)
            {
                // Each preset's Tag is the exact string that
                // FormatInputFilenameRadioButtonCheckedChanged copies into the text box;
                // formatCustom gets no preset.
                formatInputFileNameAndRatioRadioButton.Tag = MMFileNameFormaters.FF_as_input_filename_and_new_ratio;
                formatInputFileNameAndSizeRadioButton.Tag = MMFileNameFormaters.FF_as_input_filename_and_new_width;
                formatInputFilenameRadioButton.Tag = MMFileNameFormaters.FF_as_input_filename;
                formatInputFileNameAndTimeStampRadioButton.Tag = MMFileNameFormaters.FF_as_input_filename_and_timestamp;
                formatCustom.Tag = null;

                // DropDownList stops free typing, so SelectedItem is always one of the bound
                // Formats or null.
                defaultOutputFormatComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                defaultOutputFormatComboBox.DataSource = DorteRioMainForm.Formats;

                defaultOutputFilenameTextBox.Text = DorteRioMainForm.DefaultOutputFileNameFormat;

                String extension = DorteRioMainForm.DefaultOutputExtension;

                defaultOutputFormatSameRadioButton.Checked = true;
                MMImageFormat imageFormat = DorteRioMainForm.Formats.GetImageFormatFromExtension(extension);

                // An unknown or missing extension leaves the combo on whatever item the data
                // binding selected.
                if (imageFormat != null)
                {
                    defaultOutputFormatComboBox.SelectedItem = imageFormat;
                }

                // A kind matching none of the three values leaves all three buttons unchecked.
                defaultOutputFormatSameRadioButton.Checked = DorteRioMainForm.DefaultOutputFileNameFormatKind == DorteRioMainForm.FileNameFormatKind.fnfk_the_same;
                defaultOutputFormatSetRadioButton.Checked = DorteRioMainForm.DefaultOutputFileNameFormatKind == DorteRioMainForm.FileNameFormatKind.fnfk_set;
                defaultOutputFormatLastTimeUsedRadioButton.Checked = DorteRioMainForm.DefaultOutputFileNameFormatKind == DorteRioMainForm.FileNameFormatKind.fnfk_last_used;


                // Attached only after the text is loaded, so that first assignment does not run
                // the handler; the direct call below does the first sync instead.
                defaultOutputFilenameTextBox.ButtonClick += DefaultoutputFileNameTextBoxButtonClick;
                defaultOutputFilenameTextBox.TextChanged += DefaultoutputFileNameTextBoxTextChanged;

                DefaultoutputFileNameTextBoxTextChanged(null, null);
            }
        }

        protected override void UpdateControls(object sender, EventArgs e)
        {
            base.UpdateControls(sender, e);
            // The format list applies only when the fixed "set" kind is chosen, so it stays
            // disabled otherwise.
            defaultOutputFormatComboBox.Enabled = defaultOutputFormatSetRadioButton.Checked;
        }


        void DefaultoutputFileNameTextBoxButtonClick(object sender, EventArgs e)
        {
            String format = defaultOutputFilenameTextBox.Text;
            // The format is passed by ref and written back only when the editor returns true.
            // Setting Text then raises TextChanged, which re-selects the matching radio button.
            if (MMTextBoxFormaterForm.EditFormat(ref format, DorteRioMainForm.FileNameFormaters))
            {
                defaultOutputFilenameTextBox.Text = format;
            }
        }

        void DefaultoutputFileNameTextBoxTextChanged(object sender, EventArgs e)
        {
            // The preset handlers are detached while Checked is set in code. Otherwise each check
            // change would copy a Tag back into the text box and run this method again.
            formatInputFileNameAndRatioRadioButton.CheckedChanged -= FormatInputFilenameRadioButtonCheckedChanged;
            formatInputFileNameAndSizeRadioButton.CheckedChanged -= FormatInputFilenameRadioButtonCheckedChanged;
            formatInputFilenameRadioButton.CheckedChanged -= FormatInputFilenameRadioButtonCheckedChanged;
            formatInputFileNameAndTimeStampRadioButton.CheckedChanged -= FormatInputFilenameRadioButtonCheckedChanged;


            // The comparison is exact and case-sensitive. A preset string with one extra trailing
            // space selects Custom.
            if (defaultOutputFilenameTextBox.Text == MMFileNameFormaters.FF_as_input_filename_and_new_ratio)
            {
                formatInputFileNameAndRatioRadioButton.Checked = true;
            }
            else if (defaultOutputFilenameTextBox.Text == MMFileNameFormaters.FF_as_input_filename_and_new_width)
            {
                formatInputFileNameAndSizeRadioButton.Checked = true;
            }
            else if (defaultOutputFilenameTextBox.Text == MMFileNameFormaters.FF_as_input_filename)
            {
                formatInputFilenameRadioButton.Checked = true;
            }
            else if (defaultOutputFilenameTextBox.Text == MMFileNameFormaters.FF_as_input_filename_and_timestamp)
            {
                formatInputFileNameAndTimeStampRadioButton.Checked = true;
            }
            else
            {
                formatCustom.Checked = true;
            }
            // Reattached in the same order so user clicks on presets update the text again.
            formatInputFileNameAndRatioRadioButton.CheckedChanged += FormatInputFilenameRadioButtonCheckedChanged;
            formatInputFileNameAndSizeRadioButton.CheckedChanged += FormatInputFilenameRadioButtonCheckedChanged;
            formatInputFilenameRadioButton.CheckedChanged += FormatInputFilenameRadioButtonCheckedChanged;
            formatInputFileNameAndTimeStampRadioButton.CheckedChanged += FormatInputFilenameRadioButtonCheckedChanged;
        }

        void ButtonOkClick(object sender, EventArgs e)
        {
            // Set is tested before last-used, and any other state, including none checked, falls
            // back to "the same".
            if (defaultOutputFormatSetRadioButton.Checked)
            {
                DorteRioMainForm.DefaultOutputFileNameFormatKind = DorteRioMainForm.FileNameFormatKind.fnfk_set;
            }
            else if (defaultOutputFormatLastTimeUsedRadioButton.Checked)
            {
                DorteRioMainForm.DefaultOutputFileNameFormatKind = DorteRioMainForm.FileNameFormatKind.fnfk_last_used;
            }
            else
            {
                DorteRioMainForm.DefaultOutputFileNameFormatKind = DorteRioMainForm.FileNameFormatKind.fnfk_the_same;
            }
            // The buttons are re-synced from the stored kind, so a dialog left in an inconsistent
            // state now shows the value actually saved.
            defaultOutputFormatSameRadioButton.Checked = DorteRioMainForm.DefaultOutputFileNameFormatKind == DorteRioMainForm.FileNameFormatKind.fnfk_the_same;
            defaultOutputFormatSetRadioButton.Checked = DorteRioMainForm.DefaultOutputFileNameFormatKind == DorteRioMainForm.FileNameFormatKind.fnfk_set;
            defaultOutputFormatLastTimeUsedRadioButton.Checked = DorteRioMainForm.DefaultOutputFileNameFormatKind == DorteRioMainForm.FileNameFormatKind.fnfk_last_used;

            // The "as" cast yields null when nothing is selected, and then the stored extension is
            // cleared to null.
            MMImageFormat selectedFormat = defaultOutputFormatComboBox.SelectedItem as MMImageFormat;
            if (selectedFormat != null)
            {
                DorteRioMainForm.DefaultOutputExtension = selectedFormat.Extension;
            }
            else
            {
                DorteRioMainForm.DefaultOutputExtension = null;
            }

            // The text is stored verbatim, whether it matches a preset or is custom.
            DorteRioMainForm.DefaultOutputFileNameFormat = defaultOutputFilenameTextBox.Text;
        }

        void FormatInputFilenameRadioButtonCheckedChanged(object sender, EventArgs e)
        {
            if (sender is RadioButton)
            {
                RadioButton radioButton = sender as RadioButton;
                // Writing the Tag raises the text box's TextChanged, so the radio buttons re-sync
                // to the new text.
                if (!MMUtils.IsEmptyString(radioButton.Tag))
                {
                    defaultOutputFilenameTextBox.Text = radioButton.Tag.ToString();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The standard dispose pattern: managed components are released only on an explicit
            // Dispose, not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
