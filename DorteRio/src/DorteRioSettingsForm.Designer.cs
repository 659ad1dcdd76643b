namespace DorteRio
{
    partial class DorteRioSettingsForm
    {
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.defaultOutputFormat = new System.Windows.Forms.GroupBox();
            this.defaultOutputFormatSameRadioButton = new System.Windows.Forms.RadioButton();
            this.defaultOutputFormatSetRadioButton = new System.Windows.Forms.RadioButton();
            this.defaultOutputFormatLastTimeUsedRadioButton = new System.Windows.Forms.RadioButton();
            this.defaultOutputFormatComboBox = new System.Windows.Forms.ComboBox();
            this.defaultOutputFileNameFormat = new System.Windows.Forms.GroupBox();
            this.formatInputFilenameRadioButton = new System.Windows.Forms.RadioButton();
            this.formatInputFileNameAndSizeRadioButton = new System.Windows.Forms.RadioButton();
            this.formatInputFileNameAndRatioRadioButton = new System.Windows.Forms.RadioButton();
            this.formatInputFileNameAndTimeStampRadioButton = new System.Windows.Forms.RadioButton();
            this.formatCustom = new System.Windows.Forms.RadioButton();
            this.defaultOutputFilenameTextBox = new MilaVia.Dialogs.MMTextBox3DotsButton();
            this.defaultOutputFormat.SuspendLayout();
            this.defaultOutputFileNameFormat.SuspendLayout();
            this.SuspendLayout();
            // 
            // defaultOutputFormat
            // 
            this.defaultOutputFormat.Controls.Add(this.defaultOutputFormatSameRadioButton);
            this.defaultOutputFormat.Controls.Add(this.defaultOutputFormatSetRadioButton);
            this.defaultOutputFormat.Controls.Add(this.defaultOutputFormatLastTimeUsedRadioButton);
            this.defaultOutputFormat.Controls.Add(this.defaultOutputFormatComboBox);
            this.defaultOutputFormat.Location = new System.Drawing.Point(12, 12);
            this.defaultOutputFormat.Name = "defaultOutputFormat";
            this.defaultOutputFormat.Size = new System.Drawing.Size(376, 100);
            this.defaultOutputFormat.TabIndex = 0;
            this.defaultOutputFormat.TabStop = false;
            this.defaultOutputFormat.Text = "Output file format";
            // 
            // defaultOutputFormatSameRadioButton
            // 
            this.defaultOutputFormatSameRadioButton.Location = new System.Drawing.Point(12, 20);
            this.defaultOutputFormatSameRadioButton.Name = "defaultOutputFormatSameRadioButton";
            this.defaultOutputFormatSameRadioButton.Size = new System.Drawing.Size(300, 20);
            this.defaultOutputFormatSameRadioButton.TabIndex = 0;
            this.defaultOutputFormatSameRadioButton.Text = "Same as the input file";
            // 
            // defaultOutputFormatSetRadioButton
            // 
            this.defaultOutputFormatSetRadioButton.Location = new System.Drawing.Point(12, 45);
            this.defaultOutputFormatSetRadioButton.Name = "defaultOutputFormatSetRadioButton";
            this.defaultOutputFormatSetRadioButton.Size = new System.Drawing.Size(100, 20);
            this.defaultOutputFormatSetRadioButton.TabIndex = 1;
            this.defaultOutputFormatSetRadioButton.Text = "Set:";
            this.defaultOutputFormatSetRadioButton.CheckedChanged += new System.EventHandler(this.UpdateControls);
            // 
            // defaultOutputFormatLastTimeUsedRadioButton
            // 
            this.defaultOutputFormatLastTimeUsedRadioButton.Location = new System.Drawing.Point(12, 70);
            this.defaultOutputFormatLastTimeUsedRadioButton.Name = "defaultOutputFormatLastTimeUsedRadioButton";
            this.defaultOutputFormatLastTimeUsedRadioButton.Size = new System.Drawing.Size(300, 20);
            this.defaultOutputFormatLastTimeUsedRadioButton.TabIndex = 3;
            this.defaultOutputFormatLastTimeUsedRadioButton.Text = "Last time used";
            // 
            // defaultOutputFormatComboBox
            // 
            this.defaultOutputFormatComboBox.Location = new System.Drawing.Point(118, 44);
            this.defaultOutputFormatComboBox.Name = "defaultOutputFormatComboBox";
            this.defaultOutputFormatComboBox.Size = new System.Drawing.Size(240, 21);
            this.defaultOutputFormatComboBox.TabIndex = 2;
            // 
            // defaultOutputFileNameFormat
            // 
            this.defaultOutputFileNameFormat.Controls.Add(this.formatInputFilenameRadioButton);
            this.defaultOutputFileNameFormat.Controls.Add(this.formatInputFileNameAndSizeRadioButton);
            this.defaultOutputFileNameFormat.Controls.Add(this.formatInputFileNameAndRatioRadioButton);
            this.defaultOutputFileNameFormat.Controls.Add(this.formatInputFileNameAndTimeStampRadioButton);
            this.defaultOutputFileNameFormat.Controls.Add(this.formatCustom);
            this.defaultOutputFileNameFormat.Controls.Add(this.defaultOutputFilenameTextBox);
            this.defaultOutputFileNameFormat.Location = new System.Drawing.Point(12, 118);
            this.defaultOutputFileNameFormat.Name = "defaultOutputFileNameFormat";
            this.defaultOutputFileNameFormat.Size = new System.Drawing.Size(376, 180);
            this.defaultOutputFileNameFormat.TabIndex = 1;
            this.defaultOutputFileNameFormat.TabStop = false;
            this.defaultOutputFileNameFormat.Text = "Output file name";
            // 
            // formatInputFilenameRadioButton
            // 
            this.formatInputFilenameRadioButton.Location = new System.Drawing.Point(12, 20);
            this.formatInputFilenameRadioButton.Name = "formatInputFilenameRadioButton";
            this.formatInputFilenameRadioButton.Size = new System.Drawing.Size(300, 20);
            this.formatInputFilenameRadioButton.TabIndex = 0;
            this.formatInputFilenameRadioButton.Text = "Input file name";
            // 
            // formatInputFileNameAndSizeRadioButton
            // 
            this.formatInputFileNameAndSizeRadioButton.Location = new System.Drawing.Point(12, 45);
            this.formatInputFileNameAndSizeRadioButton.Name = "formatInputFileNameAndSizeRadioButton";
            this.formatInputFileNameAndSizeRadioButton.Size = new System.Drawing.Size(300, 20);
            this.formatInputFileNameAndSizeRadioButton.TabIndex = 1;
            this.formatInputFileNameAndSizeRadioButton.Text = "Input file name and output size";
            // 
            // formatInputFileNameAndRatioRadioButton
            // 
            this.formatInputFileNameAndRatioRadioButton.Location = new System.Drawing.Point(12, 70);
            this.formatInputFileNameAndRatioRadioButton.Name = "formatInputFileNameAndRatioRadioButton";
            this.formatInputFileNameAndRatioRadioButton.Size = new System.Drawing.Size(300, 20);
            this.formatInputFileNameAndRatioRadioButton.TabIndex = 2;
            this.formatInputFileNameAndRatioRadioButton.Text = "Input file name and output ratio";
            // 
            // formatInputFileNameAndTimeStampRadioButton
            // 
            this.formatInputFileNameAndTimeStampRadioButton.Location = new System.Drawing.Point(12, 95);
            this.formatInputFileNameAndTimeStampRadioButton.Name = "formatInputFileNameAndTimeStampRadioButton";
            this.formatInputFileNameAndTimeStampRadioButton.Size = new System.Drawing.Size(300, 20);
            this.formatInputFileNameAndTimeStampRadioButton.TabIndex = 3;
            this.formatInputFileNameAndTimeStampRadioButton.Text = "Input file name and date";
            // 
            // formatCustom
            // 
            this.formatCustom.Location = new System.Drawing.Point(12, 120);
            this.formatCustom.Name = "formatCustom";
            this.formatCustom.Size = new System.Drawing.Size(300, 20);
            this.formatCustom.TabIndex = 4;
            this.formatCustom.Text = "Custom:";
            // 
            // defaultOutputFilenameTextBox
            // 
            this.defaultOutputFilenameTextBox.Location = new System.Drawing.Point(12, 145);
            this.defaultOutputFilenameTextBox.Name = "defaultOutputFilenameTextBox";
            this.defaultOutputFilenameTextBox.Size = new System.Drawing.Size(346, 22);
            this.defaultOutputFilenameTextBox.TabIndex = 5;
            // 
            // okButton
            // 
            this.okButton.Click += new System.EventHandler(this.ButtonOkClick);
            // 
            // DorteRioSettingsForm
            // 
            this.ClientSize = new System.Drawing.Size(400, 350);
            this.Controls.Add(this.defaultOutputFormat);
            this.Controls.Add(this.defaultOutputFileNameFormat);
            this.Name = "DorteRioSettingsForm";
            this.Text = "Options";
            this.defaultOutputFormat.ResumeLayout(false);
            this.defaultOutputFileNameFormat.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
